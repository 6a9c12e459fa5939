using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace Teldalor
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class SlotComboBox : UserControl
    {
        private System.ComponentModel.Container components;
        public ComboBox ComboBox1;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComboBox1 = new ComboBox();
            SuspendLayout();
            ComboBox1.Dock = DockStyle.Fill;
            ComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboBox1.FormattingEnabled = true;
            ComboBox1.Location = new Point(0, 0);
            ComboBox1.Margin = new Padding(4, 4, 4, 4);
            ComboBox1.Name = "ComboBox1";
            ComboBox1.Size = new Size(155, 24);
            ComboBox1.TabIndex = 0;
            AutoScaleDimensions = new SizeF(8f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ComboBox1);
            Margin = new Padding(4, 4, 4, 4);
            Name = "SlotComboBox";
            Size = new Size(155, 26);
            Load += SlotComboBox_Load;
            ResumeLayout(false);
        }

        public 
            SlotComboBox()
        {
            InitializeComponent();
        }
    }
}
