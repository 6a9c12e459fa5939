/*
 * Wraps a drop-down list in a user control so the chart grouping picker can be placed as one
 * control; addBPChartGroupData refills it with three localized captions and selects the first.
 */
using System;
using System.Windows.Forms;

namespace Teldalor
{
    /// <summary>The chart grouping picker: by date, by time of day, by weekday (as SlotComboBox).</summary>
    public class BPChartGroupComboBox : UserControl
    {
        public ComboBox ComboBox1;

        public BPChartGroupComboBox()
        {
            ComboBox1 = new ComboBox();
            ComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboBox1.Dock = DockStyle.Fill;
            Controls.Add(ComboBox1);
        }

        //依序為以日、以時、以星期分組 (BPChartScatter.ChartTypeEnum), 選第一項
        public void addBPChartGroupData()
        {
            // Clears the list first, so repeated calls still leave three items.
            ComboBox1.Items.Clear();
            ComboBox1.Items.Add(MainForm.Default.rm.GetString("Date"));
            ComboBox1.Items.Add(MainForm.Default.rm.GetString("Time"));
            ComboBox1.Items.Add(MainForm.Default.rm.GetString("ChartGroup_Week"));
            ComboBox1.SelectedIndex = 0;
        }
    }
}
