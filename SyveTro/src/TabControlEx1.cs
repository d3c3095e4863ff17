/*
 * Tab control that paints its own headers: with OwnerDrawFixed the base control calls OnDrawItem
 * for each header, which fills and outlines it in the selected or unselected colours and centres
 * its caption. Each colour property invalidates the control on set, so a change repaints the
 * headers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Tab control with owner-drawn headers: the selected header in its own back and border
    /// colours, the others in HeaderBackColor and BorderColor.
    /// </summary>
    public class TabControlEx1 : TabControl
    {
        private Color borderColor = Color.FromArgb(100, 100, 100);
        private Color headerBackColor = UserColor.BackDefault;
        private Color headSelectedBackColor = Color.Green;
        private Color headSelectedBorderColor = Color.DarkGray;

        public TabControlEx1()
        {
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            // Fixed gives every header the ItemSize, whatever its caption length.
            this.SizeMode = TabSizeMode.Fixed;
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        public Color HeaderBackColor
        {
            get { return headerBackColor; }
            set { headerBackColor = value; Invalidate(); }
        }

        public Color HeadSelectedBackColor
        {
            get { return headSelectedBackColor; }
            set { headSelectedBackColor = value; Invalidate(); }
        }

        public Color HeadSelectedBorderColor
        {
            get { return headSelectedBorderColor; }
            set { headSelectedBorderColor = value; Invalidate(); }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index outside the pages draws nothing.
            if (e.Index < 0 || e.Index >= TabPages.Count)
                return;
            Graphics g = e.Graphics;
            Rectangle r = GetTabRect(e.Index);
            bool selected = e.Index == SelectedIndex;
            SolidBrush back = new SolidBrush(selected ? headSelectedBackColor : headerBackColor);
            g.FillRectangle(back, r);
            back.Dispose();
            Pen pen = new Pen(selected ? headSelectedBorderColor : borderColor, 1f);
            // Width and height less one keep the right and bottom edges inside the header.
            g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            pen.Dispose();
            // Headers on the left or right are taller than wide; their text is turned a quarter,
            // as LabelAngle turns its text.
            string text = TabPages[e.Index].Text;
            SizeF sz = g.MeasureString(text, Font);
            SolidBrush fore = new SolidBrush(selected ? Color.White : Color.LightGray);
            // Origin at the header centre, so drawing at minus half the measured size centres the
            // text, turned or not.
            g.TranslateTransform(r.X + r.Width * 0.5f, r.Y + r.Height * 0.5f);
            if (r.Height > r.Width)
                g.RotateTransform(270);
            g.DrawString(text, Font, fore, sz.Width * -0.5f, sz.Height * -0.5f);
            // Undoes the move and turn so later drawing on this Graphics is not offset.
            g.ResetTransform();
            fore.Dispose();
            // The base call raises DrawItem for any attached handlers after this drawing.
            base.OnDrawItem(e);
        }
    }
}
