/*
 * Lets the user tick one or more user profiles in a grid and delete them with their results.
 * ShowUserID rebuilds the grid from the database and resets myCheck, which maps each UserNO to its
 * ticked state. The cell-click handler keeps that map in step with the checkbox column, and the
 * Sorted handler copies it back onto the rows. Delete removes every ticked user and then reloads
 * the grid. When no users remain, it opens AddNewUser in its initial-setup mode and closes this
 * form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Teldalor
{
    public partial class DeleteUser : Form
    {
        int i;
        /// <summary>
        /// True until Load has run its first ShowUserID, so the checkbox column is inserted only
        /// once.
        /// </summary>
        bool FirstTime;
     
        /// <summary>
        /// The source of truth for what is ticked. Delete reads this map, not the grid cells, and
        /// keys it by UserNO text.
        /// </summary>
        Dictionary<string, bool> myCheck;

        public DeleteUser()
        {
            InitializeComponent();
            FirstTime = true;
            myCheck=new Dictionary<string,bool>();
            myCheck.Clear();
        }

        private void DeleteUser_Load(object sender, EventArgs e)
        {
            this.Text = MainForm.APP_Title;
            label1.Text = MainForm.Default.rm.GetString("Delete_MSG");
            ShowUserID();
            FirstTime = false;
            setToolTip();
            // Called after the grid is filled. Size is read here, so the region matches the form's
            // final size.
            adjustForm();
        }

        /// <summary>
        /// Clips the form to a rectangle with rounded corners of 30 by 30. For a form 700 wide, the
        /// right-hand arcs start at x = 670, and the four 90° sweeps run clockwise from the
        /// top-left corner.
        /// </summary>
        private void adjustForm()
        {
            GraphicsPath gp = new GraphicsPath();
            float start_x = 0;
            float start_y = 0;
            float width_x = Size.Width;
            float height_y = Size.Height;

            float arc_x = 30;
            float arc_y = 30;
            gp.AddArc(start_x, start_y, arc_x, arc_y, 180, 90);
            gp.AddArc(width_x - arc_x, start_y, arc_x, arc_y, 270, 90);
            gp.AddArc(width_x - arc_x, height_y - arc_y, arc_x, arc_y, 0, 90);
            gp.AddArc(start_x, height_y - arc_y, arc_x, arc_y, 90, 90);
            gp.CloseAllFigures();
            Region rg = new Region(gp);
            this.Region = rg;
            gp.Dispose();

        }

        /// <summary>
        /// Reloads all profiles into the shared PublicFunction table and copies UserID, UserName
        /// and UserNO as strings into a new table bound to the grid. Every checkbox and every
        /// myCheck entry is then reset to false.
        /// </summary>
        private void ShowUserID()
        {
            PublicFunction.dt_ALL_UserProfile = PublicFunction.getUserProfile_ALL();
            string UserNo;
            DataTable tmpdataTable = new DataTable();
            tmpdataTable.Columns.Add(new DataColumn("UserID", typeof(string)));
            tmpdataTable.Columns.Add(new DataColumn("UserName", typeof(string)));
          tmpdataTable.Columns.Add(new DataColumn("UserNO", typeof(string)));
            foreach (DataRow nRow in PublicFunction.dt_ALL_UserProfile.Rows)
            {
                tmpdataTable.Rows.Add(new string[] { nRow["UserID"].ToString(), nRow["UserName"].ToString(), nRow["UserNO"].ToString() });
            }

            // Each bind generates the data columns again; the Choose column is kept.
            gvUserID.AutoGenerateColumns = true;
            gvUserID.DataSource = tmpdataTable;
            gvUserID.AutoGenerateColumns = false;
            if (FirstTime)
            {
                DataGridViewCheckBoxColumn XColumn0 = new DataGridViewCheckBoxColumn();
                XColumn0.HeaderText = MainForm.Default.rm.GetString("Delete_Choice");
                XColumn0.Name = "Choose";
                XColumn0.MinimumWidth = 50;
                XColumn0.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                XColumn0.CellTemplate = new DataGridViewCheckBoxCell();
                XColumn0.FlatStyle = FlatStyle.Standard;
                XColumn0.Frozen = true;
                XColumn0.DividerWidth = 1;
                gvUserID.Columns.Insert(0,XColumn0);
            }
            // When the language setting equals 9, the minimum width of 100 overrides this width of
            // 50.
            gvUserID.Columns["Choose"].Width = 50;
            if (global::My.Settings.Default.SLang == 9)
            {
                gvUserID.Columns["Choose"].MinimumWidth = 100;
            }
            gvUserID.Columns["UserID"].Visible = true;
            gvUserID.Columns["UserID"].HeaderText = MainForm.Default.rm.GetString("UserProfile_UserID"); ;
            gvUserID.Columns["UserName"].Visible = true;
            gvUserID.Columns["UserName"].HeaderText = MainForm.Default.rm.GetString("UserName");
            gvUserID.Columns["UserNO"].Visible = false;
            foreach (DataGridViewColumn XColumn in gvUserID.Columns)
            {
                // Only column 0, the Choose checkbox, is left editable.
                if (XColumn.Index != 0)
                    XColumn.ReadOnly = true;
            }
            // Clearing first drops users deleted since the last load. Duplicate UserNO values
            // collapse into one key.
            myCheck.Clear();
            foreach (DataGridViewRow nRow in gvUserID.Rows)
            {
                try
                {
                    DataGridViewCheckBoxCell tmp = (DataGridViewCheckBoxCell)nRow.Cells[0];
                    UserNo=nRow.Cells["UserNO"].Value.ToString();
                    if (myCheck.ContainsKey(UserNo)==false)
                        myCheck.Add(UserNo, false);
                    else
                        myCheck[UserNo]=false;
                    tmp.Value = false;
                }
                catch (Exception err)
                {
                    // A row that fails is reported, and the loop goes on with the next row.
                    MessageBox.Show(err.Message);
                }
            }
            gvUserID.Invalidate();
        }

        /// <summary>
        /// Asks the database directly for the user count. If that call throws, it returns false, so
        /// an error is treated as users still existing.
        /// </summary>
        private bool IsNoUser()
        { 
            try
            {
                if (PublicFunction.getUserCount() <= 0)
                    return true;
                return false;
            }
            catch (Exception MyError)
            {
                Interaction.MsgBox("Error Message:" + MyError.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                return false;
            }
        }

        /// <summary>
        /// Deletes the user's results before the profile. If the first call throws, the profile
        /// stays, and the error is shown and false returned.
        /// </summary>
        private bool DB_DeleteUser(string UserNo)
        {
            try
            {
                PublicFunction.delMResultbyUserNo(UserNo);
                PublicFunction.delUserProfile(UserNo);
                return true;
            }
            catch (Exception MyError)
            {
                Interaction.MsgBox("Error Message:" + MyError.Message, MsgBoxStyle.Critical, MainForm.APP_Title);
                return false;
            }
        }

        /// <summary>
        /// Refreshes the main form's user list before closing, so any deletions already made show
        /// up there.
        /// </summary>
        private void PB_Cancel_Click(object sender, EventArgs e)
        {
            MainForm.Default.REflashCombo();
            Close();
        }

        /// <summary>
        /// The four Cancel mouse handlers swap the button image: hover and release show Select,
        /// pressing shows Enter, and leaving restores the plain image.
        /// </summary>
        private void PB_Cancel_MouseEnter(object sender, EventArgs e)
        {
            PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel_Select;
        }

        private void PB_Cancel_MouseDown(object sender, MouseEventArgs e)
        {
            PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel_Enter;
        }

        private void PB_Cancel_MouseUp(object sender, MouseEventArgs e)
        {
            PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel_Select;
        }

        private void PB_Cancel_MouseLeave(object sender, EventArgs e)
        {
            PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel;
        }

        /// <summary>
        /// Deletes from myCheck rather than from the grid, so ticks survive a sort. The ShowUserID
        /// call that follows clears every tick.
        /// </summary>
        private void PB_Delete_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, bool> DD in myCheck)
            {  
                if (DD.Value)
                    DB_DeleteUser(DD.Key);
            }

            ShowUserID();

            // If users remain, the form stays open and the main form is refreshed. If none remain
            // and the count confirms it, creating a new user is forced before this form closes.
            if (PublicFunction.dt_ALL_UserProfile.Rows.Count > 0)
            {
                MainForm.Default.P_Panel = 0;
                MainForm.Default.REflashCombo();
            }else if (IsNoUser())
            {
                AddNewUser MyForm = new AddNewUser(AddNewUser.FType.InitialApp);
                MyForm.ShowDialog();
                MyForm.Dispose();
                Close();
            }
        }

        /// <summary>
        /// Same image swapping as the Cancel handlers, using the Delete images.
        /// </summary>
        private void PB_Delete_MouseEnter(object sender, EventArgs e)
        {
            PB_Delete.Image = global::My.Resources.Resources.Button_Del_Select;
        }

        private void PB_Delete_MouseDown(object sender, MouseEventArgs e)
        {
            PB_Delete.Image = global::My.Resources.Resources.Button_Del_Enter;
        }

        private void PB_Delete_MouseUp(object sender, MouseEventArgs e)
        {
            PB_Delete.Image = global::My.Resources.Resources.Button_Del_Select;
        }

        private void PB_Delete_MouseLeave(object sender, EventArgs e)
        {
            PB_Delete.Image = global::My.Resources.Resources.Button_Del;
        }

        private void setToolTip()
        {
            TT_DeleteUser.SetToolTip(PB_Cancel, MainForm.Default.rm.GetString("Button_Cancel"));
            TT_DeleteUser.SetToolTip(PB_Delete, MainForm.Default.rm.GetString("Button_Delete"));
        }

        /// <summary>
        /// The grid is ReadOnly, so a click does not tick the box itself; this handler flips it.
        /// Example: clicking an unticked row reads false from EditedFormattedValue, writes true
        /// into the cell, and sets myCheck[UserNo] to true. A RowIndex of -1 is the header and is
        /// skipped.
        /// </summary>
        private void gvUserID_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)                
                if (e.RowIndex >= 0)
                {
                    gvUserID.CommitEdit(DataGridViewDataErrorContexts.Commit);
                   bool tmpBool;
                    string UserNo;
                    DataGridViewCheckBoxCell tmp = (DataGridViewCheckBoxCell)gvUserID.Rows[e.RowIndex].Cells[0];
                    tmpBool =!((bool)(tmp.EditedFormattedValue));
                    gvUserID.Rows[e.RowIndex].Cells[0].Value=tmpBool;
                    UserNo = gvUserID.Rows[e.RowIndex].Cells["UserNo"].Value.ToString();
                    gvUserID.Invalidate();
                    if (tmpBool)
                    {
                        myCheck[UserNo] = true;
                    }
                    else
                    {
                        myCheck[UserNo] = false;
                    }
                }
        }

        /// <summary>
        /// Commits a pending checkbox edit at once, so the cell value is current when the handler
        /// reads it.
        /// </summary>
        private void gvUserID_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (gvUserID.IsCurrentCellDirty)
            {
                gvUserID.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// After a sort, each row's tick is set again from myCheck by its UserNO, so ticks follow
        /// their user and not the row position. A row whose lookup throws is skipped without any
        /// message.
        /// </summary>
        private void gvUserID_Sorted(object sender, EventArgs e)
        {
            foreach (DataGridViewRow nRow in gvUserID.Rows)
            {
                try
                {
                    DataGridViewCheckBoxCell tmp = (DataGridViewCheckBoxCell)nRow.Cells[0];
                    string UserNo = nRow.Cells["UserNo"].Value.ToString();
                    tmp.Value = myCheck[UserNo];
                }
                catch
                {
                }
            }
            gvUserID.Invalidate();
        }
    }
}
