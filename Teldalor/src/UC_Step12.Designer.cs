namespace Teldalor
{
    partial class UC_Step12
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.label_err = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.Lab_Step2 = new System.Windows.Forms.Label();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.Lab_Step1 = new System.Windows.Forms.Label();
            this.Label_Step2 = new System.Windows.Forms.Label();
            this.Label_Step1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Next)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.PB_Next);
            this.panel1.Controls.Add(this.label_err);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.Lab_Step2);
            this.panel1.Controls.Add(this.PictureBox1);
            this.panel1.Controls.Add(this.Lab_Step1);
            this.panel1.Controls.Add(this.Label_Step2);
            this.panel1.Controls.Add(this.Label_Step1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(704, 518);
            this.panel1.TabIndex = 0;
            // 
            // PB_Next
            // 
            this.PB_Next.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_Next.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PB_Next.Image = global::My.Resources.Resources.Button_Next;
            this.PB_Next.Location = new System.Drawing.Point(600, 455);
            this.PB_Next.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.PB_Next.Name = "PB_Next";
            this.PB_Next.Size = new System.Drawing.Size(106, 59);
            this.PB_Next.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_Next.TabIndex = 13;
            this.PB_Next.TabStop = false;
            this.PB_Next.Click += new System.EventHandler(this.PB_Next_Click);
            this.PB_Next.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Next_MouseDown);
            this.PB_Next.MouseEnter += new System.EventHandler(this.PB_Next_MouseEnter);
            this.PB_Next.MouseLeave += new System.EventHandler(this.PB_Next_MouseLeave);
            this.PB_Next.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Next_MouseUp);
            // 
            // label_err
            // 
            this.label_err.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_err.ForeColor = System.Drawing.Color.Red;
            this.label_err.Location = new System.Drawing.Point(345, 354);
            this.label_err.Name = "label_err";
            this.label_err.Size = new System.Drawing.Size(316, 101);
            this.label_err.TabIndex = 12;
            this.label_err.Text = "label8";
            this.label_err.Visible = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Chartreuse;
            this.panel2.Location = new System.Drawing.Point(331, 139);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(364, 207);
            this.panel2.TabIndex = 8;
            this.panel2.Visible = false;
            // 
            // Lab_Step2
            // 
            this.Lab_Step2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lab_Step2.ForeColor = System.Drawing.Color.Navy;
            this.Lab_Step2.Location = new System.Drawing.Point(345, 68);
            this.Lab_Step2.Name = "Lab_Step2";
            this.Lab_Step2.Size = new System.Drawing.Size(316, 68);
            this.Lab_Step2.TabIndex = 7;
            this.Lab_Step2.Text = "Label5";
            // 
            // PictureBox1
            // 
            this.PictureBox1.BackColor = System.Drawing.Color.White;
            this.PictureBox1.Location = new System.Drawing.Point(316, 15);
            this.PictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(5, 490);
            this.PictureBox1.TabIndex = 6;
            this.PictureBox1.TabStop = false;
            // 
            // Lab_Step1
            // 
            this.Lab_Step1.BackColor = System.Drawing.Color.Transparent;
            this.Lab_Step1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lab_Step1.ForeColor = System.Drawing.Color.Navy;
            this.Lab_Step1.Location = new System.Drawing.Point(18, 68);
            this.Lab_Step1.Name = "Lab_Step1";
            this.Lab_Step1.Size = new System.Drawing.Size(292, 262);
            this.Lab_Step1.TabIndex = 5;
            this.Lab_Step1.Text = "text4";
            // 
            // Label_Step2
            // 
            this.Label_Step2.AutoSize = true;
            this.Label_Step2.BackColor = System.Drawing.Color.Transparent;
            this.Label_Step2.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_Step2.ForeColor = System.Drawing.Color.FromArgb(128, 128, 255);
            this.Label_Step2.Location = new System.Drawing.Point(337, 15);
            this.Label_Step2.Name = "Label_Step2";
            this.Label_Step2.Size = new System.Drawing.Size(113, 37);
            this.Label_Step2.TabIndex = 1;
            this.Label_Step2.Text = "Step 2";
            // 
            // Label_Step1
            // 
            this.Label_Step1.AutoSize = true;
            this.Label_Step1.BackColor = System.Drawing.Color.Transparent;
            this.Label_Step1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_Step1.ForeColor = System.Drawing.Color.FromArgb(128, 128, 255);
            this.Label_Step1.Location = new System.Drawing.Point(14, 15);
            this.Label_Step1.Name = "Label_Step1";
            this.Label_Step1.Size = new System.Drawing.Size(113, 37);
            this.Label_Step1.TabIndex = 1;
            this.Label_Step1.Text = "Step 1";
            // 
            // UC_Step12
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial", 9.75F);
            this.Name = "UC_Step12";
            this.Size = new System.Drawing.Size(704, 518);
            this.Load += new System.EventHandler(this.UC_Step12_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Next)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.Label Label_Step1;
        internal System.Windows.Forms.Label Lab_Step1;
        internal System.Windows.Forms.PictureBox PictureBox1;
        internal System.Windows.Forms.Label Label_Step2;
        internal System.Windows.Forms.Label Lab_Step2;
        private System.Windows.Forms.Panel panel2;
        internal System.Windows.Forms.Label label_err;
        internal System.Windows.Forms.PictureBox PB_Next;
        internal System.Windows.Forms.ToolTip toolTip1;
    }
}
