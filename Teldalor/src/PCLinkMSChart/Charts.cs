/*
 * Draws blood pressure and single-parameter charts as self-painted controls. A caller fills
 * Para1DataList and the title, band and legend settings, then calls ExeQuery to turn readings into
 * series of (x, y) points. After that, showChart repaints the control or getImage returns PNG
 * bytes, and both draw through Render. ChartBase keeps the series, bands and layout and does all
 * drawing, while the subclasses only choose the x axis in their constructors and decide which
 * readings enter which series. Place parses each reading's date and time strings, so the data must
 * use the chart's own formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PCLinkMSChart
{
    /// <summary>A blood pressure reading as the charts take it.</summary>
    public struct BPDataStruct
    {
        /// <summary>
        /// Parsed by ChartBase.Place together with mTime, using the chart's dateFormat and
        /// timeFormat under the invariant culture; text in another format throws FormatException
        /// when the chart is built.
        /// </summary>
        public string mDate;
        public string mTime;
        public float SysValue;
        public float DiaValue;
        public float HRValue;
        /// <summary>
        /// Build skips readings with this false.
        /// </summary>
        public bool hasValue;
    }

    /// <summary>A reading of one parameter (glucose and the like, or temperature), with its meal slot.</summary>
    public struct MPDataStruct
    {
        public string mDate;
        public string mTime;
        /// <summary>
        /// ParameterChart.Build compares this with each series' Slot and plots PValue; of the other
        /// fields it reads only mDate, mTime and hasValue.
        /// </summary>
        public short PSlot;
        public float PValue;
        public float SValue;
        public short iSStatus;
        public string sShowPName;
        public string sShowPUnit;
        public string sShowSName;
        public string sShowSUnit;
        public bool hasValue;
    }

    /// <summary>One series of a parameter chart: the readings of one slot, under a name.</summary>
    public class Series_infomation
    {
        public string Name;
        /// <summary>
        /// 99 makes a series take every reading, whatever its PSlot.
        /// </summary>
        public int Slot;
    }

    /// <summary>
    /// These subclasses only fix the list type that each chart's setSeries accepts.
    /// </summary>
    public class Series_infomation_Linear : Series_infomation { }
    public class Series_infomation_Time : Series_infomation { }
    public class Series_infomation_Week : Series_infomation { }

    public enum MPUnitEnum { BP_mmHg_HeartRate_BPM_Range, BP_kPa_HeartRate_BPM_Range, BP_HR_mmhg, BP_HR_kpa, mg_dL, mmol_L, umol_L, ms, bmi, Thermo_Tf, Thermo_Tc }

    /// <summary>How readings are spread over the day on a by-time chart.</summary>
    public enum MPTimeTrendEnum { Day, By30Min, RWD_24h, BP_MeanAverage }

    public enum LTParaEnum { ALB, CRE, CHO, UA, KET, US, BMI, P }

    /// <summary>The colours the charts draw with (MainForm.MSChart_color).</summary>
    public class ChartColors
    {
        /// <summary>
        /// Series i takes Series[i % 6], so a seventh series reuses Crimson; a band picks its
        /// colour the same way, by its colour index.
        /// </summary>
        public Color[] Series = { Color.Crimson, Color.RoyalBlue, Color.ForestGreen, Color.DarkOrange, Color.Purple, Color.Teal };
        /// <summary>Only its alpha is used: a band takes its series' colour.</summary>
        public Color Target = Color.FromArgb(40, Color.LimeGreen);
        public Color Back = Color.White;
        public Color Grid = Color.Gainsboro;
    }

    /// <summary>
    /// The drawing core of every chart: series of points joined by lines on a left (and right)
    /// value axis, target bands, axis titles, a legend and averages. The charts differ only in
    /// how they place a reading on the x axis.
    /// </summary>
    public abstract class ChartBase : Control
    {
        /// <summary>
        /// Set once, in the constructors of the by-time and by-week charts; other charts keep Date.
        /// </summary>
        protected enum XAxis { Date, Time, Week }

        protected class Series
        {
            public string Name;
            public bool Right;
            /// <summary>
            /// False draws the dots without the joining lines.
            /// </summary>
            public bool Join = true;
            public List<PointF> Points = new List<PointF>();
        }

        protected readonly string dateFormat;
        protected readonly string timeFormat;
        protected readonly ChartColors colors;
        protected readonly List<Series> series = new List<Series>();
        /// <summary>
        /// Each band is (low, high, label, on the right axis, colour index), in that order.
        /// </summary>
        private readonly List<Tuple<float, float, string, bool, int>> bands = new List<Tuple<float, float, string, bool, int>>();
        private string xTitle = "", yTitle = "", y2Title = "";
        private float titleSize = 8.25f;
        /// <summary>
        /// A negative value means unset, and Layout then places the legend itself.
        /// </summary>
        private float legendX = -1, legendY = -1;
        /// <summary>
        /// Null means no average lines are drawn.
        /// </summary>
        private string average;
        private readonly Font font = new Font(FontFamily.GenericSansSerif, 8f);
        protected string[] hiLoNames = new string[0];
        protected XAxis axis = XAxis.Date;
        /// <summary>
        /// The date range of a Date axis; until ExeQuery sets them, both are the day the chart was
        /// made, which gives a one-day axis.
        /// </summary>
        protected DateTime from = DateTime.Today, to = DateTime.Today;

        /// <summary>
        /// Labels of weekday places 0 to 6, Monday first; a missing entry leaves that day
        /// unlabelled.
        /// </summary>
        public List<string> setWeekList = new List<string>();

        protected ChartBase(string dateFormat, string timeFormat, ChartColors colors)
        {
            this.dateFormat = dateFormat;
            this.timeFormat = timeFormat;
            // Null gives the default palette, so colors is never null afterwards.
            this.colors = colors ?? new ChartColors();
            Size = new Size(684, 395);
            BackColor = this.colors.Back;
            DoubleBuffered = true;
        }

        /// <summary>
        /// Keeps the two titles; a positive xFontSize becomes the bold font size of every title,
        /// and 0 or less keeps the current size.
        /// </summary>
        public void setAxisTitle(string x, int xFontSize, int xFontOffset, int xTickSize, int xTickOffset,
                                 string y, int yFontSize, int yFontOffset, int yTickSize, int yTickOffset)
        {
            xTitle = x;
            yTitle = y;
            if (xFontSize > 0) titleSize = xFontSize;
        }

        public void setAxisTitle(string x, int xFontSize, int xFontOffset, int xTickSize, int xTickOffset,
                                 string y, int yFontSize, int yFontOffset, int yTickSize, int yTickOffset,
                                 string y2, int y2FontSize, int y2FontOffset, int y2TickSize, int y2TickOffset)
        {
            setAxisTitle(x, xFontSize, xFontOffset, xTickSize, xTickOffset, y, yFontSize, yFontOffset, yTickSize, yTickOffset);
            // The right title is drawn only when some series uses the right axis.
            y2Title = y2;
        }

        /// <summary>The legend's top-left corner, in percent of the chart's width and height.</summary>
        public void setLegend(float x, float y)
        {
            // setLegend(80, 10) on a 684 by 395 chart puts the legend at (547.2, 39.5); a negative
            // value hands that coordinate back to Layout.
            legendX = x;
            legendY = y;
        }

        /// <summary>The caption of the average lines; set, each series gets one.</summary>
        public string setShowAverage { set { average = value; } }

        /// <summary>The words the meter shows for readings below and above its range.</summary>
        public void setHiLoName(params string[] names)
        {
            hiLoNames = names;
        }

        /// <summary>A target band, drawn in the colour of series number colour.</summary>
        protected void AddBand(float low, float high, string label, bool right, int colour)
        {
            // A band whose high is not above its low is dropped, so swapped limits give no band at
            // all.
            if (high > low) bands.Add(Tuple.Create(low, high, label, right, colour));
        }

        /// <summary>The chart fills its container, less its own offset on each side.</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // A chart at Left 10, Top 10 in a 718 by 584 container becomes 698 by 564; this runs
            // when the parent changes, not when it resizes.
            if (Parent != null) Size = new Size(Parent.ClientSize.Width - 2 * Left, Parent.ClientSize.Height - 2 * Top);
        }

        /// <summary>Where a reading's date and time (in the chart's date and time formats) fall on the x axis.</summary>
        protected float Place(string mDate, string mTime)
        {
            DateTime d = DateTime.ParseExact(mDate + " " + mTime, dateFormat + " " + timeFormat, CultureInfo.InvariantCulture);
            // x is a day count plus the fraction of the day: 18:00 two days after from gives 2.75
            // by date and 18 by time, and 18:00 on a Wednesday gives 2.75 by week, since (3 + 6) %
            // 7 = 2 puts Monday at 0 and Sunday at 6.
            float day = (float)d.TimeOfDay.TotalHours / 24f;
            switch (axis)
            {
                case XAxis.Time: return day * 24f;
                case XAxis.Week: return ((int)d.DayOfWeek + 6) % 7 + day;
                default: return (float)(d.Date - from.Date).TotalDays + day;
            }
        }

        /// <summary>
        /// Series are drawn and listed in the legend in the order they are added, and that order
        /// also picks their colour.
        /// </summary>
        protected Series NewSeries(string name, bool right, bool join)
        {
            Series s = new Series { Name = name, Right = right, Join = join };
            series.Add(s);
            return s;
        }

        public void showChart()
        {
            // Only schedules a repaint; ExeQuery must have built the series first.
            Invalidate();
        }

        /// <summary>The chart as PNG bytes, as drawn on the control.</summary>
        public byte[] getImage()
        {
            // Renders at the control's current size into a bitmap of its own, with the same Render
            // used for painting on screen.
            using (Bitmap bmp = new Bitmap(Width, Height))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp)) Render(g);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics);
        }

        private void XRange(out float min, out float max)
        {
            switch (axis)
            {
                case XAxis.Time: min = 0; max = 24; break;
                case XAxis.Week: min = 0; max = 7; break;
                // The date axis runs from 0 to the day count of the range, both ends included:
                // from equal to to gives 0..1, and to 29 days after from gives 0..30.
                default: min = 0; max = Math.Max(1, (float)(to.Date - from.Date).TotalDays + 1); break;
            }
        }

        private string XLabel(float x)
        {
            switch (axis)
            {
                case XAxis.Time: return DateTime.Today.AddHours(x).ToString(timeFormat, CultureInfo.InvariantCulture);
                // Beyond the end of setWeekList the label is empty.
                case XAxis.Week: return (int)x < setWeekList.Count ? setWeekList[(int)x] : "";
                default: return from.Date.AddDays(x).ToString(dateFormat, CultureInfo.InvariantCulture);
            }
        }

        private static void YRange(IEnumerable<float> values, out float min, out float max)
        {
            // NaN readings are left out. Values 80 to 140 give a span of 60 and a pad of 6, so the
            // axis runs from 74 to 146; no values give 0 to 100, padded to 0 to 110, since min
            // stays at 0 or above.
            List<float> v = values.Where(f => !float.IsNaN(f)).ToList();
            min = v.Count == 0 ? 0 : v.Min();
            max = v.Count == 0 ? 100 : v.Max();
            float pad = Math.Max((max - min) * 0.1f, 1f);
            min = Math.Max(0, min - pad);
            max += pad;
        }

        /// <summary>
        /// The plot area and the legend's top-left corner (setLegend, or the chart's right edge
        /// less the legend's width). The plot ends left of the legend, so no reading lies under it.
        /// </summary>
        internal RectangleF Layout(Graphics g, out PointF legend)
        {
            bool hasRight = series.Any(s => s.Right);
            // The legend's width is the widest series name plus 18, which leaves room for the
            // 10-pixel swatch and its gap.
            float width = series.Select(s => g.MeasureString(s.Name, font).Width + 18).DefaultIfEmpty(0).Max();
            legend = new PointF(legendX >= 0 ? Width * legendX / 100 : Width - width - 4, legendY >= 0 ? Height * legendY / 100 : 24);
            // The plot starts at (60, 20) and is 70 pixels shorter than the chart. On a 684-wide
            // chart whose widest name is 50 pixels and which has no right axis, the legend is at x
            // 612 and the plot is min(609, 612 - 10 - 60) = 542 wide.
            return new RectangleF(60, 20, Math.Min(Width - (hasRight ? 120 : 75), legend.X - (hasRight ? 45 : 10) - 60), Height - 70);
        }

        /// <summary>The x of each gridline: by date, at the start of a day, a whole number of days apart.</summary>
        internal IEnumerable<float> Gridlines()
        {
            float xMin, xMax;
            XRange(out xMin, out xMax);
            // Lines fall every 3 hours by time and every day by week. By date the step is the day
            // count divided by 7 and rounded up, so a 30-day axis gets lines at 0, 5, ... 30 and a
            // one-day axis gets lines at 0 and 1.
            float step = axis == XAxis.Time ? 3 : axis == XAxis.Week ? 1 : (float)Math.Ceiling(xMax / 7);
            for (float x = xMin; x <= xMax; x += step) yield return x;
        }

        private void Render(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(colors.Back);
            bool hasRight = series.Any(s => s.Right);
            Font titleFont = new Font(FontFamily.GenericSansSerif, titleSize, FontStyle.Bold);
            PointF legend;
            RectangleF plot = Layout(g, out legend);
            float xMin, xMax, yMin, yMax, y2Min, y2Max;
            XRange(out xMin, out xMax);
            // The left and right axes are scaled separately, each over its own series and band
            // limits, so each band lies within its axis range.
            YRange(series.Where(s => !s.Right).SelectMany(s => s.Points.Select(p => p.Y))
                .Concat(bands.Where(b => !b.Item4).SelectMany(b => new[] { b.Item1, b.Item2 })), out yMin, out yMax);
            YRange(series.Where(s => s.Right).SelectMany(s => s.Points.Select(p => p.Y))
                .Concat(bands.Where(b => b.Item4).SelectMany(b => new[] { b.Item1, b.Item2 })), out y2Min, out y2Max);
            // Screen y grows downward, so py subtracts from the bottom: on a 74 to 146 axis with a
            // 325-pixel plot, the value 110 lands 162.5 pixels above the bottom.
            Func<float, float> px = x => plot.Left + (x - xMin) / (xMax - xMin) * plot.Width;
            Func<float, bool, float> py = (y, right) => right
                ? plot.Bottom - (y - y2Min) / (y2Max - y2Min) * plot.Height
                : plot.Bottom - (y - yMin) / (yMax - yMin) * plot.Height;

            // Grid and axis labels.
            using (Pen grid = new Pen(colors.Grid))
            {
                foreach (float x in Gridlines())
                {
                    g.DrawLine(grid, px(x), plot.Top, px(x), plot.Bottom);
                    // Date and week axes leave their last line unlabelled, since it closes the
                    // last day; the time axis labels 24 as well, with the time of
                    // DateTime.Today.AddHours(24), the next midnight.
                    if (x < xMax || axis == XAxis.Time)
                    {
                        // Weekday names sit in the middle of their day.
                        float at = axis == XAxis.Week ? x + 0.5f : x;
                        string label = XLabel(x);
                        g.DrawString(label, font, Brushes.Black, px(at) - g.MeasureString(label, font).Width / 2, plot.Bottom + 4);
                    }
                }
                // Six lines split the height into fifths, each labelled with its left-axis value
                // and, when there is a right axis, its right-axis value.
                for (int i = 0; i <= 5; i++)
                {
                    float y = plot.Bottom - plot.Height * i / 5;
                    g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    string left = (yMin + (yMax - yMin) * i / 5).ToString("0.#");
                    g.DrawString(left, font, Brushes.Black, plot.Left - g.MeasureString(left, font).Width - 3, y - 7);
                    if (hasRight) g.DrawString((y2Min + (y2Max - y2Min) * i / 5).ToString("0.#"), font, Brushes.Black, plot.Right + 3, y - 7);
                }
            }
            g.DrawRectangle(Pens.Black, plot.X, plot.Y, plot.Width, plot.Height);
            g.DrawString(xTitle, titleFont, Brushes.Black, plot.Left + plot.Width / 2 - g.MeasureString(xTitle, titleFont).Width / 2, plot.Bottom + 22);
            g.DrawString(yTitle, titleFont, Brushes.Black, 2, 2);
            if (hasRight) g.DrawString(y2Title, titleFont, Brushes.Black, Width - g.MeasureString(y2Title, titleFont).Width - 2, 2);
            titleFont.Dispose();

            // Target bands under the readings.
            foreach (var b in bands)
            {
                // A band is cut to the plot area and skipped when it lies wholly outside it.
                float top = Math.Max(plot.Top, py(b.Item2, b.Item4)), bottom = Math.Min(plot.Bottom, py(b.Item1, b.Item4));
                if (bottom <= top) continue;
                Color c = colors.Series[b.Item5 % colors.Series.Length];
                using (Brush band = new SolidBrush(Color.FromArgb(colors.Target.A, c)))
                using (Brush text = new SolidBrush(c))
                {
                    g.FillRectangle(band, plot.Left, top, plot.Width, bottom - top);
                    g.DrawString(b.Item3, font, text, plot.Left + 3, top + 1);
                }
            }

            // Readings, averages and the legend.
            float lx = legend.X, ly = legend.Y;
            for (int i = 0; i < series.Count; i++)
            {
                Series s = series[i];
                Color c = colors.Series[i % colors.Series.Length];
                // NaN values are dropped and the points sorted by x, so lines run left to right
                // whatever the order of the data.
                List<PointF> pts = s.Points.Where(p => !float.IsNaN(p.Y)).OrderBy(p => p.X).Select(p => new PointF(px(p.X), py(p.Y, s.Right))).ToList();
                using (Pen pen = new Pen(c, 2))
                using (Brush brush = new SolidBrush(c))
                {
                    if (s.Join && pts.Count > 1) g.DrawLines(pen, pts.ToArray());
                    foreach (PointF p in pts) g.FillEllipse(brush, p.X - 3, p.Y - 3, 6, 6);
                    // A series with no points gets no average; if every value is NaN,
                    // DefaultIfEmpty makes the mean 0.
                    if (average != null && s.Points.Count > 0)
                    {
                        float mean = s.Points.Where(p => !float.IsNaN(p.Y)).Select(p => p.Y).DefaultIfEmpty(0).Average();
                        float y = py(mean, s.Right);
                        // The pen is switched to dashed only after the series' lines and dots are
                        // drawn.
                        pen.DashStyle = DashStyle.Dash;
                        pen.Width = 1;
                        g.DrawLine(pen, plot.Left, y, plot.Right, y);
                        g.DrawString(average + " " + mean.ToString("0.#"), font, brush, plot.Right - 90, y - 14);
                    }
                    // Legend rows are 16 pixels apart in series order, and an empty series still
                    // gets a row.
                    g.FillRectangle(brush, lx, ly + i * 16 + 4, 10, 10);
                    g.DrawString(s.Name, font, Brushes.Black, lx + 14, ly + i * 16 + 2);
                }
            }
        }
    }

    /// <summary>Blood pressure charts: systolic and diastolic on the left axis, pulse on the right.</summary>
    public abstract class PressureChart : ChartBase
    {
        /// <summary>
        /// Build reads indexes 0 to 2, so setSlotName needs at least three names: systolic,
        /// diastolic and pulse, in that order.
        /// </summary>
        protected string[] names = { "SYS", "DIA", "PUL" };

        protected PressureChart(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors) { }

        public List<BPDataStruct> Para1DataList = new List<BPDataStruct>();

        public void setSlotName(params string[] slotNames)
        {
            names = slotNames;
        }

        /// <summary>
        /// Each takes the upper limit first; the colour index matches the series' index in Build,
        /// so a band shares its series' colour.
        /// </summary>
        public void setPara1TargetRange_Sys(float max, float min, string label) { AddBand(min, max, label, false, 0); }
        public void setPara1TargetRange_Dia(float max, float min, string label) { AddBand(min, max, label, false, 1); }
        public void setPara1TargetRange_HR(float max, float min, string label) { AddBand(min, max, label, true, 2); }

        protected void Build(bool showBP, bool joinBP, bool showHR, bool joinHR)
        {
            series.Clear();
            // All three series are made even when showBP or showHR is false, so the legend always
            // lists three names.
            Series sys = NewSeries(names[0], false, joinBP), dia = NewSeries(names[1], false, joinBP), hr = NewSeries(names[2], true, joinHR);
            foreach (BPDataStruct r in Para1DataList.Where(r => r.hasValue))
            {
                float x = Place(r.mDate, r.mTime);
                if (showBP)
                {
                    sys.Points.Add(new PointF(x, r.SysValue));
                    dia.Points.Add(new PointF(x, r.DiaValue));
                }
                // Pulse goes on the right axis, since its series was created with right set to
                // true.
                if (showHR) hr.Points.Add(new PointF(x, r.HRValue));
            }
        }

        public void ExeQuery(MPUnitEnum unit, string bpUnit, bool showBP, bool joinBP, string hrUnit, bool showHR, bool joinHR)
        {
            // Uses the from and to already set, as this ExeQuery does not set them.
            Build(showBP, joinBP, showHR, joinHR);
        }
    }

    /// <summary>Blood pressure by date.</summary>
    public class PressureLinearTrend : PressureChart
    {
        public PressureLinearTrend(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors) { }

        public List<BPDataStruct> BPDataList { set { Para1DataList = value; } }

        /// <summary>The most readings on one day.</summary>
        public int BPMaxRecordCountByDate;

        public void setLegends(string sys, string dia, string pulse)
        {
            setSlotName(sys, dia, pulse);
        }

        /// <summary>Bands for systolic, diastolic and pulse, lower limit first.</summary>
        public void setTargetRange(float sysMin, float sysMax, float diaMin, float diaMax, float hrMin, float hrMax, string sysLabel, string diaLabel, string hrLabel)
        {
            // Passes the upper limit first, as the setPara1TargetRange methods expect.
            setPara1TargetRange_Sys(sysMax, sysMin, sysLabel);
            setPara1TargetRange_Dia(diaMax, diaMin, diaLabel);
            setPara1TargetRange_HR(hrMax, hrMin, hrLabel);
        }

        public void ExeQuery(DateTime from, DateTime to, MPUnitEnum unit, string bpUnit, string hrUnit, bool join)
        {
            this.from = from;
            this.to = to;
            // One join flag serves pressure and pulse alike.
            Build(true, join, true, join);
        }
    }

    /// <summary>Blood pressure by time of day.</summary>
    public class PressureLinearTrendByTime : PressureChart
    {
        public PressureLinearTrendByTime(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors)
        {
            axis = XAxis.Time;
        }

        public MPTimeTrendEnum TimeStyle;
    }

    /// <summary>Blood pressure by weekday (setWeekList gives the day names, Monday first).</summary>
    public class PressureLinearTrendByWeek : PressureChart
    {
        public PressureLinearTrendByWeek(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors)
        {
            axis = XAxis.Week;
        }
    }

    /// <summary>Charts of one parameter: one series per meal slot (setSeries).</summary>
    public abstract class ParameterChart : ChartBase
    {
        /// <summary>
        /// Empty until setSeries is called, and until then Build makes no series at all.
        /// </summary>
        private List<Series_infomation> slots = new List<Series_infomation>();
        private string parameter = "";

        protected ParameterChart(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors) { }

        public List<MPDataStruct> Para1DataList = new List<MPDataStruct>();

        /// <summary>The parameter's name, put before each series name.</summary>
        public string setShowP1Para { set { parameter = value; } }

        /// <summary>
        /// Upper limit first; the band goes on the left axis in the first series' colour.
        /// </summary>
        public void setPara1TargetRange(float high, float low, string label)
        {
            AddBand(low, high, label, false, 0);
        }

        protected void SetSlots(IEnumerable<Series_infomation> list)
        {
            slots = list.ToList();
        }

        protected void Build(bool join)
        {
            series.Clear();
            foreach (Series_infomation slot in slots)
            {
                // With parameter Glucose and slot Pre, the name is Glucose Pre; Trim drops the
                // leading space when parameter is empty.
                Series s = NewSeries(slot.Name == parameter ? slot.Name : (parameter + " " + slot.Name).Trim(), false, join);
                // A reading also lands in any series whose Slot is 99, so it can show in two
                // series at once.
                foreach (MPDataStruct r in Para1DataList.Where(r => r.hasValue && (slot.Slot == 99 || r.PSlot == slot.Slot)))
                {
                    s.Points.Add(new PointF(Place(r.mDate, r.mTime), r.PValue));
                }
            }
        }

        public void ExeQuery(LTParaEnum para, MPUnitEnum unit, string unitText, bool show, bool join)
        {
            Build(join);
        }
    }

    /// <summary>One parameter by date.</summary>
    public class LinearTrend : ParameterChart
    {
        public LinearTrend(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors) { }

        public int Para1MaxRecordCountByDate;

        public void setSeries(List<Series_infomation_Linear> list) { SetSlots(list); }

        public void ExeQuery(LTParaEnum para, DateTime from, DateTime to, MPUnitEnum unit, string unitText, bool join)
        {
            // The date range must be set before Build, since Place counts days from it.
            this.from = from;
            this.to = to;
            Build(join);
        }
    }

    /// <summary>One parameter by time of day.</summary>
    public class LinearTrendByTime : ParameterChart
    {
        public LinearTrendByTime(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors)
        {
            axis = XAxis.Time;
        }

        public MPTimeTrendEnum TimeStyle;

        public void setSeries(List<Series_infomation_Time> list) { SetSlots(list); }
    }

    /// <summary>One parameter by weekday.</summary>
    public class LinearTrendByWeek : ParameterChart
    {
        public LinearTrendByWeek(string dateFormat, string timeFormat, ChartColors colors) : base(dateFormat, timeFormat, colors)
        {
            axis = XAxis.Week;
        }

        public void setSeries(List<Series_infomation_Week> list) { SetSlots(list); }
    }
}
