/*
 * A wizard step control for editing a lower and an upper target value for each item listed in the
 * "MPShow" software setting. Load and reLoadUI set localized text and rebuild the grid through
 * DataGridViewInit, Add_Support_TargetSetting and AddItems, which put each item's integer code
 * into cell Tags. CellValidating checks each edited lower or upper cell as it is left, and the
 * Next click reruns whole-grid checks before raising rtEvent_Button(true). getBGTarget then reads
 * the grid into two tables. A ListView subclass in the same file takes focus whenever it is
 * scrolled.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using My.Resources;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Teldalor
{
	[DesignerGenerated()]
	public class UC_TargetSetting : UserControl
	{

		/// <summary>
		/// Set to true by the Next click path and consumed by PB_Next_MouseUp, which then clears it
		/// and shows the plain image instead of the hover image.
		/// </summary>
		private bool bIsShowMessageBox;
		//UserControl 會覆寫 Dispose 來清除元件清單。
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//為 Windows Form 設計工具的必要項
		private System.ComponentModel.IContainer components;

		public UC_TargetSetting()
		{

			//此為 Windows Form 設計工具的必要呼叫
			InitializeComponent();

		}
		//注意: 以下為 Windows Form 設計工具所需的程序
		//可以使用 Windows Form 設計工具進行修改。
		//請勿使用程式碼編輯器進行修改。
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.PB_Next = new System.Windows.Forms.PictureBox();
			this.PB_Next.Click += new System.EventHandler(this.PB_Next_Click);
			this.PB_Next.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Next_MouseDown);
			this.PB_Next.MouseEnter += new System.EventHandler(this.PB_Next_MouseEnter);
			this.PB_Next.MouseLeave += new System.EventHandler(this.PB_Next_MouseLeave);
			this.PB_Next.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Next_MouseUp);
			this.PB_Back = new System.Windows.Forms.PictureBox();
			this.PB_Back.Click += new System.EventHandler(this.PB_Back_Click);
			this.PB_Back.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PB_Back_MouseDown);
			this.PB_Back.MouseEnter += new System.EventHandler(this.PB_Back_MouseEnter);
			this.PB_Back.MouseLeave += new System.EventHandler(this.PB_Back_MouseLeave);
			this.PB_Back.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PB_Back_MouseUp);
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.dataGridView1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView1_CellValidating);
			this.lb_MSG = new System.Windows.Forms.Label();
			this.lb_Title = new System.Windows.Forms.Label();
			this.TT_MeterSet = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.PB_Next).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.PB_Back).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
			this.SuspendLayout();
			//
			//panel1
			//
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.PB_Next);
			this.panel1.Controls.Add(this.PB_Back);
			this.panel1.Controls.Add(this.dataGridView1);
			this.panel1.Controls.Add(this.lb_MSG);
			this.panel1.Controls.Add(this.lb_Title);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(704, 518);
			this.panel1.TabIndex = 0;
			//
			//PB_Next
			//
			this.PB_Next.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PB_Next.Cursor = System.Windows.Forms.Cursors.Hand;
			this.PB_Next.Image = global::My.Resources.Resources.Button_Next;
			this.PB_Next.Location = new System.Drawing.Point(600, 455);
			this.PB_Next.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this.PB_Next.Name = "PB_Next";
			this.PB_Next.Size = new System.Drawing.Size(106, 59);
			this.PB_Next.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PB_Next.TabIndex = 34;
			this.PB_Next.TabStop = false;
			//
			//PB_Back
			//
			this.PB_Back.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PB_Back.Cursor = System.Windows.Forms.Cursors.Hand;
			this.PB_Back.Image = global::My.Resources.Resources.Button_Back;
			this.PB_Back.Location = new System.Drawing.Point(500, 455);
			this.PB_Back.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.PB_Back.Name = "PB_Back";
			this.PB_Back.Size = new System.Drawing.Size(106, 59);
			this.PB_Back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PB_Back.TabIndex = 35;
			this.PB_Back.TabStop = false;
			//
			//dataGridView1
			//
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeColumns = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Location = new System.Drawing.Point(50, 173);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView1.RowTemplate.Height = 24;
			this.dataGridView1.Size = new System.Drawing.Size(609, 242);
			this.dataGridView1.TabIndex = 33;
			//
			//lb_MSG
			//
			this.lb_MSG.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
			this.lb_MSG.ForeColor = System.Drawing.Color.Navy;
			this.lb_MSG.Location = new System.Drawing.Point(21, 88);
			this.lb_MSG.Name = "lb_MSG";
			this.lb_MSG.Size = new System.Drawing.Size(638, 55);
			this.lb_MSG.TabIndex = 8;
			this.lb_MSG.Text = "text4";
			//
			//lb_Title
			//
			this.lb_Title.AutoSize = true;
			this.lb_Title.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold);
			this.lb_Title.ForeColor = System.Drawing.Color.FromArgb(Conversions.ToInteger(128), Conversions.ToInteger(128), Conversions.ToInteger(255));
			this.lb_Title.Location = new System.Drawing.Point(17, 30);
			this.lb_Title.Name = "lb_Title";
			this.lb_Title.Size = new System.Drawing.Size(139, 46);
			this.lb_Title.TabIndex = 0;
			this.lb_Title.Text = "Step 3";
			//
			//UC_TargetSetting
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Arial", 9.75F);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "UC_TargetSetting";
			this.Size = new System.Drawing.Size(704, 518);
			this.Load += new System.EventHandler(this.UC_TargetSetting_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.PB_Next).EndInit();
			((System.ComponentModel.ISupportInitialize)this.PB_Back).EndInit();
			((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
			this.ResumeLayout(false);

		}
		private System.Windows.Forms.Panel panel1;
		internal System.Windows.Forms.Label lb_Title;
		internal System.Windows.Forms.Label lb_MSG;
		private System.Windows.Forms.DataGridView dataGridView1;
		internal System.Windows.Forms.PictureBox PB_Next;
		internal System.Windows.Forms.PictureBox PB_Back;
		private System.Windows.Forms.ToolTip TT_MeterSet;

		/// <summary>
		/// bIsNext is true for the Next button and false for Back.
		/// </summary>
		internal delegate void returnEvent(bool bIsNext);

		/// <summary>
		/// Next raises this only after CheckUI passes, while Back raises it without any check.
		/// </summary>
		internal event returnEvent rtEvent_Button;

		/// <summary>
		/// The title is the localized "Step" text with "3" appended, and the grid is built in
		/// editable mode.
		/// </summary>
		private void UC_TargetSetting_Load(object sender, EventArgs e)
		{
			lb_Title.Text = MainForm.Default.rm.GetString("Step") + "3";
			lb_MSG.Text = MainForm.Default.rm.GetString("TargetRangeMSG");
			setToolTip();
			DataGridViewInit(false);
		}
		private void setToolTip()
		{
			TT_MeterSet.SetToolTip(PB_Back, MainForm.Default.rm.GetString("Button_Back"));
			TT_MeterSet.SetToolTip(PB_Next, MainForm.Default.rm.GetString("Button_Next"));
		}

		/// <summary>
		/// Clears both columns and rows so it can be called again from reLoadUI. The column order
		/// is relied on everywhere else: index 1 is lower, 2 is upper and 3 is unit, while column 0
		/// carries the item code in its Tag. Only the lower and upper columns follow bOnlyRead.
		/// </summary>
		internal void DataGridViewInit(bool bOnlyRead)
		{
			dataGridView1.Columns.Clear();
			dataGridView1.Rows.Clear();

			dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
			//DataGridViewTextBoxColumn	項目
			DataGridViewTextBoxColumn comboColumn0 = new DataGridViewTextBoxColumn();
			comboColumn0.HeaderText = MainForm.Default.rm.GetString("UserProfile_TargetSetting");
			comboColumn0.ReadOnly = true;
			comboColumn0.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridView1.Columns.Add(comboColumn0);

			//DataGridViewTextBoxColumn	下限
			DataGridViewTextBoxColumn comboColumn1 = new DataGridViewTextBoxColumn();
			comboColumn1.HeaderText = MainForm.Default.rm.GetString("UserProfile_Lower");
			comboColumn1.ReadOnly = bOnlyRead;
			comboColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridView1.Columns.Add(comboColumn1);

			//DataGridViewTextBoxColumn	上限
			DataGridViewTextBoxColumn comboColumn2 = new DataGridViewTextBoxColumn();
			comboColumn2.HeaderText = MainForm.Default.rm.GetString("UserProfile_Upper");
			comboColumn2.ReadOnly = bOnlyRead;
			comboColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridView1.Columns.Add(comboColumn2);
			//DataGridViewTextBoxColumn	單位
			DataGridViewTextBoxColumn comboColumn3 = new DataGridViewTextBoxColumn();
			comboColumn3.HeaderText = MainForm.Default.rm.GetString("UserProfile_Unit");
			comboColumn3.ReadOnly = true;
			comboColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dataGridView1.Columns.Add(comboColumn3);

			dataGridView1.AutoResizeColumns();
			dataGridView1.RowHeadersVisible = false;
			dataGridView1.AllowUserToAddRows = false;
			dataGridView1.BackgroundColor = Color.White;
			// Rows are added only after all four columns exist, because AddItems replaces cells 1
			// to 3 by index.
			Add_Support_TargetSetting();
			// Gives every row cell a 5-pixel left padding.
			DataGridViewCellStyle CellHeaderStyle = new DataGridViewCellStyle();
			CellHeaderStyle.Padding = new Padding(5, 0, 0, 0);
			dataGridView1.RowsDefaultCellStyle = CellHeaderStyle;
		}
		private void Add_Support_TargetSetting()
		{
			// Each returned DataRow must have a "Value" column holding an integer code and a
			// "Display" column holding the item text.
			DataTable dt = PublicFunction.getSoftwareSetting("MPShow", false);
			AddItems(dt);
		}

		private void AddItems(DataTable tmp)
		{
			// Rows are added unbound, so any earlier data binding is dropped first.
			dataGridView1.DataSource = null;
			dataGridView1.Rows.Clear();
			int h = 0;
			foreach (DataRow dr in tmp.Rows) {
				// Convert.ToInt32 throws if Value is not an integer string.
				int nValue = Convert.ToInt32(dr["Value"].ToString());
				string strUnit = PublicFunction.getUserSetting_Unit_Name(nValue);
				dataGridView1.Rows.Add(dr["Display"].ToString());
				// Column 0 keeps the code as a string, and CellValidating and getBGTarget parse it
				// back.
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[0].Tag = nValue.ToString();
				DataGridViewTextBoxCell cellRange1 = new DataGridViewTextBoxCell();
				cellRange1.ReadOnly = false;
				cellRange1.Value = PublicFunction.getUserProfil_TargerRange(nValue, false);
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[1] = cellRange1;
				// The lower and upper cells keep the code as an int Tag, which CheckUI and
				// getBGTarget pass on for unit handling.
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[1].Tag = nValue;
				// For codes 1 and 2 only the lower bound is locked, and the upper bound stays
				// editable.
				if ((nValue == 1 || nValue == 2)) {
					dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[1].ReadOnly = true;
				}

				DataGridViewTextBoxCell cellRange2 = new DataGridViewTextBoxCell();
				cellRange2.Value = PublicFunction.getUserProfil_TargerRange(nValue, true);
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[2] = cellRange2;
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[2].Tag = nValue;

				DataGridViewTextBoxCell cUnit = new DataGridViewTextBoxCell();
				cUnit.Value = strUnit;
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[3] = cUnit;

				h = h + dataGridView1.Rows[dataGridView1.Rows.Count - 1].Height;
			}

			// Shrinks the grid to headers plus rows plus 3 pixels, but never grows it. For
			// example, with 242 px of height, 25 px of headers and 5 rows of 24 px, the grid
			// becomes 148 px. With 12 rows the fit would be 316 px, so it keeps 242 px and
			// scrolls.
			if (dataGridView1.Height >= (dataGridView1.ColumnHeadersHeight + h + 3)) {
				dataGridView1.Height = dataGridView1.ColumnHeadersHeight + h + 3;
			}

			dataGridView1.AutoResizeColumns();
			dataGridView1.Refresh();
		}

		private void PB_Next_Click(object sender, EventArgs e)
		{
			Focus();
			bIsShowMessageBox = true;
			// The event is raised only if the checks pass and someone has subscribed.
			if (CheckUI()) {
				if ((rtEvent_Button != null))
					rtEvent_Button(true);
			}
		}

		/// <summary>
		/// Moving the current cell to the first read-only cell ends any open edit. If the grid has
		/// no rows or the move throws, the catch returns false. After that come the lower/upper
		/// order check and the per-cell integer check.
		/// </summary>
		private bool CheckUI()
		{
			dataGridView1.Focus();
			try {
				dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
			}
			catch {
				bIsShowMessageBox = true;
				return false;
			}

			if (Check_TargetSetting() == false) {
				bIsShowMessageBox = true;
				return false;
			}

			// The first lower or upper cell that fails check_intFloat becomes the current cell, so
			// the user lands on it.
			for (int i = 0; i <= this.dataGridView1.Rows.Count - 1; i++) {
				for (int j = 1; j <= 2; j++) {
					if (check_intFloat(this.dataGridView1.Rows[i].Cells[j].Value.ToString(), Convert.ToInt32(this.dataGridView1.Rows[i].Cells[j].Tag.ToString())) == false) {
						this.dataGridView1.Focus();
						this.dataGridView1.CurrentCell = dataGridView1[j, i];
						bIsShowMessageBox = true;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Compares with Convert.ToSingle in the current culture. Equal bounds pass. On the first
		/// row where lower exceeds upper, it shows a message and selects that row's lower cell.
		/// </summary>
		private bool Check_TargetSetting()
		{
			for (int i = 0; i < dataGridView1.Rows.Count; i += 1) {
				if ((Convert.ToSingle(dataGridView1.Rows[i].Cells[1].Value.ToString()) > Convert.ToSingle(dataGridView1.Rows[i].Cells[2].Value.ToString()))) {
					Interaction.MsgBox(MainForm.Default.rm.GetString("MSG_Upper_Lower"), MsgBoxStyle.OkOnly, MainForm.APP_Title);
					dataGridView1.Focus();
					dataGridView1.CurrentCell = dataGridView1.Rows[i].Cells[1];
					return false;
				}
			}
			return true;
		}
		private void PB_Next_MouseDown(object sender, MouseEventArgs e)
		{
			PB_Next.Image = global::My.Resources.Resources.Button_Next_Enter;
		}
		private void PB_Next_MouseEnter(object sender, EventArgs e)
		{
			PB_Next.Image = global::My.Resources.Resources.Button_Next_Select;
		}
		private void PB_Next_MouseLeave(object sender, EventArgs e)
		{
			PB_Next.Image = global::My.Resources.Resources.Button_Next;
		}

		/// <summary>
		/// When a Next click has just run, this restores the plain image; otherwise it shows the
		/// hover image.
		/// </summary>
		private void PB_Next_MouseUp(object sender, MouseEventArgs e)
		{
			if (bIsShowMessageBox == true) {
				bIsShowMessageBox = false;
				PB_Next.Image = global::My.Resources.Resources.Button_Next;
			} else {
				PB_Next.Image = global::My.Resources.Resources.Button_Next_Select;
			}
		}

		/// <summary>
		/// Back skips all validation, so unsaved invalid edits do not block leaving the step.
		/// </summary>
		private void PB_Back_Click(object sender, EventArgs e)
		{
			if ((rtEvent_Button != null))
				rtEvent_Button(false);
		}
		private void PB_Back_MouseDown(object sender, MouseEventArgs e)
		{
			PB_Back.Image = global::My.Resources.Resources.Button_Back_Enter;
		}
		private void PB_Back_MouseEnter(object sender, EventArgs e)
		{
			PB_Back.Image = global::My.Resources.Resources.Button_Back_Select;
		}
		private void PB_Back_MouseLeave(object sender, EventArgs e)
		{
			PB_Back.Image = global::My.Resources.Resources.Button_Back;
		}

		private void PB_Back_MouseUp(object sender, MouseEventArgs e)
		{
			PB_Back.Image = global::My.Resources.Resources.Button_Back_Select;
		}

		/// <summary>
		/// Restores the text, colour and visibility that setMSG may have changed, then rebuilds the
		/// grid, which discards any edits.
		/// </summary>
		internal void reLoadUI()
		{
			lb_Title.Text = MainForm.Default.rm.GetString("Step") + "3";
			lb_MSG.Text = MainForm.Default.rm.GetString("TargetRangeMSG");
			lb_MSG.ForeColor = Color.Navy;
			lb_Title.Visible = PB_Next.Visible = PB_Back.Visible = true;
			DataGridViewInit(false);
		}

		/// <summary>
		/// Runs only for the lower and upper columns. The entered text must be numeric and parse
		/// with invariant culture. It must then pass CheckTypeAndRange for the row's code with
		/// bounds 0 to 255, and then check_intFloat. Finally it must keep lower no greater than
		/// upper against the other cell of the same row.
		/// </summary>
		private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if ((e.ColumnIndex == 1 || e.ColumnIndex == 2)) {
				bool bPass = true;
				if (this.dataGridView1.Rows.Count > 0) {
					string ss = e.FormattedValue.ToString().Trim();
					if (PublicFunction.IsNumeric(ss)) {
						double re;
						if (!double.TryParse(ss, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out re)) {
							MessageBox.Show(MainForm.Default.rm.GetString("MSG_Numeric"), MainForm.APP_Title);
							bPass = false;
						}

						if (bPass == true) {
							string strRange = string.Empty;
							// On failure, "(XxX)" in the message becomes "0" and "(YyY)" becomes
							// the range text that CheckTypeAndRange wrote into strRange.
							if (PublicFunction.CheckTypeAndRange(Convert.ToInt32(this.dataGridView1[0, e.RowIndex].Tag.ToString()), ss, 0.0f, 255.0f, ref strRange) == false) {
								string tmpS = MainForm.Default.rm.GetString("MSG_Value_x2y");
								tmpS = tmpS.Replace("(XxX)", "0");
								tmpS = tmpS.Replace("(YyY)", strRange);
								MessageBox.Show(tmpS, MainForm.APP_Title);
								bPass = false;
							}
						}

						// check_intFloat shows its own message when it rejects a value for not
						// being an integer.
						if (bPass == true && check_intFloat(ss, Convert.ToInt32(this.dataGridView1[0, e.RowIndex].Tag.ToString())) == false)
							bPass = false;
					} else {
						MessageBox.Show(MainForm.Default.rm.GetString("MSG_Numeric"), MainForm.APP_Title);
						bPass = false;
					}

					// The new value is compared with the stored value of the other bound, and
					// equal values are allowed. For example, with lower 70 and upper 180, typing
					// 200 as the lower fails, and typing 70 as the upper passes.
					if (bPass == true) {
						if (e.ColumnIndex == 1) {
							if ((Convert.ToSingle(ss) > Convert.ToSingle(this.dataGridView1.Rows[e.RowIndex].Cells[2].Value.ToString()))) {
								bPass = false;
							}
						} else if ((Convert.ToSingle(this.dataGridView1.Rows[e.RowIndex].Cells[1].Value.ToString()) > Convert.ToSingle(ss))) {
							bPass = false;
						}

						if (!bPass) {
							Interaction.MsgBox(MainForm.Default.rm.GetString("MSG_Upper_Lower"), MsgBoxStyle.OkOnly, MainForm.APP_Title);
						}

					}
				}
				// Cancelling keeps the user in the cell, and CancelEdit puts back the value it had
				// before the edit.
				if ((!bPass)) {
					e.Cancel = true;
					dataGridView1.CancelEdit();
				}
			}
		}
		/// <summary>
		/// Returns false without a message when IsInteger rejects the text. If checkUnit_Decimal
		/// accepts the value for its code, a decimal passes. Otherwise a value that IsInteger flags
		/// as incorrect shows the integer message and fails.
		/// </summary>
		private bool check_intFloat(string p, int p_2)
		{
			bool bUnitDeci = PublicFunction.checkUnit_Decimal(p, p_2);
			bool bRetCheckNumeric = false;
			bool bIsCorrectValue = false;
			bRetCheckNumeric = PublicFunction.IsInteger(p, ref bIsCorrectValue);

			if (bRetCheckNumeric) {
				//變異數的避免單位轉換時出現小數點，而被判斷為數字有誤
				if (bUnitDeci)
					return true;

				if (!bIsCorrectValue) {
					MessageBox.Show(MainForm.Default.rm.GetString("MSG_Integer"), MainForm.APP_Title);
					return false;
				} else {
					return true;
				}
			} else
				return false;
		}

		/// <summary>
		/// This adds its columns to the tables passed in, so they must not already have them. Each
		/// grid row adds a lower row and an upper row to retDT_UI and one row to retDT_TeldalorBus,
		/// after the UserNo row. The method always returns true.
		/// </summary>
		internal bool getBGTarget(ref DataTable retDT_UI, ref DataTable retDT_TeldalorBus)
		{
			retDT_UI.Columns.Add("Name", typeof(string));
			retDT_UI.Columns.Add("Value", typeof(string));

			retDT_TeldalorBus.Columns.Add("BG_Type", typeof(string));
			retDT_TeldalorBus.Columns.Add("Lower_Value", typeof(string));
			retDT_TeldalorBus.Columns.Add("Upper_Value", typeof(string));

			// The UserNo comes from PublicFunction.dr_Now_UserProfile, so a current profile row
			// must be set before this is called.
			retDT_UI.Rows.Add("UserNo", PublicFunction.dr_Now_UserProfile["UserNo"].ToString());

			for (int i = 0; i < dataGridView1.Rows.Count; i++) {
				int nIndex = Convert.ToInt32(dataGridView1.Rows[i].Cells[0].Tag.ToString());
				// The cell text is converted with ValueChangeByUnit using the code in the cell
				// Tag. Commas are then replaced by dots so the stored decimal separator does not
				// depend on culture.
				string strLower = PublicFunction.ValueChangeByUnit(Convert.ToInt32(dataGridView1.Rows[i].Cells[1].Tag.ToString()), dataGridView1.Rows[i].Cells[1].Value.ToString());
				strLower = strLower.Replace(',', '.');
				retDT_UI.Rows.Add(PublicFunction.getUserProfileLoAndUp(nIndex, false), strLower);

				string strUpper = PublicFunction.ValueChangeByUnit(Convert.ToInt32(dataGridView1.Rows[i].Cells[2].Tag.ToString()), dataGridView1.Rows[i].Cells[2].Value.ToString());
				strUpper = strUpper.Replace(',', '.');
				retDT_UI.Rows.Add(PublicFunction.getUserProfileLoAndUp(nIndex, true), strUpper);

				// The bus row pairs the column-0 code string with the same converted lower and
				// upper strings that went into retDT_UI.
				retDT_TeldalorBus.Rows.Add(dataGridView1.Rows[i].Cells[0].Tag.ToString(), strLower, strUpper);
			}

			return true;
		}

		/// <summary>
		/// Shows p in navy when OK is true and in red otherwise. It hides the title and both
		/// buttons, which only reLoadUI makes visible again.
		/// </summary>
		internal void setMSG(string p, bool OK)
		{
			lb_MSG.Text = p;
			if (OK) {
				lb_MSG.ForeColor = Color.Navy;
			} else {
				lb_MSG.ForeColor = Color.Red;
			}
			PB_Next.Visible = PB_Back.Visible = lb_Title.Visible = false;
		}
	}

	[DesignerGenerated()]
	public class Unit_UserControl : ListView
	{

		#region "  User32's"

		private const int WM_HSCROLL = 0x114; //常數訊息為Horizontal Scroll
		private const int WM_VSCROLL = 0x115; //常數訊息為Vertical Scroll
		#endregion
		/// <summary>
		/// Any horizontal or vertical scroll message first moves focus to the list, and the message
		/// is then handled as usual.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			if ((msg.Msg == WM_VSCROLL | msg.Msg == WM_HSCROLL)) {
				this.Focus();
			}
			base.WndProc(ref msg);
		}
		//UserControl 會覆寫 Dispose 來清除元件清單。
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//為 Windows Form 設計工具的必要項
		private System.ComponentModel.IContainer components;

		public Unit_UserControl()
		{

			//此為 Windows Form 設計工具的必要呼叫
			InitializeComponent();
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
