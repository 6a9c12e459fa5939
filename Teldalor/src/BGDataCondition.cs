/*
 * Reuses BPDataCondition's group box, date range and chart grouping for the glucose report. It
 * hides the base's time-range controls and puts a measurement picker and a slot picker in their
 * place. The constructor only adds and hides controls; addComboBoxData fills every list and moves
 * the new pickers onto the hidden ones' positions.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>
    /// The condition picker of the blood glucose report: BPDataCondition's date range and chart
    /// grouping, with the measurement and the meal slot in place of the time range.
    /// </summary>
    public class BGDataCondition : BPDataCondition
    {
        internal ComboBox cb_MP_Type = new ComboBox();
        internal SlotComboBox SlotComboBox1 = new SlotComboBox();

        internal ComboBox CB_Date_Range { get { return CB_DataRange; } }
        internal BPChartGroupComboBox ChartGroupComboBox1 { get { return BpChartGroupComboBox1; } }

        public BGDataCondition()
        {
            cb_MP_Type.DropDownStyle = ComboBoxStyle.DropDownList;
            GroupBox1.Controls.Add(cb_MP_Type);
            GroupBox1.Controls.Add(SlotComboBox1);
            CB_TimeRange.Visible = DateTimePicker1.Visible = DateTimePicker2.Visible = Label3.Visible = false;
        }

        //量測項目 (軟體設定顯示的項目, 最後為值 99 的全部) 與時段
        public new void addComboBoxData()
        {
            // This method hides the base one with new instead of overriding it, so it runs only
            // when called through a BGDataCondition reference.
            base.addComboBoxData();
            DataTable dt = new DataTable();
            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("Value", typeof(int));
            foreach (DataRow dr in PublicFunction.getSoftwareSetting("MPShow").Rows)
            {
                dt.Rows.Add(dr["Display"], Convert.ToInt32(dr["Value"]));
            }
            dt.Rows.Add(MainForm.Default.rm.GetString("RAll"), 99);
            cb_MP_Type.DataSource = dt;
            cb_MP_Type.DisplayMember = "Display";
            cb_MP_Type.ValueMember = "Value";
            SlotComboBox1.addSlotData(SlotComboBox.ComboBoxType.Query);
            GroupBox1.Controls["lb_Time"].Text = MainForm.Default.rm.GetString("Parameter_Type");
            cb_MP_Type.Location = CB_TimeRange.Location;
            cb_MP_Type.Size = CB_TimeRange.Size;
            SlotComboBox1.Location = DateTimePicker1.Location;
            // The slot picker spans from the first hidden date picker's left edge to the second
            // one's right edge.
            SlotComboBox1.Size = new Size(DateTimePicker2.Right - DateTimePicker1.Left, CB_TimeRange.Height);
        }
    }
}
