/*
 * Fills a drop-down of meter slot types and keeps it stretched to the control's size. addSlotData
 * builds a two-column table of display text and slot value from the software-setting row. It uses
 * either the SlotTypeShow bit mask or a fixed list for older databases, then binds the table and
 * widens the drop-down to fit the longest text.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Resources;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace Teldalor
{
    public partial class SlotComboBox : UserControl
    {
        // Methods
        private void SlotComboBox_Invalidated(object sender, InvalidateEventArgs e)
        {
            ComboBox1.Top = 0;
            ComboBox1.Left = 0;
            ComboBox1.Width = base.Width;
            ComboBox1.Height = base.Height;
        }

        /// <summary>
        /// Stretches the inner combo box over the whole control once the control loads.
        /// </summary>
        private void SlotComboBox_Load(object sender, EventArgs e)
        {
            ComboBox1.Top = 0;
            ComboBox1.Left = 0;
            ComboBox1.Width = base.Width;
            ComboBox1.Height = base.Height;
        }

        public void addSlotData(ComboBoxType CBType)
        {
            // The data source is cleared first because Items.Clear is not allowed while a list is
            // bound.
            ComboBox1.DataSource = null;
            ComboBox1.Items.Clear();
            var dt = new DataTable();
            dt.Columns.Add("Display", typeof(string));
            dt.Columns.Add("value", typeof(int));
            // Needs at least one row in dt_SoftSetting. A DBVersion of 111 or higher switches to
            // the SlotTypeShow mask.
            if (Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0]["DBVersion"].ToString()) >= 111)
            {
                var strbin = Convert.ToString(Convert.ToInt32(PublicFunction.dt_SoftSetting.Rows[0]["SlotTypeShow"].ToString()), 2);
                // Each pass peels off the lowest binary digit, with i as its bit number. Example:
                // SlotTypeShow 49 is 110001, giving Gen, Exercise and BedTime. Bit 3 and bits
                // above 5 add nothing, and 0 adds no slots.
                for (var i = 0; strbin.Length > 0; i += 1)
                {
                    var strbyte = strbin.Substring((strbin.Length - 1), 1);
                    strbin = strbin.Substring(0, (strbin.Length - 1));
                    if (strbyte == "1")
                    {
                        switch (i)
                        {
                            case 0: dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.Gen), PublicFunction.MeterSlotType.Gen); break;
                            case 1: dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.AC), PublicFunction.MeterSlotType.AC); break;
                            case 2: dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.PC), PublicFunction.MeterSlotType.PC); break;
                            case 4: dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.Exercise), PublicFunction.MeterSlotType.Exercise); break;
                            case 5: dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.BedTime), PublicFunction.MeterSlotType.BedTime); break;
                        }
                    }
                }
            }
            else
            {
                dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.Gen), PublicFunction.MeterSlotType.Gen);
                dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.AC), PublicFunction.MeterSlotType.AC);
                dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.PC), PublicFunction.MeterSlotType.PC);
            }
            // Only query lists get the All entry, placed last.
            if (CBType == ComboBoxType.Query)
            {
                dt.Rows.Add(PublicFunction.MeterSlotType2Lang(PublicFunction.MeterSlotType.All), PublicFunction.MeterSlotType.All);
            }
            ComboBox1.DataSource = dt;
            ComboBox1.DisplayMember = "Display";
            ComboBox1.ValueMember = "value";
            ComboBox1.SelectedValue = (int)PublicFunction.MeterSlotType.Gen;
            // The Graphics object measures the item text for the drop-down width and is disposed
            // afterwards.
            var g = CreateGraphics();
            ComboBox1.DropDownWidth = PublicFunction.getComboboxDropDownWidth(dt, ComboBox1, g);
            g.Dispose();
        }

        public enum ComboBoxType
        {
            Query,
            Edit
        }
    }
}
