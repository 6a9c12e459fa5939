/*
 * Runs a two-page download wizard inside one panel. The first page is a UC_Step12 in download
 * mode, where the meter and its connection are chosen. The second is a UC_Download_Step3, where
 * the record count is picked and the downloaded records are listed. The PB_Next and PB_Back
 * picture buttons change the shared iStep counter and pass it to Step_function, which swaps the
 * page in panel1 and does that step's work. Moving forward from the first page tests the
 * connection through MainForm.PCL_Connect and builds a new step-3 page only on success; pressing
 * Next on that page downloads records, hands them to the page's ShowData and returns to step 3.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace Teldalor
{
    public class UC_DownLoad : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Builds the first page once. It lives as long as this control and is only removed from
        /// and re-added to panel1 when moving between pages.
        /// </summary>
        public UC_DownLoad(string userID)
        {
            InitializeComponent();
            Tab1_uc_Step12 = new UC_Step12(UC_Step12.setMode.download);
            Tab1_uc_Step12.Dock = DockStyle.Fill;
            panel1.Controls.Add(Tab1_uc_Step12);
            iStep = 1;
        }
        /// <summary>
        /// Step counter read by every button handler. Between clicks it rests at 1 (meter page) or
        /// 3 (download page); 2, 4 and 5 are only passed through while Step_function runs, and each
        /// is changed before it returns.
        /// </summary>
        int iStep = 1;
        /// <summary>
        /// Null until the first successful connection test, then recreated on each later one.
        /// </summary>
        UC_Download_Step3 download_step3;
        UC_Step12 Tab1_uc_Step12;
        /// <summary>
        /// Copied from the connection info at step 2; decides which user number downloadfromMeter
        /// asks the meter for.
        /// </summary>
        bool bMultiUser;
        private IContainer components;
        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.PictureBox PB_Next;
        internal System.Windows.Forms.PictureBox PB_Back;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Connection info last read from the first page; its port is replaced with the one the
        /// test reports before it is saved to the user profile.
        /// </summary>
        UC_Step12.SelectMeterConnectInfo Minfo;

        /// <summary>
        /// iStep is 1 after construction, so this shows the first page with Next enabled and Back
        /// hidden.
        /// </summary>
        private void UC_DownLoad_Load(object sender, EventArgs e)
        {
            this.setToolTip();
            this.Step_function(iStep);
        }
        #region 下方按鈕
        private void setToolTip()
        {
            toolTip1.SetToolTip(this.PB_Back, MainForm.Default.rm.GetString("Button_Back"));
            toolTip1.SetToolTip(this.PB_Next, MainForm.Default.rm.GetString("Button_Next"));
        }

        /// <summary>
        /// Next always adds one step and Step_function decides what that step does. Example: from
        /// 1, step 2 tests the connection and lands on 3 or falls back to 1; from 3, step 4
        /// downloads and comes back to 3.
        /// </summary>
        private void PB_Next_Click(object sender, EventArgs e)
        {
            iStep += 1;
            Step_function(iStep);
        }

        /// <summary>
        /// From the download page, 3 becomes 2 and then 1, so the connection-test step is skipped
        /// and the meter page is shown again. A value of 5 would become 4 and then 1 as well.
        /// </summary>
        private void PB_Back_Click(object sender, EventArgs e)
        {
            iStep -= 1;
            if (iStep == 4)
            {
                iStep = 1;
            }
            else if (iStep == 2)
            {
                iStep -= 1;
            }
            Step_function(iStep);
        }
        string sMeterID = "";
        string sMeterMAC = "";
        /// <summary>
        /// Pressed image: the arrow style on the meter page, the download style on the download
        /// page.
        /// </summary>
        private void PB_Next_MouseDown(object sender, MouseEventArgs e)
        {
            switch (iStep)
            {
                case 1:
                case 2://step.1 or step.2
                    PB_Next.Image = global::My.Resources.Resources.Button_Next_Enter;
                    break;
                case 3:
                case 4:
                    PB_Next.Image = global::My.Resources.Resources.Button_Down_Enter;
                    break;
            }
        }

        /// <summary>
        /// Hover image for the current page; at step 4 the image is left unchanged.
        /// </summary>
        private void PB_Next_MouseEnter(object sender, EventArgs e)
        {
            switch (iStep)
            {
                case 1:
                case 2://step.1 or step.2
                    PB_Next.Image = global::My.Resources.Resources.Button_Next_Select;
                    break;
                case 3:
                    PB_Next.Image = global::My.Resources.Resources.Button_Down_Select;
                    break;
                case 4:
                    break;
                default:
                    PB_Next.Image = global::My.Resources.Resources.Button_Down_Select;
                    break;
            }
        }

        /// <summary>
        /// Restores the unhovered image for the current page.
        /// </summary>
        private void PB_Next_MouseLeave(object sender, EventArgs e)
        {
            switch (iStep)
            {
                case 1:
                case 2://step.1 or step.2
                    PB_Next.Image = global::My.Resources.Resources.Button_Next;
                    break;
                case 3:
                case 4:
                case 5:
                    PB_Next.Image = global::My.Resources.Resources.Button_Down;
                    break;
                case 6:
                    break;
            }
        }
        /// <summary>
        /// WinForms raises Click before MouseUp, so iStep here is already the step the click led
        /// to. After a successful test it is 3 and the download image set by Step_function is kept;
        /// after a failed test it is 1 and the plain Next image is kept.
        /// </summary>
        private void PB_Next_MouseUp(object sender, MouseEventArgs e)
        {
            switch (iStep)
            {
                case 1:
                case 3:
                case 4:
                    break;
                case 2://step.1 or step.2
                    PB_Next.Image = global::My.Resources.Resources.Button_Next_Select;
                    break;
                case 5:
                    PB_Next.Image = global::My.Resources.Resources.Button_Down_Select;
                    break;
            }
        }

        /// <summary>
        /// Back is only visible on the download page, so its press and hover images do not depend
        /// on the step.
        /// </summary>
        private void PB_Back_MouseDown(object sender, MouseEventArgs e)
        {
            PB_Back.Image = global::My.Resources.Resources.Button_Back_Enter;
        }

        private void PB_Back_MouseEnter(object sender, EventArgs e)
        {
            PB_Back.Image = global::My.Resources.Resources.Button_Back_Select;
        }

        private void PB_Back_MouseLeave(object sender, EventArgs e)
        {
            PB_Back.Image = global::My.Resources.Resources.Button_Back;
        }

        private void PB_Back_MouseUp(object sender, MouseEventArgs e)
        {
            PB_Back.Image = global::My.Resources.Resources.Button_Back_Select;
        }
        #endregion
        /// <summary>
        /// Does a step's work in two passes: the first switch sets button state for the steps that
        /// need it, and the second swaps pages and talks to the meter. It can call itself (to 1
        /// after a failed test, to 5 after a good download), and every branch leaves iStep at 1 or
        /// 3.
        /// </summary>
        private void Step_function(int Step)
        {
            // Stored first so that the second switch and any nested call see the requested step.
            iStep = Step;
            switch (Step)
            {
                case 1:
                    PB_Next.Image = global::My.Resources.Resources.Button_Next;
                    PB_Next.Visible = true;
                    PB_Next.Enabled = true;
                    PB_Back.Visible = false;
                    toolTip1.SetToolTip(this.PB_Next, MainForm.Default.rm.GetString("Button_Next"));
                    break;
                case 2:
                case 3:
                    break;
                case 4:
                    PB_Back.Visible = true;
                    break;
            }

            switch (iStep)
            {
                case 1://to step2
                    // Removing the step-3 page does not free it; it is disposed only when the next
                    // successful test replaces it. reload refreshes the meter page each time it is
                    // shown.
                    panel1.Controls.Remove(download_step3); panel1.Controls.Add(Tab1_uc_Step12);
                    Tab1_uc_Step12.reload();
                    break;
                case 2://to step3
                    // These values are kept in fields because TestConnectMeter reads sMeterMAC and
                    // sMeterID, and the download page later needs sMeterID.
                    Minfo = Tab1_uc_Step12.getConnectInfo();
                    sMeterID = Minfo.sMeterID;
                    sMeterMAC = Minfo.BLE_MAC_ComPort;
                    bMultiUser = Minfo.bMultiUser;
                    // The port passed by ref is the sMeterMAC field itself, so a successful test
                    // overwrites it with the port that answered; that port is then stored in Minfo
                    // and the profile.
                    if (TestConnectMeter(Minfo.ConWay,ref sMeterMAC))  
                    {
                        Minfo.BLE_MAC_ComPort = sMeterMAC;
                        PublicFunction.update_Now_UserProfile_MeterConnectInfo(Minfo);

                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComOK"), MainForm.APP_Title);
                        // A new step-3 control is made on each successful test. Step 1 has already
                        // removed the previous one from panel1; it is disposed here.
                        if (download_step3 != null) download_step3.Dispose();
                        download_step3 = new UC_Download_Step3();
                        panel1.Controls.Remove(Tab1_uc_Step12);
                        panel1.Controls.Add(download_step3);
                        download_step3.Dock = DockStyle.Fill;
                        download_step3.UpdateCombox(sMeterID);
                        PB_Next.Image = global::My.Resources.Resources.Button_Down;
                        PB_Back.Visible = true;
                        PB_Next.Enabled = true;
                        PB_Next.Text = MainForm.Default.rm.GetString("Download");
                        toolTip1.SetToolTip(this.PB_Next, MainForm.Default.rm.GetString("Download"));
                        // Moves from 2 to 3, so the next Next press becomes step 4, the download.
                        iStep++;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_ComError"), MainForm.APP_Title);
                        // On failure the meter page is shown again and iStep goes back to 1.
                        this.Step_function(1);
                    }
                    break;
                case 3:
                    break;
                case 4://to step4
                    // DownloadCount returns 0 for empty or unparsable text. The grid is hidden
                    // before the download so the old list does not stay on screen.
                    int DataNum = download_step3.DownloadCount();
                    download_step3.noShow_DGView();
                    if (DataNum == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(MainForm.Default.rm.GetString("Msg_NotEmpty"), MainForm.APP_Title);
                        // Returns to 3 so the page stays on the download step and Next can be
                        // pressed again.
                        iStep -= 1;
                    }
                    else
                    {
                        bool IsOK = this.downloadfromMeter(DataNum);                        
                        if (IsOK)
                        {
                            // Step 5 only sets iStep to 3, so a later Next press downloads again.
                            Step_function(5);
                        }
                        else
                        {
                            // After a failed download the count list is rebuilt and the grid stays
                            // hidden.
                            download_step3.UpdateCombox(sMeterID);
                            iStep -= 1;
                        }
                    }
                    break;
                case 5:
                    iStep = 3;
                    break;
            }
        }      
        
        /// <summary>
        /// Asks the meter for DataNum records into DT and, on success, passes DT to the step-3 page
        /// to be listed and stored. A multi-user meter is asked for the user number saved in
        /// settings, cast to a byte; any other meter is asked for user 1.
        /// </summary>
        private bool downloadfromMeter(int DataNum)
        {
            bool Is_OK = false;
            DataTable DT = null;
            if (bMultiUser)
            {
                Is_OK = MainForm.PCL_Connect.DownLoad_And_ReadTarget((byte)global::My.Settings.Default.SUserNo, DataNum, ref DT);
            }
            else
            {
                Is_OK = MainForm.PCL_Connect.DownLoad_And_ReadTarget(1, DataNum, ref DT);
            }
            if (Is_OK)
            {
                download_step3.ShowData(DT);
            }
            return Is_OK;          
        }
        /// <summary>
        /// Connects only to check that the meter answers, then disconnects at once, so this method
        /// leaves no connection open. The wait cursor is shown while the call blocks.
        /// </summary>
        private bool TestConnectMeter(PublicFunction.DB_ConWayShow _ConWay, ref string Successful_Port)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;           
            bool TestingConnect = MainForm.PCL_Connect.Connect2Meter(sMeterMAC, sMeterID, _ConWay, ref Successful_Port);
            MainForm.PCL_Connect.DisConnect2Meter();
            this.Cursor = System.Windows.Forms.Cursors.Default;
            return TestingConnect;
        }

        #region 元件設計
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.PB_Next = new System.Windows.Forms.PictureBox();
            this.PB_Back = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Next)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Back)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.PB_Next);
            this.panel1.Controls.Add(this.PB_Back);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(718, 555);
            this.panel1.TabIndex = 0;
            // 
            // PB_Next
            // 
            this.PB_Next.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_Next.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_Next.Image = global::My.Resources.Resources.Button_Next;
            this.PB_Next.Location = new System.Drawing.Point(599, 480);
            this.PB_Next.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.PB_Next.Name = "PB_Next";
            this.PB_Next.Size = new System.Drawing.Size(106, 59);
            this.PB_Next.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_Next.TabIndex = 14;
            this.PB_Next.TabStop = false;
            this.PB_Next.MouseLeave += new System.EventHandler(this.PB_Next_MouseLeave);
            this.PB_Next.Click += new System.EventHandler(this.PB_Next_Click);
            this.PB_Next.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Next_MouseDown);
            this.PB_Next.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Next_MouseUp);
            this.PB_Next.MouseEnter += new System.EventHandler(this.PB_Next_MouseEnter);
            // 
            // PB_Back
            // 
            this.PB_Back.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_Back.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_Back.Image = global::My.Resources.Resources.Button_Back;
            this.PB_Back.Location = new System.Drawing.Point(487, 480);
            this.PB_Back.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PB_Back.Name = "PB_Back";
            this.PB_Back.Size = new System.Drawing.Size(106, 59);
            this.PB_Back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_Back.TabIndex = 15;
            this.PB_Back.TabStop = false;
            this.PB_Back.Visible = false;
            this.PB_Back.MouseLeave += new System.EventHandler(this.PB_Back_MouseLeave);
            this.PB_Back.Click += new System.EventHandler(this.PB_Back_Click);
            this.PB_Back.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Back_MouseDown);
            this.PB_Back.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Back_MouseUp);
            this.PB_Back.MouseEnter += new System.EventHandler(this.PB_Back_MouseEnter);
            // 
            // UC_DownLoad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "UC_DownLoad";
            this.Size = new System.Drawing.Size(718, 555);
            this.Load += new System.EventHandler(this.UC_DownLoad_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PB_Next)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Back)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
