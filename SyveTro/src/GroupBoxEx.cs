/*
 * Paints the whole group box itself. The style flags route all drawing through OnPaint,
 * double-buffered and repeated on resize, and the BorderColor setter invalidates so a new colour
 * shows at once. The caption is measured, drawn at x 8, and the top line is split around it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Group box whose frame is drawn in BorderColor, with the caption set into the top line.
    /// </summary>
    public class GroupBoxEx : GroupBox
    {
        private Color borderColor = Color.Gray;

        public GroupBoxEx()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public GroupBoxEx(IContainer container) : this()
        {
            container.Add(this);
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            // Empty text gives a zero size, so y is 0 and the else branch draws one unbroken top
            // line.
            SizeF sz = string.IsNullOrEmpty(Text) ? SizeF.Empty : g.MeasureString(Text, Font);
            // The top line runs at half the caption height and leaves a gap for the caption.
            int y = (int)(sz.Height * 0.5f);
            // Width - 1 and Height - 1 keep the right and bottom lines inside the client area.
            int right = Width - 1, bottom = Height - 1;
            Pen pen = new Pen(borderColor, 1f);
            if (sz.Width > 0)
            {
                g.DrawLine(pen, 0, y, 6, y);
                // The gap runs from x 6 to 10 plus the caption width, e.g. a 40 px caption drawn
                // from 8 to 48 leaves 6..50 open, about 2 px clear on each side.
                g.DrawLine(pen, 10 + (int)sz.Width, y, right, y);
                SolidBrush brush = new SolidBrush(ForeColor);
                g.DrawString(Text, Font, brush, 8, 0);
                brush.Dispose();
            }
            else
            {
                g.DrawLine(pen, 0, y, right, y);
            }
            // The side lines start at y, so nothing is drawn above the top line.
            g.DrawLine(pen, 0, y, 0, bottom);
            g.DrawLine(pen, right, y, right, bottom);
            g.DrawLine(pen, 0, bottom, right, bottom);
            pen.Dispose();
        }
    }
}
