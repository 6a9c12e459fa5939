namespace Teldalor
{
    partial class BPPrintReport
    {
        /// <summary> 
        /// 必要的設計工具變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該处置受控资源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.ComboBox1 = new System.Windows.Forms.ComboBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.PB_OK = new System.Windows.Forms.PictureBox();
            this.TT_BPPrintReport = new System.Windows.Forms.ToolTip(this.components);
            this.BpChartGroupComboBox1 = new BPChartGroupComboBox();
            this.BpDataCondition1 = new BPDataCondition();
            this.GroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_OK)).BeginInit();
            this.SuspendLayout();
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.BpChartGroupComboBox1);
            this.GroupBox1.Controls.Add(this.Label2);
            this.GroupBox1.Controls.Add(this.ComboBox1);
            this.GroupBox1.Controls.Add(this.Label1);
            this.GroupBox1.Location = new System.Drawing.Point(10, 136);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(512, 83);
            this.GroupBox1.TabIndex = 1;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Visible = false;
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label2.ForeColor = System.Drawing.Color.White;
            this.Label2.Location = new System.Drawing.Point(20, 45);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(15, 16);
            this.Label2.TabIndex = 8;
            this.Label2.Text = "b";
            // 
            // ComboBox1
            // 
            this.ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ComboBox1.FormattingEnabled = true;
            this.ComboBox1.Location = new System.Drawing.Point(149, 17);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new System.Drawing.Size(151, 24);
            this.ComboBox1.TabIndex = 7;
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label1.ForeColor = System.Drawing.Color.White;
            this.Label1.Location = new System.Drawing.Point(20, 18);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(15, 16);
            this.Label1.TabIndex = 6;
            this.Label1.Text = "a";
            // 
            // PB_OK
            // 
            this.PB_OK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_OK.Image = global::My.Resources.Resources.Button_OK;
            this.PB_OK.Location = new System.Drawing.Point(456, 368);
            this.PB_OK.Name = "PB_OK";
            this.PB_OK.Size = new System.Drawing.Size(75, 38);
            this.PB_OK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_OK.TabIndex = 8;
            this.PB_OK.TabStop = false;
            this.PB_OK.MouseLeave += new global::System.EventHandler(this.PB_OK_MouseLeave);
            this.PB_OK.Click += new global::System.EventHandler(this.PB_OK_Click);
            this.PB_OK.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseDown);
            this.PB_OK.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseUp);
            this.PB_OK.MouseEnter += new global::System.EventHandler(this.PB_OK_MouseEnter);
            // 
            // BpChartGroupComboBox1
            // 
            this.BpChartGroupComboBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BpChartGroupComboBox1.Location = new System.Drawing.Point(148, 44);
            this.BpChartGroupComboBox1.Name = "BpChartGroupComboBox1";
            this.BpChartGroupComboBox1.Size = new System.Drawing.Size(152, 24);
            this.BpChartGroupComboBox1.TabIndex = 9;
            // 
            // BpDataCondition1
            // 
            this.BpDataCondition1.ConditionType = BPDataCondition.DataConditionType.Chart;
            this.BpDataCondition1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BpDataCondition1.Location = new System.Drawing.Point(10, 4);
            this.BpDataCondition1.Name = "BpDataCondition1";
            this.BpDataCondition1.Size = new System.Drawing.Size(517, 131);
            this.BpDataCondition1.TabIndex = 0;
            // 
            // BPPrintReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PB_OK);
            this.Controls.Add(this.GroupBox1);
            this.Controls.Add(this.BpDataCondition1);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BPPrintReport";
            this.Size = new System.Drawing.Size(539, 450);
            this.Load += new global::System.EventHandler(this.BPPrintReport_Load);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_OK)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal BPDataCondition BpDataCondition1;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal BPChartGroupComboBox BpChartGroupComboBox1;
        internal System.Windows.Forms.Label Label2;
        internal System.Windows.Forms.ComboBox ComboBox1;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.PictureBox PB_OK;
        internal System.Windows.Forms.ToolTip TT_BPPrintReport;
    }
}
