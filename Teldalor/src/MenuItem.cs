/*
 * Draws a menu entry as a label on a bitmap that fills an inner panel, and turns clicks on that
 * panel into a call that opens one of the main form's panels. Load and ClearImage paint the plain
 * label, while DrawImage paints it over a rounded white-to-steel-blue gradient. Mouse enter and
 * leave switch between the two looks, and mouse down and up nudge the whole control one pixel
 * diagonally and back. All three drawing paths read LabelStr and size its font through Cover, so
 * LabelStr should be set before the control loads.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Teldalor
{
	/// <summary>
	/// The inner panel covers the whole control after Load, so the panel, not the control, receives
	/// the mouse events wired in InitializeComponent.
	/// </summary>
	[DesignerGenerated]
	public class MenuItem : UserControl
	{
		/// <summary>
		/// Each value selects a fixed panel number in Panel1_MouseClick; for example,
		/// ThermoDataList opens panel 11. The order of the values here does not follow those
		/// numbers.
		/// </summary>
		public enum MenuItemType
		{
			DownLoadData,
			BGDataList,
			BPDataList,
			ThermoDataList,
			BGChar,
			BPChar,
			ThermoChart,
			BGReport,
			BPReport,
			ThermoReport,
			SetUserProfile,
			SetMeter,
			SetSoftware
		}

		private System.ComponentModel.Container components = null;

		private Panel Panel1;

		private MenuItemType WType;

		/// <summary>
		/// Text painted by all three drawing methods, at the size Cover returns.
		/// </summary>
		public string LabelStr;

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Runs on both the disposing and finalizer paths, so the base control always releases
			// its resources.
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designer position (7,5) and size 140x30 set here are replaced in MenuItem_Load.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			Panel1 = new Panel();
			SuspendLayout();
			Panel1.BackColor = Color.Transparent;
			Panel1.ForeColor = Color.Black;
			Panel1.Location = new Point(7, 5);
			Panel1.Name = "Panel1";
			Panel1.Size = new Size(140, 30);
			Panel1.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			base.Controls.Add(Panel1);
			base.Name = "MenuItem";
			base.Size = new Size(150, 38);
			Panel1.MouseLeave += Item_MouseLeave;
			Panel1.MouseDown += Item_MouseDown;
			Panel1.MouseClick += Panel1_MouseClick;
			Panel1.MouseEnter += Item_MouseEnter;
			Panel1.MouseUp += Item_MouseUp;
			base.Load += MenuItem_Load;
			ResumeLayout(performLayout: false);
		}

		public MenuItem()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The default is the type a new item starts with, DownLoadData.
		/// </summary>
		[DefaultValue(MenuItemType.DownLoadData)]
		[Category("資料")]
		public MenuItemType ItemType
		{
			get
			{
				return WType;
			}
			set
			{
				WType = value;
			}
		}

		/// <summary>
		/// Stretches the panel to the control's full size at the origin, then paints the label onto
		/// a new transparent bitmap of the same size and makes it the panel's background.
		/// </summary>
		private void MenuItem_Load(object sender, EventArgs e)
		{
			Panel1.Height = Height;
			Panel1.Width = Width;
			Panel1.Location = new Point(0, 0);
			Panel1.BackgroundImage = null;
			Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			graphics.Flush();
			Invalidate();
			Font font = new Font("Arial", Cover(LabelStr), FontStyle.Regular);
			SolidBrush brush = new SolidBrush(Color.Navy);
			SizeF sizeF = graphics.MeasureString(LabelStr, font);
			float textTop = sizeF.Height;
			// Height / 2 is integer division done before the float subtraction. For a 38-pixel
			// control and a 14-pixel text height, the text starts at 19 - 7 = 12, which centres it
			// vertically. The x position stays 0, so the label is left-aligned.
			textTop = Height / 2 - textTop / 2f;
			graphics.DrawString(LabelStr, font, brush, 0f, textTop);
			Panel1.BackgroundImage = bitmap;
			Panel1.Refresh();
			Panel1.BringToFront();
		}

		public void DrawImage()
		{
			Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			graphics.Flush();
			float radius = 2.5f;
			Invalidate();
			Rectangle rect = new Rectangle(0, 0, Width, Height);
			GraphicsPath graphicsPath = new GraphicsPath();
			// Four 5-pixel corner arcs joined by straight edges give the highlight its rounded
			// outline; the corner radius is 2.5.
			graphicsPath.AddArc(0f, 0f, radius * 2f, radius * 2f, 180f, 90f);
			graphicsPath.AddLine(radius * 2f, 0f, Width - radius * 2f, 0f);
			graphicsPath.AddArc(Width - radius * 2f, 0f, radius * 2f, radius * 2f, 270f, 90f);
			graphicsPath.AddLine(Width, radius * 2f, Width, Height - radius * 2f);
			graphicsPath.AddArc(Width - radius * 2f, Height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
			graphicsPath.AddLine(Width - radius * 2f, Height, radius * 2f, Height);
			graphicsPath.AddArc(0f, Height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
			graphicsPath.AddLine(0f, Height - radius * 2f, 0f, radius * 2f);
			// The gradient runs top to bottom, from white to steel blue, across the whole control
			// rectangle.
			LinearGradientBrush brush = new LinearGradientBrush(rect, Color.White, Color.SteelBlue, LinearGradientMode.Vertical);
			graphics.FillPath(brush, graphicsPath);
			SolidBrush textBrush = new SolidBrush(Color.Navy);
			Font font = new Font("Arial", Cover(LabelStr), FontStyle.Regular);
			SizeF sizeF = graphics.MeasureString(LabelStr, font);
			float textTop = sizeF.Height;
			textTop = Height / 2 - textTop / 2f;
			graphics.DrawString(LabelStr, font, textBrush, 0f, textTop);
			graphics.Dispose();
			graphicsPath.Dispose();
			brush.Dispose();
			textBrush.Dispose();
			font.Dispose();
			// The old background is disposed only after the new bitmap is assigned, so the panel
			// never holds a disposed image.
			Image image = Panel1.BackgroundImage;
			Panel1.BackgroundImage = bitmap;
			if (image != null) image.Dispose();
			Panel1.Refresh();
			Panel1.BringToFront();
		}

		/// <summary>
		/// Restores the unhovered look by replacing the panel's background with a bitmap that holds
		/// only the label.
		/// </summary>
		public void ClearImage()
		{
			if (Panel1 == null)
			{
				Panel1 = new Panel();
			}
			// Frees the hover bitmap that DrawImage left in place.
			if (Panel1.BackgroundImage != null) Panel1.BackgroundImage.Dispose();
			Panel1.BackgroundImage = null;
			Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			graphics.Flush();
			Invalidate();
			Font font = new Font("Arial", Cover(LabelStr), FontStyle.Regular);
			SolidBrush brush = new SolidBrush(Color.Navy);
			SizeF sizeF = graphics.MeasureString(LabelStr, font);
			float textTop = sizeF.Height;
			textTop = Height / 2 - textTop / 2f;
			graphics.DrawString(LabelStr, font, brush, 0f, textTop);
			graphics.Dispose();
			brush.Dispose();
			font.Dispose();
			Panel1.BackgroundImage = bitmap;
			Panel1.Refresh();
			Panel1.BringToFront();
		}

		private void Item_MouseEnter(object sender, EventArgs e)
		{
			DrawImage();
		}

		private void Item_MouseLeave(object sender, EventArgs e)
		{
			ClearImage();
		}

		/// <summary>
		/// Down and up shift the control by opposite amounts, so a press followed by a release
		/// returns it to where it started.
		/// </summary>
		private void Item_MouseDown(object sender, MouseEventArgs e)
		{
			Location = new Point(Location.X + 1, Location.Y + 1);
		}

		private void Item_MouseUp(object sender, MouseEventArgs e)
		{
			Location = new Point(Location.X - 1, Location.Y - 1);
		}

		private void Panel1_MouseClick(object sender, MouseEventArgs e)
		{
			// ItemType chooses the panel number. A value outside the enum matches no case, and the
			// click does nothing.
			switch (WType)
			{
			case MenuItemType.DownLoadData:
				MainForm.Default.OpenPanel(1);
				break;
			case MenuItemType.BGDataList:
				MainForm.Default.OpenPanel(2);
				break;
			case MenuItemType.BPDataList:
				MainForm.Default.OpenPanel(5);
				break;
			case MenuItemType.ThermoDataList:
				MainForm.Default.OpenPanel(11);
				break;
			case MenuItemType.BGChar:
				MainForm.Default.OpenPanel(3);
				break;
			case MenuItemType.BPChar:
				MainForm.Default.OpenPanel(6);
				break;
			case MenuItemType.ThermoChart:
				MainForm.Default.OpenPanel(12);
				break;
			case MenuItemType.BGReport:
				MainForm.Default.OpenPanel(4);
				break;
			case MenuItemType.BPReport:
				MainForm.Default.OpenPanel(7);
				break;
			case MenuItemType.ThermoReport:
				MainForm.Default.OpenPanel(13);
				break;
			case MenuItemType.SetUserProfile:
				MainForm.Default.OpenPanel(10);
				break;
			case MenuItemType.SetMeter:
				MainForm.Default.OpenPanel(8);
				break;
			case MenuItemType.SetSoftware:
				MainForm.Default.OpenPanel(9);
				break;
			}
		}

		/// <summary>
		/// Picks a font size in points from the SLang setting shifted down by 3. For SLang 5 the
		/// switch value is 2, giving size 6; for SLang 9 the value is 6, giving 8.8. Unlisted
		/// values fall to default and get 10.
		/// </summary>
		public float Cover(string LabelStr)
		{
			float result = 0f;
			switch (global::My.Settings.Default.SLang - 3)
			{
			case 0:
			case 3:
			case 8:
			case 11:
				result = 9f;
				break;
			case 1:
			case 10:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
				result = 8f;
				break;
			case 2:
				result = 6f;
				break;
			case 5:
				result = 7f;
				break;
			case 6:
				result = 8.8f;
				break;
			case 9:
				result = 9.5f;
				break;
			case 12:
				result = 10f;
				break;
			case 4:
			case 7:
			default:
				result = 10f;
				break;
			}
			return result;
		}
	}
}
