/*
 * Paints the frames into the control with one scale shared by all, so their relative sizes and
 * places are kept, and fills highlighted frames in a stronger orange-red. Setting Frames or
 * HighlightedIndices replaces the list, turns null into an empty one and invalidates the control.
 * Highlighted indices are positions in Frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TeldaNo
{
    /// <summary>Draws the frames in plot order, scaled alike to fit, Y upwards, each with its order number.</summary>
    internal sealed class PreviewCanvas : Control
    {
        private const int CanvasMargin = 16;
        private IReadOnlyList<FrameInfo> _frames = Array.Empty<FrameInfo>();
        private IReadOnlyCollection<int> _highlightedIndices = Array.Empty<int>();

        public PreviewCanvas()
        {
            // Double buffering avoids flicker, and ResizeRedraw repaints the whole control on
            // resize so the fit is recomputed.
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
        }

        public IReadOnlyList<FrameInfo> Frames
        {
            get => _frames;
            set
            {
                _frames = value ?? Array.Empty<FrameInfo>();
                Invalidate();
            }
        }

        public IReadOnlyCollection<int> HighlightedIndices
        {
            get => _highlightedIndices;
            set
            {
                _highlightedIndices = value ?? Array.Empty<int>();
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_frames.Count == 0)
            {
                return;
            }

            double minX = _frames.Min(x => x.MinX);
            double minY = _frames.Min(x => x.MinY);
            // Floored at 1e-6 so that zero-width or zero-height extents don't divide by zero in
            // the scale below.
            double width = Math.Max(_frames.Max(x => x.MaxX) - minX, 1e-6);
            double height = Math.Max(_frames.Max(x => x.MaxY) - minY, 1e-6);
            // Example: a 400 x 300 client and frames spanning 800 x 400 give min(368/800, 268/400)
            // = min(0.46, 0.67) = 0.46, so the width limits the fit.
            double scale = Math.Min((ClientSize.Width - (2 * CanvasMargin)) / width, (ClientSize.Height - (2 * CanvasMargin)) / height);
            // A control no bigger than its margins draws nothing.
            if (scale <= 0)
            {
                return;
            }

            double left = (ClientSize.Width - (width * scale)) / 2;
            // This is the pixel row of minY, since screen Y runs downward. Continuing the example:
            // (300 + 400 * 0.46) / 2 = 242.
            double bottom = (ClientSize.Height + (height * scale)) / 2;
            using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            for (int i = 0; i < _frames.Count; i++)
            {
                FrameInfo frame = _frames[i];
                // The top edge comes from MaxY measured up from bottom, which flips the drawing's
                // Y axis onto the screen.
                var rectangle = new RectangleF(
                    (float)(left + ((frame.MinX - minX) * scale)),
                    (float)(bottom - ((frame.MaxY - minY) * scale)),
                    (float)(frame.Width * scale),
                    (float)(frame.Height * scale));
                bool highlighted = _highlightedIndices.Contains(i);
                Color color = highlighted ? Color.OrangeRed : Color.SteelBlue;
                using (var brush = new SolidBrush(Color.FromArgb(highlighted ? 90 : 30, color)))
                using (var pen = new Pen(color, highlighted ? 2f : 1f))
                using (var textBrush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, rectangle);
                    e.Graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                    // The label is the 1-based position in Frames, so it matches the plot order.
                    e.Graphics.DrawString((i + 1).ToString(), Font, textBrush, rectangle, format);
                }
            }
        }
    }
}
