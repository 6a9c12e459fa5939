/*
 * Covers adding, refusing and deleting users, and saving a meter, through the real forms. Delete
 * drives the DeleteUser dialog with Modal. Find looks up a profile by UserID among all stored
 * users. Several tests switch the current user stored in PublicFunction.dr_Now_UserProfile. They
 * then check that it and the open settings screen stay consistent.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Teldalor.Tests
{
    public class UserTests
    {
        public UserTests() { App.Ensure(); }

        /// <summary>
        /// Returns null when no profile has the ID, which the delete test uses to prove removal.
        /// </summary>
        static DataRow Find(string id) =>
            PublicFunction.getUserProfile_ALL().Rows.Cast<DataRow>().FirstOrDefault(r => r["UserID"].ToString() == id);

        /// <summary>Ticks the user in DeleteUser and presses Delete.</summary>
        static void Delete(string userNo) =>
            Modal.Run(() => new DeleteUser().ShowDialog(), f =>
            {
                // The row is matched by UserNO, so First throws if the user is not listed. The
                // content click on column 0 then ticks it before Delete is pressed.
                var grid = (DataGridView)Modal.Field(f, "gvUserID");
                int row = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["UserNO"].Value.ToString() == userNo).Index;
                Modal.Click(f, "gvUserID_CellContentClick", new DataGridViewCellEventArgs(0, row));
                Modal.Click(f, "PB_Delete_Click");
                // Closing the form ends the modal ShowDialog that Modal.Run started.
                f.Close();
            });

        [Fact]
        public void Adding_a_user_stores_the_profile_and_makes_it_current()
        {
            var form = new AddNewUser(AddNewUser.FType.AddUser);
            // The decimal height must come back as the text "172.5", so the fraction survives
            // storage.
            form.nud_Height.Value = 172.5m;
            App.AddUser(form, "A1", "O'Neil");

            DataRow row = Find("A1");
            Assert.Equal("O'Neil", row["UserName"].ToString());
            Assert.Equal("172.5", row["Height"].ToString());
            // A new profile takes its BP unit from the shared settings rather than from the form.
            Assert.Equal(global::My.Settings.Default.SBPUnit.ToString(), row["BPUnit"].ToString());
            Assert.Equal("A1", PublicFunction.dr_Now_UserProfile["UserID"].ToString());
        }

        [Fact]
        public void An_empty_user_id_is_refused_and_nothing_is_saved()
        {
            int before = PublicFunction.getUserCount();
            var form = new AddNewUser(AddNewUser.FType.AddUser);
            // A single space counts as an empty ID: exactly one Msg_NotEmpty message is raised and
            // the user count stays the same.
            var messages = Modal.Messages_Of(() => App.AddUser(form, " ", "Nobody"));

            Assert.Equal(new[] { MainForm.Default.rm.GetString("Msg_NotEmpty") }, messages);
            Assert.Equal(before, PublicFunction.getUserCount());
        }

        [Fact]
        public void Deleting_a_user_removes_its_profile_and_readings_and_keeps_the_other_current()
        {
            App.AddUser(new AddNewUser(AddNewUser.FType.AddUser), "D1", "Keep");
            App.AddUser(new AddNewUser(AddNewUser.FType.AddUser), "D2", "Drop");
            string dropNo = Find("D2")["UserNo"].ToString();
            // D1 is made current and the combo refreshed, so that deleting D2 must leave D1 in
            // place.
            PublicFunction.dr_Now_UserProfile = Find("D1");
            MainForm.Default.REflashCombo();
            // "where 1 = 0" returns no rows but keeps the table's columns, giving a blank row to
            // fill. Every column is set to 0 so the insert has no nulls, and then the row is tied
            // to D2.
            var reading = PublicFunction.DB.findData_MResult("where 1 = 0").NewRow();
            foreach (DataColumn c in reading.Table.Columns) reading[c] = 0;
            reading["UserNo"] = dropNo;
            Assert.True(PublicFunction.DB.Insert2DB(reading));

            Delete(dropNo);

            Assert.Null(Find("D2"));
            // Deleting a user must also remove that user's readings.
            Assert.Empty(PublicFunction.DB.findData_MResult("where UserNo = " + dropNo).Rows);
            Assert.Equal("D1", PublicFunction.dr_Now_UserProfile["UserID"].ToString());
        }

        [Fact]
        public void A_saved_meter_is_shown_after_switching_away_and_back()
        {
            string saved = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            string other = App.NewUserWithMeter("TD4238", PublicFunction.DB_ConWayShow.Cable);
            App.Open<SoftwareSet>(9);
            // After the TD1261 meter is saved, switching to another user and back must reload it
            // from the profile rather than keep the screen's last state.
            App.Choose(saved);
            App.SaveMeter("TD1261", PublicFunction.DB_ConWayShow.BLE);
            App.Choose(other);
            App.Choose(saved);

            Assert.Equal(PublicFunction.getMeterNo("TD1261"), PublicFunction.dr_Now_UserProfile["MeterNo"].ToString());
            var meter = App.Find<UC_Meter>(App.Find<SoftwareSet>(MainForm.Default));
            // The meter drop-down shows the hyphenated display name for the stored meter.
            Assert.Equal("TD-1261", meter.Controls.Find("CB_Meter", true)[0].Text);
        }

        [Fact]
        public void Deleting_the_current_user_closes_the_open_screen()
        {
            string gone = App.NewUserWithMeter("TD1261", PublicFunction.DB_ConWayShow.Cable);
            App.Open<SoftwareSet>(9);

            Delete(gone);

            // When the current user is deleted, another user becomes current, the settings screen
            // is closed and the main window's panel index drops to 0.
            Assert.NotEqual(gone, PublicFunction.dr_Now_UserProfile["UserNo"].ToString());
            Assert.Null(App.Find<SoftwareSet>(MainForm.Default));
            Assert.Equal(0, MainForm.Default.P_Panel);
        }
    }
}
