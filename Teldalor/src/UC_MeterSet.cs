/*
 * Hosts a three-tab control that runs the same three-step flow on each tab. The three actions are
 * clearing meter records, setting the meter clock, and writing target ranges. Every child page
 * reports Next or Back through ButtonEvent, which moves the single iStep counter. Step_function
 * then rebuilds the content of the currently selected tab for that step. Step 1 shows a UC_Step12
 * page for choosing a meter and connection. Step 2 tests the connection, saves the port that
 * answered and swaps in the tab's action page. Step 3 performs the action through
 * MainForm.PCL_Connect, using the meter ID, port and multi-user flag stored at step 2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Data;


namespace Teldalor
{
    public class UC_MeterSet : UserControl
    {
        /// <summary>
        /// Current step of the selected tab; cases 1 to 3 are handled. ButtonEvent changes it
        /// without bounds, so a value outside 1–3 matches no case and leaves the screen unchanged.
        /// </summary>
        private int iStep = 1;
        /// <summary>
        /// Shared by all three tabs: set at step 2 from the chosen connect info and read again at
        /// step 3.
        /// </summary>
        private string sMeterID = "";
        /// <summary>
        /// Holds the BLE MAC or COM port. TestConnectMeter reads it and also receives it by ref, so
        /// after a test it holds the port that succeeded.
        /// </summary>
        private string  sMaterMAC_ComPort = "";
        private bool bMultiUser;

        /// <summary>
        /// One selection page per tab, each built with its own setMode. They live for the whole
        /// control and are re-added whenever a tab returns to step 1.
        /// </summary>
        private UC_Step12 Tab1_uc_Step12;
        private UC_Step12 Tab2_uc_Step12;
        private UC_Step12 Tab3_uc_Step12;

        /// <summary>
        /// Action pages are created once. They are only added and docked to their tab after a
        /// successful connection test at step 2.
        /// </summary>
        private UC_SetMeterTime Tab2_setMeterTime;
        private UC_ClearMeterRecord Tab1_clearMeter;
        private UC_TargetSetting Tab3_setTarget;

        private IContainer components;

        /// <summary>
        /// Every page's rtEvent_Button goes to the same ButtonEvent, so any page's Next or Back
        /// drives the one shared counter. InitializeComponent must run first, because the TabPage
        /// fields are created there.
        /// </summary>
        public UC_MeterSet(string userID)
        {
            InitializeComponent();
            Tab1_uc_Step12 = new UC_Step12(UC_Step12.setMode.clearMeterRecord);
            Tab1_uc_Step12.Dock = DockStyle.Fill;
            Tab1_uc_Step12.rtEvent_Button += new UC_Step12.returnEvent(ButtonEvent);
            TabPage1.Controls.Add(Tab1_uc_Step12);

            Tab2_uc_Step12 = new UC_Step12(UC_Step12.setMode.setMeterTime);
            Tab2_uc_Step12.Dock = DockStyle.Fill;
            Tab2_uc_Step12.rtEvent_Button += new UC_Step12.returnEvent(ButtonEvent);
            TabPage2.Controls.Add(Tab2_uc_Step12);

            Tab2_setMeterTime = new UC_SetMeterTime();
            Tab2_setMeterTime.rtEvent_Button += new UC_SetMeterTime.returnEvent(ButtonEvent);
            Tab1_clearMeter = new UC_ClearMeterRecord();
            Tab1_clearMeter.rtEvent_Button += new UC_ClearMeterRecord.returnEvent(ButtonEvent);

            Tab3_uc_Step12 = new UC_Step12(UC_Step12.setMode.setTarget);
            Tab3_uc_Step12.Dock = DockStyle.Fill;
            Tab3_uc_Step12.rtEvent_Button += new UC_Step12.returnEvent(ButtonEvent);
            TabPage3.Controls.Add(Tab3_uc_Step12);

            Tab3_setTarget = new UC_TargetSetting();
            Tab3_setTarget.rtEvent_Button += new UC_TargetSetting.returnEvent(ButtonEvent);
            iStep = 1;
        }

        /// <summary>
        /// Sets the tab captions from the resource manager, then enlarges the control if the step
        /// page needs more room.
        /// </summary>
        private void UC_MeterSet_Load(object sender, EventArgs e)
        {
            TabPage1.Text = MainForm.Default.rm.GetString("MeterSet_ClearData");
            TabPage2.Text = MainForm.Default.rm.GetString("MeterSet_SetTime");
            TabPage3.Text = MainForm.Default.rm.GetString("TargetRangeTitle");
            // The step pages scale with their own font, which may need more room than the tabs
            // give: the screen grows until every control of a step page fits.
            System.Drawing.Rectangle used = System.Drawing.Rectangle.Empty;
            // Measures only the children of the first child of Tab1's step page. The result is the
            // union of their bounds. For example, if the union's Right is 700 and the page client
            // width is 702, the width grows by 700+8-702 = 6. A negative difference becomes 0, so
            // the control never shrinks.
            foreach (Control c in Tab1_uc_Step12.Controls[0].Controls)
            {
                used = System.Drawing.Rectangle.Union(used, c.Bounds);
            }
            Size += new System.Drawing.Size(Math.Max(0, used.Right + 8 - TabPage1.ClientSize.Width), Math.Max(0, used.Bottom + 8 - TabPage1.ClientSize.Height));
        }

        /// <summary>
        /// Moves one step forward or back and redraws the selected tab. For example, pressing Back
        /// at step 2 gives step 1, which reloads the selection page.
        /// </summary>
        private void ButtonEvent(bool bAdd)
        {
            if (bAdd == true)
            {
                iStep += 1;
            }
            else
            {
                iStep -= 1;
            }
            Step_function(iStep);
        }

        /// <summary>
        /// Shared by all three tab pages. It fills only the invalidated clip rectangle with a
        /// white-to-steel-blue gradient. An empty clip is skipped because LinearGradientBrush
        /// rejects a rectangle with zero width or height.
        /// </summary>
        private void TabPage1_Paint(object sender, PaintEventArgs e)
        {

            if ((e.ClipRectangle.Height != 0) && (e.ClipRectangle.Width != 0))
            {
                System.Drawing.Drawing2D.LinearGradientBrush myBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.ClipRectangle, System.Drawing.Color.White, System.Drawing.Color.SteelBlue, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(myBrush, e.ClipRectangle);
                myBrush.Dispose();
            }

        }

        /// <summary>
        /// Changing tabs always restarts the new tab at step 1. Any step-2 connection data is
        /// re-read before it is used again.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            iStep = 1;
            Step_function(iStep);
        }

        /// <summary>
        /// Chooses the flow by tab index: index 0 is clearing, 1 is time setting, and any other
        /// index is targets. The Step value then chooses what to show or do.
        /// </summary>
        private void Step_function(int Step)
        {
            // Stored here so that the recursive Step_function(1) on a failed test also resets the
            // counter.
            iStep = Step;
            if (tabControl1.SelectedIndex == 0)
            {
                switch (Step)
                {
                    case 1:
                        // Controls.Clear removes the current page without disposing it, so the
                        // same page objects can be added back later.
                        TabPage1.Controls.Clear();
                        TabPage1.Controls.Add(Tab1_uc_Step12);
                        Tab1_uc_Step12.reload();
                        break;
                    case 2:
                        UC_Step12.SelectMeterConnectInfo infor = Tab1_uc_Step12.getConnectInfo();
                        sMeterID = infor.sMeterID;
                        sMaterMAC_ComPort = infor.BLE_MAC_ComPort;
                        bMultiUser = infor.bMultiUser;
                        // sMaterMAC_ComPort is passed by ref and may come back changed to the port
                        // that actually connected.
                        bool bComOK = TestConnectMeter(infor.ConWay, ref sMaterMAC_ComPort);
                        if (bComOK)
                        {
                            // The port that worked is written back before the profile is saved, so
                            // the next selection starts from it.
                            infor.BLE_MAC_ComPort = sMaterMAC_ComPort;
                            PublicFunction.update_Now_UserProfile_MeterConnectInfo(infor);
                            MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComOK"), MainForm.APP_Title);
                            TabPage1.Controls.Remove(Tab1_uc_Step12);
                            Tab1_clearMeter.reLoadUI();
                            TabPage1.Controls.Add(Tab1_clearMeter);
                            Tab1_clearMeter.Dock = DockStyle.Fill;
                        }
                        else
                        {
                            MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
                            // Returns to the selection page with iStep reset to 1.
                            Step_function(1);
                        }
                        break;
                    case 3:
                        // Only the clear flow asks for confirmation. Answering No sets iStep back
                        // to 2, so the next Next returns to step 3 and asks again. Without this,
                        // the counter would move to 4, and no case handles 4.
                        DialogResult result = MessageBox.Show(MainForm.Default.rm.GetString("ClearData_Comfirm"), MainForm.APP_Title, MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            if (MeterClear())
                            {
                                Tab1_clearMeter.setMessage(MainForm.Default.rm.GetString("ClearData_Finish_Title"), true);
                            }
                            else
                            {
                                Tab1_clearMeter.setMessage(MainForm.Default.rm.GetString("Msg_ClearMeterData"), false);
                            }
                        }
                        else
                        {
                            iStep = 2;
                        }

                        break;
                }
            }
            else if (tabControl1.SelectedIndex == 1)
            {
                switch (Step)
                {
                    case 1:
                        TabPage2.Controls.Clear();
                        TabPage2.Controls.Add(Tab2_uc_Step12);
                        Tab2_uc_Step12.reload();
                        // Unlike the other tabs, the time page is also reloaded at step 1, as well
                        // as getting reLoadUI at step 2.
                        Tab2_setMeterTime.reload();
                        break;
                    case 2:
                        UC_Step12.SelectMeterConnectInfo infor=Tab2_uc_Step12.getConnectInfo();
                        sMeterID = infor.sMeterID;
                        sMaterMAC_ComPort = infor.BLE_MAC_ComPort;
                        bMultiUser = infor.bMultiUser;
                        bool bComOK = TestConnectMeter(infor.ConWay,ref sMaterMAC_ComPort);
                        if (bComOK)
                        {
                            infor.BLE_MAC_ComPort = sMaterMAC_ComPort;
                            PublicFunction.update_Now_UserProfile_MeterConnectInfo(infor);
                            MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComOK"), MainForm.APP_Title);
                            TabPage2.Controls.Remove(Tab2_uc_Step12);
                            Tab2_setMeterTime.reLoadUI();
                            TabPage2.Controls.Add(Tab2_setMeterTime);
                            Tab2_setMeterTime.Dock = DockStyle.Fill;
                        }
                        else
                        {
                            MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
                            Step_function(1);
                        }
                        break;
                    case 3:
                        // Sends the time chosen on the page to the meter ID captured at step 2.
                        bool bSetOK=setMeterTime(Tab2_setMeterTime.getTime(),sMeterID);
                        if (bSetOK)
                        {
                            Tab2_setMeterTime.setMSG(MainForm.Default.rm.GetString("UpdateMeterTime_Finish"),true);
                            
                        }
                        else
                        {
                            Tab2_setMeterTime.setMSG(MainForm.Default.rm.GetString("Msg_SetMeterDate"),false);
                        }
                        break;
                }
            }
            else
            {
                switch(Step)
                {
                    case 1:
                        TabPage3.Controls.Clear();
                        TabPage3.Controls.Add(Tab3_uc_Step12);
                        Tab3_uc_Step12.reload();
                        break;
                    case 2:
                        UC_Step12.SelectMeterConnectInfo infor = Tab3_uc_Step12.getConnectInfo();
                        sMeterID = infor.sMeterID;
                        sMaterMAC_ComPort = infor.BLE_MAC_ComPort;
                        bMultiUser = infor.bMultiUser;
                        bool bComOK = TestConnectMeter(infor.ConWay, ref sMaterMAC_ComPort);
                        if (bComOK)
                        {
                            infor.BLE_MAC_ComPort = sMaterMAC_ComPort;
                            PublicFunction.update_Now_UserProfile_MeterConnectInfo(infor);
                            MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComOK"), MainForm.APP_Title);
                            TabPage3.Controls.Remove(Tab3_uc_Step12);
                            Tab3_setTarget.reLoadUI();
                            TabPage3.Controls.Add(Tab3_setTarget);
                            Tab3_setTarget.Dock = DockStyle.Fill;
                        }
                        else
                        {
                            MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
                            Step_function(1);
                        }
                        break;
                    case 3:                                // 目標傳輸
                        DataTable DT = new DataTable();     // PCL User Profile
                        DataTable _DT = new DataTable();     // BG Target Type
                        // 呼叫讀取目標值
                        Tab3_setTarget.getBGTarget(ref DT, ref _DT);

                        // SET_USER_PROFILES
                        int Res = SetTarget(_DT);
                        // Only when the meter write returns 1 is the profile saved to the local
                        // database, so the database never records targets the meter refused.
                        // Return codes other than 0, 1 or 2 show no message.
                        if (Res == 1)                // 寫入Meter目標成功
                        {
                            bool Succeed;
                            Succeed = PublicFunction.SaveUserProfile(DT);  // 目標值寫入PCL DB
                            if (Succeed == true)     // 成功
                                Tab3_setTarget.setMSG(MainForm.Default.rm.GetString("TarRngToM_SaveOK"), true);
                            else
                                Tab3_setTarget.setMSG(MainForm.Default.rm.GetString("TarRngToM_SaveFail"), false);
                        }
                        else if (Res == 0)           // 寫入Meter失敗
                            Tab3_setTarget.setMSG(MainForm.Default.rm.GetString("TarRngToM_SaveFail"), false);
                        else if (Res == 2)           // 不支援
                            Tab3_setTarget.setMSG(MainForm.Default.rm.GetString("WriteTargRngNoSupport"), false);
                        // Reinitialises the grid after every attempt, whatever the result.
                        Tab3_setTarget.DataGridViewInit(true);                    
                        break;
                }

            }
            
        }
        #region 副程式

        /// <summary>
        /// Shows the wait cursor during the blocking call and returns its result code unchanged: 1
        /// ok, 0 failed, 2 not supported.
        /// </summary>
        private int SetTarget(DataTable DT)
        {
            this.Cursor = Cursors.WaitCursor;
            int Res = MainForm.PCL_Connect.setTaregt(DT);
            this.Cursor = Cursors.Default;
            return Res;
        }

        /// <summary>
        /// Connects only to test and then disconnects, so each step-3 operation handles its own
        /// connection through PCL_Connect. The first argument reads the same field that the caller
        /// passes as Successful_Port.
        /// </summary>
        private bool TestConnectMeter(PublicFunction.DB_ConWayShow _ConWay,ref string Successful_Port)
        {
            this.Cursor = Cursors.WaitCursor;
            bool bComOK = MainForm.PCL_Connect.Connect2Meter(sMaterMAC_ComPort, sMeterID, _ConWay,ref Successful_Port);
            MainForm.PCL_Connect.DisConnect2Meter();
            this.Cursor = Cursors.Default;
            return bComOK;
        }

        /// <summary>
        /// Uses the multi-user flag captured from the connect info at step 2.
        /// </summary>
        private bool MeterClear()
        {
            bool bAns=false;
            this.Cursor = Cursors.WaitCursor;
            bAns = MainForm.PCL_Connect.ClearRecord(bMultiUser);
            this.Cursor = Cursors.Default;
            return bAns;
        }

        /// <summary>
        /// The sMeterID parameter shadows the field of the same name; the caller passes the field's
        /// value.
        /// </summary>
        private bool setMeterTime(DateTime dateTime,string sMeterID)
        {
            bool bAns = false;
            this.Cursor = Cursors.WaitCursor;
            bAns = MainForm.PCL_Connect.setTime(dateTime, sMeterID);
            this.Cursor = Cursors.Default;
            return bAns;
        }

        #endregion

        /// <summary>
        /// Disposes the designer container, if one exists, before the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. All three pages share one Paint handler, and only TabPage1 has a
        /// transparent back colour. The SelectedIndexChanged wiring here is what resets the flow
        /// when the user changes tab.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.TabPage1 = new System.Windows.Forms.TabPage();
            this.TabPage2 = new System.Windows.Forms.TabPage();
            this.TabPage3 = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.TabPage1);
            this.tabControl1.Controls.Add(this.TabPage2);
            this.tabControl1.Controls.Add(this.TabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.ItemSize = new System.Drawing.Size(48, 21);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(718, 555);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // TabPage1
            // 
            this.TabPage1.BackColor = System.Drawing.Color.Transparent;
            this.TabPage1.Location = new System.Drawing.Point(4, 25);
            this.TabPage1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage1.Name = "TabPage1";
            this.TabPage1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage1.Size = new System.Drawing.Size(710, 526);
            this.TabPage1.TabIndex = 0;
            this.TabPage1.UseVisualStyleBackColor = true;
            this.TabPage1.Paint += new System.Windows.Forms.PaintEventHandler(this.TabPage1_Paint);
            // 
            // TabPage2
            // 
            this.TabPage2.Location = new System.Drawing.Point(4, 25);
            this.TabPage2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage2.Size = new System.Drawing.Size(710, 526);
            this.TabPage2.TabIndex = 1;
            this.TabPage2.UseVisualStyleBackColor = true;
            this.TabPage2.Paint += new System.Windows.Forms.PaintEventHandler(this.TabPage1_Paint);
            // 
            // TabPage3
            // 
            this.TabPage3.Location = new System.Drawing.Point(4, 25);
            this.TabPage3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage3.Name = "TabPage3";
            this.TabPage3.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage3.Size = new System.Drawing.Size(710, 526);
            this.TabPage3.TabIndex = 2;
            this.TabPage3.UseVisualStyleBackColor = true;
            this.TabPage3.Paint += new System.Windows.Forms.PaintEventHandler(this.TabPage1_Paint);
            // 
            // UC_MeterSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tabControl1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "UC_MeterSet";
            this.Size = new System.Drawing.Size(718, 555);
            this.Load += new System.EventHandler(this.UC_MeterSet_Load);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Created in InitializeComponent. Step_function relies on SelectedIndex 0, 1 and 2
        /// matching the order in which these pages were added.
        /// </summary>
        private TabControl tabControl1;
        private TabPage TabPage1;
        private TabPage TabPage2;
        private TabPage TabPage3;
    }
}
