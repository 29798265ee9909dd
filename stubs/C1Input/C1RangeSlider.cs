// Stand-in for ComponentOne's C1.Win.C1Input.C1RangeSlider (commercial, not served): a slider showing the
// range LowerValue..UpperValue inside Minimum..Maximum, with the members 008's RenderLib sets.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public class C1RangeSlider : Control
    {
        double minimum, maximum = 100, lowerValue, upperValue = 100;

        public double Minimum { get { return minimum; } set { minimum = value; Invalidate(); } }
        public double Maximum { get { return maximum; } set { maximum = value; Invalidate(); } }
        public double LowerValue { get { return lowerValue; } set { lowerValue = value; Invalidate(); } }
        public double UpperValue { get { return upperValue; } set { upperValue = value; Invalidate(); } }

        /// <summary>
        /// The track across the control, the selected range filled between its two thumbs.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int mid = Height / 2;
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, 0, mid - 2, Width, 4);
            int x0 = X(lowerValue), x1 = X(upperValue);
            e.Graphics.FillRectangle(SystemBrushes.Highlight, x0, mid - 2, x1 - x0, 4);
            e.Graphics.FillRectangle(SystemBrushes.ControlText, x0 - 3, 0, 6, Height);
            e.Graphics.FillRectangle(SystemBrushes.ControlText, x1 - 3, 0, 6, Height);
        }

        int X(double value)
        {
            double span = maximum - minimum;
            return span <= 0 ? 0 : (int)Math.Round((Math.Min(Math.Max(value, minimum), maximum) - minimum) / span * (Width - 1));
        }
    }
}
