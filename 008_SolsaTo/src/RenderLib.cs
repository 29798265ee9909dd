using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


using Logger = log4net.ILog;

namespace SolsaTo
{
    public class RenderLib
    {
        public enum ViewType
        {
            Raycast = 0,
            Axial = 1,
            Sagittal = 2,
            Coronal = 3,
            Surface = 4
        };


        /// <summary>
        /// Order of assignment avoids the slider rejecting an interim range where Minimum exceeds
        /// Maximum: when the new minimum lies above the old maximum, Maximum is raised first.
        /// </summary>
        static public void InitializeRangeCtrl(double min, double max, double lowerVal, double upperVal, ref C1.Win.C1Input.C1RangeSlider rangeSlider)
        {
            if (min > rangeSlider.Maximum)
            {
                rangeSlider.Maximum = max;
                rangeSlider.Minimum = min;
            }

            else
            {
                rangeSlider.Minimum = min;
                rangeSlider.Maximum = max;
            }
            rangeSlider.LowerValue = lowerVal;
            rangeSlider.UpperValue = upperVal;
            rangeSlider.Update();
        }

        // Copy active window to clip board
        static public void CopyActiveForm2Clipboard()
        {
            // The sleep gives Windows time to place the screenshot on the clipboard before the
            // dialog opens and becomes the active window.
            SendKeys.SendWait("%({PRTSC})");        // alt-PrintScreen
            System.Threading.Thread.Sleep(200);

            AutoCloseMsgBox am = new AutoCloseMsgBox();
            am.ShowDialog();
            // A form shown modally is not disposed by closing it.
            am.Dispose();
        }

        static public void InitializeHScrollBar(ref HScrollBar myScrollBar, int min, int max, int val)
        {

            // A scrollbar's Value can reach only Maximum - LargeChange + 1, so this lets Value
            // reach max; e.g. max 100, LargeChange 10 gives Maximum 109.
            myScrollBar.Maximum = max + myScrollBar.LargeChange - 1;    // These two lines are added such that sliding HBar can go to the end of right side
            myScrollBar.Minimum = min;
            myScrollBar.Value = val;
        }

        static public System.Drawing.Color Rgb2Color(double[] rgbDblVals)
        {
            int[] rgbIntVals = new int[3];
            // Inputs are expected in 0..1; anything rounding outside 0..255 makes Color.FromArgb
            // throw.
            for (int i = 0; i < 3; i++)
                rgbIntVals[i] = (int)Math.Round(rgbDblVals[i] * 255);
            return Rgb2Color(rgbIntVals);
        }

        static public System.Drawing.Color Rgb2Color(int[] rgbIntVals)
        {
            return System.Drawing.Color.FromArgb(rgbIntVals[0], rgbIntVals[1], rgbIntVals[2]);
        }

        static public double[] RgbInt2Dbl(int[] rgbIntVals)
        {
            double[] rgbDblVals = new double[3];
            for (int i = 0; i < 3; i++)
                rgbDblVals[i] = rgbIntVals[i] / 255d;
            return rgbDblVals;
        }

        // The array of colors used to mark the 2-d contours
        // These come from tableau10 colors
        // 255, 0, 0 being the most visible
        public static int[,] _qualRgb = {  { 255, 0, 0 }, { 0, 255, 0 }, { 0, 0,  255 }, { 3, 252, 252 }, { 248, 252, 3  }, { 248, 3, 252 }, { 252, 202, 3 }, { 3, 252, 211 }, // marine green
                                    { 31, 119, 180 }, { 255, 127, 14 }, {  44,  160, 44 }, { 214,  39,  40 }, { 148, 103, 189 }, { 140,  86, 75 }, { 227, 119, 194 }, { 127, 127, 127 },
                                    {188,189,34}, {23,190,207}, {174,199,232}, {255,187,120}, {152,223,138}, {255,152,150}, {197,176,213}, {196,156,148}, {247,182,210}, {199,199,199},
                                    {219,219,141}, {158,218,229}};

        /// <summary>DPI-aware icon scaling for buttons</summary>
        public static void ScaleButtonImageForDpi(Button button, float currentDpi)
        {
            if (button == null)
                throw new ArgumentNullException(nameof(button));

            if (currentDpi <= 0)
                throw new ArgumentException("DPI must be greater than 0", nameof(currentDpi));

            // 96 DPI is the Windows 100% scale, so 144 DPI gives factor 1.5 and a 16×16 icon
            // becomes 24×24.
            const float REFERENCE_DPI = 96.0f; // Standard DPI
            float scaleFactor = currentDpi / REFERENCE_DPI;

            // Only resize if scale factor is significantly different from 1.0
            if (Math.Abs(scaleFactor - 1.0f) < 0.001f)
                return;

            // Get original image
            Image originalImage = button.Image;
            // Buttons without an image are left unchanged.
            if (originalImage == null)
                return;

            // Calculate new size based on DPI
            int newWidth = (int)Math.Round(originalImage.Width * scaleFactor);
            // Each call scales the current image, so calling it twice compounds the factor.
            int newHeight = (int)Math.Round(originalImage.Height * scaleFactor);

            // Create scaled image with high-quality interpolation
            Bitmap scaledImage = new Bitmap(newWidth, newHeight);
            using (Graphics graphics = Graphics.FromImage(scaledImage))
            {
                // High-quality settings for smooth scaling
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                // Draw the scaled image
                graphics.DrawImage(originalImage, 0, 0, newWidth, newHeight);
            }

            // Update button's Image property
            button.Image = scaledImage;
        }
    }
}
