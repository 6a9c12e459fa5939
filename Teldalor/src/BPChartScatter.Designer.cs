using My;

using Teldalor;

namespace Teldalor
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class BPChartScatter : System.Windows.Forms.UserControl
    {
        //UserControl 覆寫 Dispose 以清除元件清單。
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //為設計工具的必要項
        private System.ComponentModel.IContainer components;

        internal BPDataCondition BpDataCondition1;

        internal System.Windows.Forms.PictureBox PB_OK;

        //注意: 以下為設計工具所需的程序
        //可以使用設計工具進行修改。
        //請勿使用程式碼編輯器進行修改。

        internal System.Windows.Forms.ToolTip TT_BPChartScatter;

        private System.Windows.Forms.Panel panel1;

        [System.Diagnostics.DebuggerStepThrough()]

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PB_OK = new System.Windows.Forms.PictureBox();
            this.TT_BPChartScatter = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.BpDataCondition1 = new Teldalor.BPDataCondition();
            ((System.ComponentModel.ISupportInitialize)this.PB_OK).BeginInit();
            this.SuspendLayout();
            // 
            // PB_OK
            // 
            this.PB_OK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_OK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_OK.Image = global::My.Resources.Resources.Button_OK;
            this.PB_OK.Location = new System.Drawing.Point(604, 15);
            this.PB_OK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PB_OK.Name = "PB_OK";
            this.PB_OK.Size = new System.Drawing.Size(100, 50);
            this.PB_OK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PB_OK.TabIndex = 8;
            this.PB_OK.TabStop = false;
            this.PB_OK.Click += new System.EventHandler(this.PB_OK_Click);
            this.PB_OK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseDown);
            this.PB_OK.MouseEnter += new System.EventHandler(this.PB_OK_MouseEnter);
            this.PB_OK.MouseLeave += new System.EventHandler(this.PB_OK_MouseLeave);
            this.PB_OK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_OK_MouseUp);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(15, 153);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(690, 401);
            this.panel1.TabIndex = 9;
            // 
            // BpDataCondition1
            // 
            this.BpDataCondition1.BackColor = System.Drawing.Color.Transparent;
            this.BpDataCondition1.ConditionType = BPDataCondition.DataConditionType.Chart;
            this.BpDataCondition1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BpDataCondition1.Location = new System.Drawing.Point(15, 0);
            this.BpDataCondition1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.BpDataCondition1.Name = "BpDataCondition1";
            this.BpDataCondition1.Size = new System.Drawing.Size(690, 151);
            this.BpDataCondition1.TabIndex = 3;
            // 
            // BPChartScatter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.PB_OK);
            this.Controls.Add(this.BpDataCondition1);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "BPChartScatter";
            this.Size = new System.Drawing.Size(718, 554);
            this.Load += new System.EventHandler(this.BPChartScatter_Load);
            ((System.ComponentModel.ISupportInitialize)this.PB_OK).EndInit();
            this.ResumeLayout(false);

        }
    }
}
