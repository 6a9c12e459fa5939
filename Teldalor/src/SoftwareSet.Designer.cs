using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class SoftwareSet : System.Windows.Forms.UserControl
	{
		
		//UserControl 覆寫 dispose 以清除元件清單。
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		

		//為 Windows Form 設計工具的必要項
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.ToolTip TT_SoftwareSet;
		private System.Windows.Forms.DataGridView dataGridView1;
		internal System.Windows.Forms.Label lb_personalUnit;
		internal System.Windows.Forms.Label lb_ParameterUnit;
		private System.Windows.Forms.DataGridView DGV_personal;
		internal System.Windows.Forms.PictureBox PB_Save;

		internal System.Windows.Forms.Label label1;
		//注意: 以下為 Windows Form 設計工具所需的程序
		//可以使用 Windows Form 設計工具進行修改。
		//請不要使用程式碼編輯器進行修改。

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.TT_SoftwareSet = new System.Windows.Forms.ToolTip(this.components);
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.lb_personalUnit = new System.Windows.Forms.Label();
			this.lb_ParameterUnit = new System.Windows.Forms.Label();
			this.DGV_personal = new System.Windows.Forms.DataGridView();
            this.PB_Save = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.DGV_personal).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.PB_Save).BeginInit();
			this.SuspendLayout();
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(395, 177);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new System.Drawing.Size(302, 292);
            this.dataGridView1.TabIndex = 29;
            this.lb_personalUnit.AutoSize = true;
            this.lb_personalUnit.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_personalUnit.ForeColor = System.Drawing.Color.White;
            this.lb_personalUnit.Location = new System.Drawing.Point(392, 15);
            this.lb_personalUnit.Name = "lb_personalUnit";
            this.lb_personalUnit.Size = new System.Drawing.Size(46, 16);
            this.lb_personalUnit.TabIndex = 27;
            this.lb_personalUnit.Text = "Label1";
            this.lb_personalUnit.Visible = false;
            this.lb_ParameterUnit.AutoSize = true;
            this.lb_ParameterUnit.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_ParameterUnit.ForeColor = System.Drawing.Color.White;
            this.lb_ParameterUnit.Location = new System.Drawing.Point(392, 152);
            this.lb_ParameterUnit.Name = "lb_ParameterUnit";
            this.lb_ParameterUnit.Size = new System.Drawing.Size(46, 16);
            this.lb_ParameterUnit.TabIndex = 27;
            this.lb_ParameterUnit.Text = "Label1";
            this.lb_ParameterUnit.Visible = false;
            this.DGV_personal.AllowUserToResizeColumns = false;
            this.DGV_personal.AllowUserToResizeRows = false;
            this.DGV_personal.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGV_personal.Location = new System.Drawing.Point(395, 40);
            this.DGV_personal.Name = "DGV_personal";
            this.DGV_personal.RowTemplate.Height = 24;
            this.DGV_personal.Size = new System.Drawing.Size(302, 99);
            this.DGV_personal.TabIndex = 30;
            this.DGV_personal.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.DGV_personal_EditingControlShowing);
			this.PB_Save.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.PB_Save.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PB_Save.Cursor = System.Windows.Forms.Cursors.Hand;
			this.PB_Save.Image = global::My.Resources.Resources.Button_Save;
			this.PB_Save.Location = new System.Drawing.Point(585, 488);
            this.PB_Save.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.PB_Save.Name = "PB_Save";
            this.PB_Save.Size = new System.Drawing.Size(106, 59);
			this.PB_Save.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PB_Save.TabIndex = 13;
			this.PB_Save.TabStop = false;
            this.PB_Save.Click += new System.EventHandler(this.PB_Save_Click);
            this.PB_Save.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Save_MouseDown);
            this.PB_Save.MouseEnter += new System.EventHandler(this.PB_Save_MouseEnter);
            this.PB_Save.MouseLeave += new System.EventHandler(this.PB_Save_MouseLeave);
            this.PB_Save.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Save_MouseUp);
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(575, 142);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 16);
            this.label1.TabIndex = 31;
            this.label1.Text = "Label1";
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.DGV_personal);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.lb_ParameterUnit);
            this.Controls.Add(this.lb_personalUnit);
            this.Controls.Add(this.PB_Save);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "SoftwareSet";
            this.Size = new System.Drawing.Size(718, 555);
            this.Load += new System.EventHandler(this.SoftwareSet_Load);
			((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
			((System.ComponentModel.ISupportInitialize)this.DGV_personal).EndInit();
			((System.ComponentModel.ISupportInitialize)this.PB_Save).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		public SoftwareSet()
		{
			//此為設計工具所需的呼叫。
			InitializeComponent();
		}
	}
}
