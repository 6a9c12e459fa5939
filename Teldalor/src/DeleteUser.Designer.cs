namespace Teldalor
{
    partial class DeleteUser
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.PictureBox PB_Cancel;
        internal System.Windows.Forms.PictureBox PB_Delete;
        private System.Windows.Forms.ToolTip TT_DeleteUser;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        internal System.Windows.Forms.DataGridView gvUserID;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeleteUser));
            this.PB_Cancel = new System.Windows.Forms.PictureBox();
            this.PB_Delete = new System.Windows.Forms.PictureBox();
            this.TT_DeleteUser = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.gvUserID = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Cancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Delete)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvUserID)).BeginInit();
            this.SuspendLayout();
            // 
            // PB_Cancel
            // 
            this.PB_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.PB_Cancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PB_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_Cancel.Image = global::My.Resources.Resources.Button_Cancel;
            this.PB_Cancel.Location = new System.Drawing.Point(560, 436);
            this.PB_Cancel.Name = "PB_Cancel";
            this.PB_Cancel.Size = new System.Drawing.Size(101, 50);
            this.PB_Cancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_Cancel.TabIndex = 17;
            this.PB_Cancel.TabStop = false;
            this.PB_Cancel.Click += new System.EventHandler(this.PB_Cancel_Click);
            this.PB_Cancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Cancel_MouseDown);
            this.PB_Cancel.MouseEnter += new System.EventHandler(this.PB_Cancel_MouseEnter);
            this.PB_Cancel.MouseLeave += new System.EventHandler(this.PB_Cancel_MouseLeave);
            this.PB_Cancel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Cancel_MouseUp);
            // 
            // PB_Delete
            // 
            this.PB_Delete.BackColor = System.Drawing.Color.Transparent;
            this.PB_Delete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PB_Delete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_Delete.Image = global::My.Resources.Resources.Button_Del;
            this.PB_Delete.Location = new System.Drawing.Point(453, 436);
            this.PB_Delete.Name = "PB_Delete";
            this.PB_Delete.Size = new System.Drawing.Size(101, 50);
            this.PB_Delete.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_Delete.TabIndex = 18;
            this.PB_Delete.TabStop = false;
            this.PB_Delete.Click += new System.EventHandler(this.PB_Delete_Click);
            this.PB_Delete.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Delete_MouseDown);
            this.PB_Delete.MouseEnter += new System.EventHandler(this.PB_Delete_MouseEnter);
            this.PB_Delete.MouseLeave += new System.EventHandler(this.PB_Delete_MouseLeave);
            this.PB_Delete.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Delete_MouseUp);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.gvUserID);
            this.panel1.Controls.Add(this.label1);
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel1.Location = new System.Drawing.Point(25, 162);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(650, 244);
            this.panel1.TabIndex = 20;
            // 
            // gvUserID
            // 
            this.gvUserID.AllowUserToAddRows = false;
            this.gvUserID.AllowUserToDeleteRows = false;
            this.gvUserID.AllowUserToResizeColumns = false;
            this.gvUserID.AllowUserToResizeRows = false;
            this.gvUserID.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gvUserID.BackgroundColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.gvUserID.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gvUserID.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            this.gvUserID.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.gvUserID.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvUserID.Location = new System.Drawing.Point(56, 40);
            this.gvUserID.MultiSelect = false;
            this.gvUserID.Name = "gvUserID";
            this.gvUserID.ReadOnly = true;
            this.gvUserID.RowHeadersVisible = false;
            this.gvUserID.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.gvUserID.RowTemplate.Height = 24;
            this.gvUserID.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gvUserID.Size = new System.Drawing.Size(443, 196);
            this.gvUserID.TabIndex = 23;
            this.gvUserID.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvUserID_CellContentClick);
            this.gvUserID.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvUserID_CurrentCellDirtyStateChanged);
            this.gvUserID.Sorted += new System.EventHandler(this.gvUserID_Sorted);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(52, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 22);
            this.label1.TabIndex = 22;
            this.label1.Text = "label1";
            // 
            // DeleteUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::My.Resources.Resources.pop_window;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(700, 525);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.PB_Delete);
            this.Controls.Add(this.PB_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DeleteUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "URight";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.FromArgb(146, 146, 0);
            this.Load += new System.EventHandler(this.DeleteUser_Load);
            ((System.ComponentModel.ISupportInitialize)(this.PB_Cancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Delete)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvUserID)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
