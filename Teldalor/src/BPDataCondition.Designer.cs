using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Teldalor
{
	public partial class BPDataCondition : UserControl
	{
		private System.ComponentModel.Container components;

		//UserControl 覆寫 Dispose 以清除元件清單。
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		internal ComboBox CB_DataRange;
		internal DateTimePicker DTP_BGFrom;
		internal DateTimePicker DTP_BGTo;
		internal GroupBox GroupBox1;
		internal Label Label4;
		private Label lb_Date;
	    internal BPChartGroupComboBox BpChartGroupComboBox1;
	    internal Label lb_Group;
	    private Label lb_Time;
	    internal Label Label3;
	    internal DateTimePicker DateTimePicker2;
	    internal DateTimePicker DateTimePicker1;
	    internal ComboBox CB_TimeRange;

		//'注意: 以下為 Windows Form 設計工具所需的程序
		//'可使用 Windows Form 設計工具進行修改。
		//'請勿使用程式碼編輯器進行修改。
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.CB_DataRange = new System.Windows.Forms.ComboBox();
            this.DTP_BGFrom = new System.Windows.Forms.DateTimePicker();
            this.DTP_BGTo = new System.Windows.Forms.DateTimePicker();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.lb_Group = new System.Windows.Forms.Label();
            this.lb_Time = new System.Windows.Forms.Label();
            this.DateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.DateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.CB_TimeRange = new System.Windows.Forms.ComboBox();
            this.lb_Date = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.BpChartGroupComboBox1 = new Teldalor.BPChartGroupComboBox();
            this.GroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CB_DataRange
            // 
            this.CB_DataRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_DataRange.DropDownWidth = 200;
            this.CB_DataRange.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CB_DataRange.FormattingEnabled = true;
            this.CB_DataRange.Location = new System.Drawing.Point(156, 16);
            this.CB_DataRange.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.CB_DataRange.Name = "CB_DataRange";
            this.CB_DataRange.Size = new System.Drawing.Size(148, 25);
            this.CB_DataRange.TabIndex = 13;
            this.CB_DataRange.SelectionChangeCommitted += new System.EventHandler(this.CB_DataRange_SelectionChangeCommitted);
            // 
            // DTP_BGFrom
            // 
            this.DTP_BGFrom.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DTP_BGFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DTP_BGFrom.Location = new System.Drawing.Point(313, 18);
            this.DTP_BGFrom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DTP_BGFrom.Name = "DTP_BGFrom";
            this.DTP_BGFrom.Size = new System.Drawing.Size(105, 25);
            this.DTP_BGFrom.TabIndex = 11;
            // 
            // DTP_BGTo
            // 
            this.DTP_BGTo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DTP_BGTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DTP_BGTo.Location = new System.Drawing.Point(432, 18);
            this.DTP_BGTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DTP_BGTo.Name = "DTP_BGTo";
            this.DTP_BGTo.Size = new System.Drawing.Size(105, 25);
            this.DTP_BGTo.TabIndex = 12;
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.BpChartGroupComboBox1);
            this.GroupBox1.Controls.Add(this.lb_Group);
            this.GroupBox1.Controls.Add(this.lb_Time);
            this.GroupBox1.Controls.Add(this.DateTimePicker2);
            this.GroupBox1.Controls.Add(this.DateTimePicker1);
            this.GroupBox1.Controls.Add(this.CB_TimeRange);
            this.GroupBox1.Controls.Add(this.lb_Date);
            this.GroupBox1.Controls.Add(this.DTP_BGTo);
            this.GroupBox1.Controls.Add(this.DTP_BGFrom);
            this.GroupBox1.Controls.Add(this.CB_DataRange);
            this.GroupBox1.Controls.Add(this.Label4);
            this.GroupBox1.Controls.Add(this.Label3);
            this.GroupBox1.Location = new System.Drawing.Point(3, 0);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GroupBox1.Size = new System.Drawing.Size(687, 139);
            this.GroupBox1.TabIndex = 14;
            this.GroupBox1.TabStop = false;
            // 
            // lb_Group
            // 
            this.lb_Group.AutoSize = true;
            this.lb_Group.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_Group.ForeColor = System.Drawing.Color.White;
            this.lb_Group.Location = new System.Drawing.Point(6, 100);
            this.lb_Group.Name = "lb_Group";
            this.lb_Group.Size = new System.Drawing.Size(57, 19);
            this.lb_Group.TabIndex = 26;
            this.lb_Group.Text = "Label2";
            this.lb_Group.Visible = false;
            // 
            // lb_Time
            // 
            this.lb_Time.AutoSize = true;
            this.lb_Time.Font = new System.Drawing.Font("Arial", 9.75F);
            this.lb_Time.ForeColor = System.Drawing.Color.White;
            this.lb_Time.Location = new System.Drawing.Point(6, 57);
            this.lb_Time.Name = "lb_Time";
            this.lb_Time.Size = new System.Drawing.Size(51, 19);
            this.lb_Time.TabIndex = 24;
            this.lb_Time.Text = "label1";
            // 
            // DateTimePicker2
            // 
            this.DateTimePicker2.CustomFormat = "tt HH";
            this.DateTimePicker2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DateTimePicker2.Location = new System.Drawing.Point(432, 56);
            this.DateTimePicker2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DateTimePicker2.Name = "DateTimePicker2";
            this.DateTimePicker2.ShowUpDown = true;
            this.DateTimePicker2.Size = new System.Drawing.Size(105, 25);
            this.DateTimePicker2.TabIndex = 23;
            // 
            // DateTimePicker1
            // 
            this.DateTimePicker1.CustomFormat = "tt HH";
            this.DateTimePicker1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DateTimePicker1.Location = new System.Drawing.Point(313, 56);
            this.DateTimePicker1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DateTimePicker1.Name = "DateTimePicker1";
            this.DateTimePicker1.ShowUpDown = true;
            this.DateTimePicker1.Size = new System.Drawing.Size(105, 25);
            this.DateTimePicker1.TabIndex = 22;
            // 
            // CB_TimeRange
            // 
            this.CB_TimeRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_TimeRange.DropDownWidth = 148;
            this.CB_TimeRange.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CB_TimeRange.FormattingEnabled = true;
            this.CB_TimeRange.Location = new System.Drawing.Point(156, 56);
            this.CB_TimeRange.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.CB_TimeRange.Name = "CB_TimeRange";
            this.CB_TimeRange.Size = new System.Drawing.Size(148, 25);
            this.CB_TimeRange.TabIndex = 21;
            this.CB_TimeRange.SelectionChangeCommitted += new System.EventHandler(this.CB_TimeRange_SelectionChangeCommitted);
            // 
            // lb_Date
            // 
            this.lb_Date.AutoSize = true;
            this.lb_Date.Font = new System.Drawing.Font("Arial", 9.75F);
            this.lb_Date.ForeColor = System.Drawing.Color.White;
            this.lb_Date.Location = new System.Drawing.Point(6, 18);
            this.lb_Date.Name = "lb_Date";
            this.lb_Date.Size = new System.Drawing.Size(51, 19);
            this.lb_Date.TabIndex = 17;
            this.lb_Date.Text = "label1";
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.ForeColor = System.Drawing.Color.White;
            this.Label4.Location = new System.Drawing.Point(418, 22);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(17, 17);
            this.Label4.TabIndex = 16;
            this.Label4.Text = "~";
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.ForeColor = System.Drawing.Color.White;
            this.Label3.Location = new System.Drawing.Point(418, 60);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(17, 17);
            this.Label3.TabIndex = 25;
            this.Label3.Text = "~";
            // 
            // BpChartGroupComboBox1
            // 
            this.BpChartGroupComboBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BpChartGroupComboBox1.Location = new System.Drawing.Point(156, 95);
            this.BpChartGroupComboBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.BpChartGroupComboBox1.Name = "BpChartGroupComboBox1";
            this.BpChartGroupComboBox1.Size = new System.Drawing.Size(148, 32);
            this.BpChartGroupComboBox1.TabIndex = 27;
            this.BpChartGroupComboBox1.Visible = false;
            // 
            // BPDataCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBox1);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "BPDataCondition";
            this.Size = new System.Drawing.Size(697, 165);
            this.Load += new System.EventHandler(this.BPDataCondition_Load);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            this.ResumeLayout(false);

		}

	    public BPDataCondition()
	    {
	        InitializeComponent();
	    }

	    private string Lang;

	    public enum DataConditionType
	    {
	        DataList,
	        Chart,
            Report
	    }

        private DataConditionType DCType = DataConditionType.DataList;
        public DataConditionType ConditionType
        {
            get
            {
                return DCType;
            }
            set
            {
                DCType = value;
            }
        }

        private void BPDataCondition_Invalidated(System.Object sender, System.Windows.Forms.InvalidateEventArgs e)
		{
			this.GroupBox1.Width = Width - 10;
		}

		private void BPDataCondition_Load(object sender, EventArgs e)
		{
			DTP_BGFrom.Format = DateTimePickerFormat.Custom;
            DTP_BGFrom.CustomFormat = MainForm.sDateFormat;
            DTP_BGTo.Format = DateTimePickerFormat.Custom;
            DTP_BGTo.CustomFormat = MainForm.sDateFormat;
            DateTimePicker1.Format = DateTimePickerFormat.Custom;
            DateTimePicker1.CustomFormat = MainForm.sTimeFormat;
            DateTimePicker2.Format = DateTimePickerFormat.Custom;
            DateTimePicker2.CustomFormat = MainForm.sTimeFormat;

            this.GroupBox1.Width = Width - 10;
			DTP_BGFrom.Enabled = false;
			DTP_BGTo.Enabled = false;

		    DTP_BGFrom.Value = DateAndTime.DateAdd(DateInterval.Month, -1, DateTime.Today);
		    DTP_BGTo.Value = DateAndTime.Today;
			
            this.CB_TimeRange.SelectedValue = 1;

			this.DateTimePicker1.Enabled = false;
			this.DateTimePicker2.Enabled = false;

            this.GroupBox1.Size = new System.Drawing.Size(687, 115);
            if (this.DCType == DataConditionType.Chart)
            {
                this.lb_Group.Visible = true;
                this.BpChartGroupComboBox1.Visible = true;
                this.GroupBox1.Size = new System.Drawing.Size(687, 139);
            }
            else if (this.DCType == DataConditionType.Report)
            {
                this.GroupBox1.Size = new System.Drawing.Size(687, 139);

                this.lb_Group.Visible = true;
                this.lb_Group.Text = MainForm.Default.rm.GetString("Condition_CharGroup");
            }
		}

        public void addComboBoxData()
        {
            this.lb_Date.Text = MainForm.Default.rm.GetString("Condition_Range");
            this.lb_Time.Text = MainForm.Default.rm.GetString("Condition_Range_Time");

            this.lb_Group.Text = MainForm.Default.rm.GetString("Condition_CharGroup");

            var g = this.CreateGraphics();
            this.lb_Date.Text = PublicFunction.stringWrap(this.lb_Date, this.CB_DataRange.Location.X, g);
            this.lb_Time.Text = PublicFunction.stringWrap(this.lb_Time, this.CB_TimeRange.Location.X, g);
            this.lb_Group.Text = PublicFunction.stringWrap(this.lb_Group, this.BpChartGroupComboBox1.Location.X, g);

            DataTable data = new DataTable();
		    data.Columns.Add("name", typeof(string));
            data.Columns.Add("value", typeof(int));

            data.Rows.Add(PublicFunction.DateRange2Lang((int)PublicFunction.DateRange.Month_1), PublicFunction.DateRange.Month_1);
            data.Rows.Add(PublicFunction.DateRange2Lang((int)PublicFunction.DateRange.Month_2), PublicFunction.DateRange.Month_2);
            data.Rows.Add(PublicFunction.DateRange2Lang((int)PublicFunction.DateRange.halfyear), PublicFunction.DateRange.halfyear);
            data.Rows.Add(PublicFunction.DateRange2Lang((int)PublicFunction.DateRange.year), PublicFunction.DateRange.year);
            data.Rows.Add(PublicFunction.DateRange2Lang((int)PublicFunction.DateRange.All), PublicFunction.DateRange.All);
            data.Rows.Add(PublicFunction.DateRange2Lang((int)PublicFunction.DateRange.Userdefine), PublicFunction.DateRange.Userdefine);

            this.CB_DataRange.DataSource = data;
            this.CB_DataRange.DisplayMember = "name";
            this.CB_DataRange.ValueMember = "value";
            this.CB_DataRange.SelectedIndex = 0;

            DataTable dt2 = new DataTable();
            dt2.Columns.Add("name", typeof(string));
            dt2.Columns.Add("value", typeof(int));

            dt2.Rows.Add(MainForm.Default.rm.GetString("RAll"), 0);
            dt2.Rows.Add(MainForm.Default.rm.GetString("Time_AM"), 1);
            dt2.Rows.Add(MainForm.Default.rm.GetString("Time_PM"), 2);
            dt2.Rows.Add(MainForm.Default.rm.GetString("UserDefine"), 3);

            this.CB_TimeRange.DataSource = dt2;
            this.CB_TimeRange.DisplayMember = "name";
            this.CB_TimeRange.ValueMember = "value";
            this.CB_TimeRange.SelectedIndex = 0;

            if (DCType == DataConditionType.Chart)
            {
                BpChartGroupComboBox1.addBPChartGroupData();
            }

            AdjustObject();
            
            this.CB_DataRange.DropDownWidth = PublicFunction.getComboboxDropDownWidth(data, this.CB_DataRange, g, this.CB_DataRange.DisplayMember);
            this.CB_TimeRange.DropDownWidth = PublicFunction.getComboboxDropDownWidth(dt2, this.CB_TimeRange, g, this.CB_TimeRange.DisplayMember);
            g.Dispose();
        }

		private void CB_DataRange_SelectionChangeCommitted(object sender, EventArgs e)
		{
			this.DTP_BGFrom.Visible = true;
			this.Label4.Visible = true;
			this.DTP_BGTo.Visible = true;

			this.DTP_BGFrom.Enabled = false;
			this.DTP_BGTo.Enabled = false;
			
			switch ((Int32)this.CB_DataRange.SelectedValue)
			{
				case (Int32)PublicFunction.DateRange.Month_1:
				    DTP_BGFrom.Value = DateAndTime.DateAdd(DateInterval.Month, -1, DateTime.Today);
				    DTP_BGTo.Value = DateAndTime.Today;

					break;
				case (Int32)PublicFunction.DateRange.Month_2:
                    DTP_BGFrom.Value = DateAndTime.DateAdd(DateInterval.Month, -2, DateTime.Today);
                    DTP_BGTo.Value = DateAndTime.Today;

				    break;
				case (Int32)PublicFunction.DateRange.halfyear:
                    DTP_BGFrom.Value = DateAndTime.DateAdd(DateInterval.Month, -6, DateTime.Today);
                    DTP_BGTo.Value = DateAndTime.Today;

				    break;
				case (Int32)PublicFunction.DateRange.year:
                    DTP_BGFrom.Value = DateAndTime.DateAdd(DateInterval.Year, -1, DateTime.Today);
                    DTP_BGTo.Value = DateAndTime.Today;

				    break;
				case (Int32)PublicFunction.DateRange.All:
					this.DTP_BGFrom.Visible = false;
					this.Label4.Visible = false;
					this.DTP_BGTo.Visible = false;
					 
					break;
				case (Int32)PublicFunction.DateRange.Userdefine:
					this.DTP_BGFrom.Enabled = true;
					this.DTP_BGTo.Enabled = true;
					 
					break;
			}
		}

		private void CB_TimeRange_SelectionChangeCommitted(object sender, EventArgs e)
		{
			this.DateTimePicker1.Enabled = false;
			this.DateTimePicker2.Enabled = false;
			
			switch (CB_TimeRange.SelectedIndex)
			{
			    case 0:
			        DateTimePicker1.Value = Convert.ToDateTime("2006/10/20 00:00");
			        DateTimePicker2.Value = Convert.ToDateTime("2006/10/20 23:59");
			        break;
			    case 1:
			        DateTimePicker1.Value = Convert.ToDateTime("2006/10/20 00:00");
			        DateTimePicker2.Value = Convert.ToDateTime("2006/10/20 11:59");
			        break;
			    case 2:
			        DateTimePicker1.Value = Convert.ToDateTime("2006/10/20 12:00");
			        DateTimePicker2.Value = Convert.ToDateTime("2006/10/20 23:59");
			        break;
			    case 3:
			        //UserDefind
			        this.DateTimePicker1.Enabled = true;
			        this.DateTimePicker2.Enabled = true;
			        break;
			}
		}

		private int selectLabelObjectMaxX()
		{
			int max = 0;

			var widthlist = new List<int>();
			widthlist.Add(this.lb_Date.Size.Width);
			widthlist.Add(this.lb_Time.Size.Width);
			if (this.DCType == DataConditionType.Chart)
			{
				widthlist.Add(this.lb_Group.Size.Width);
			}
			widthlist.Sort();

			max = widthlist[widthlist.Count - 1];
			return max;
		}

		protected void AdjustObject()
		{
			int i = 0;
			i = selectLabelObjectMaxX();

            if(i + 5 <190)
            {
                i = 190;
            }
            else
            {
                i = i + 5;
            }
            if (this.DCType == DataConditionType.Chart)
			{
				this.lb_Date.Location = new Point(this.lb_Date.Location.X, 22);
				this.lb_Time.Location = new Point(this.lb_Date.Location.X, this.lb_Date.Location.Y + 40);
				this.lb_Group.Location = new Point(this.lb_Time.Location.X, this.lb_Time.Location.Y + 40);
			}
			else
			{
				this.lb_Date.Location = new Point(this.lb_Date.Location.X, 25);
				this.lb_Time.Location = new Point(this.lb_Date.Location.X, this.lb_Date.Location.Y + 50);
			}

			this.CB_DataRange.Location = new Point(i, this.lb_Date.Location.Y);
			this.DTP_BGFrom.Location = new Point(this.CB_DataRange.Location.X + this.CB_DataRange.Size.Width + 12, this.CB_DataRange.Location.Y + 1);
			this.Label4.Location = new Point(this.DTP_BGFrom.Location.X + this.DTP_BGFrom.Size.Width + 5, this.CB_DataRange.Location.Y + 2);
			this.DTP_BGTo.Location = new Point(this.Label4.Location.X + this.Label4.Size.Width + 5, this.CB_DataRange.Location.Y + 1);

			this.CB_TimeRange.Location = new Point(i, this.lb_Time.Location.Y);
            this.DateTimePicker1.Location = new Point(this.CB_TimeRange.Location.X + this.CB_TimeRange.Size.Width + 12, this.CB_TimeRange.Location.Y + 1);
            this.Label3.Location = new Point(this.DateTimePicker1.Location.X + this.DateTimePicker1.Size.Width + 5, this.CB_TimeRange.Location.Y + 2);
            this.DateTimePicker2.Location = new Point(this.Label3.Location.X + this.Label3.Size.Width + 5, this.CB_TimeRange.Location.Y + 1);
			this.BpChartGroupComboBox1.Location = new Point(i, this.lb_Group.Location.Y);
		}
	}
}
