/*
 * Tracks the mouse in MouseState through the Control mouse overrides, repainting on each change.
 * OnPaint then picks a colour pair by priority: drag colour, checked, hover, pressed, plain.
 * OnClick flips the check before raising Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Painted button with a gradient for each mouse state from its ColorGroup. With CheckedEnable
    /// a click toggles Checked; while dragged with the left button it shows DragColor if set.
    /// </summary>
    public class PanelBtn : Control
    {
        /// <summary>
        /// Read on every paint: None_, Enter and Down_ each give a top and a middle colour, Check a
        /// single one.
        /// </summary>
        public ColorGroup Colors = UserColor.DspxPreset;
        public bool CheckedEnable = true;
        public int Chan;
        /// <summary>
        /// Color.Empty turns the drag colour off; OnPaint tests IsEmpty.
        /// </summary>
        public Color DragColor = Color.Empty;
        private bool check;
        /// <summary>
        /// Set only by the mouse overrides below and read by OnPaint.
        /// </summary>
        protected MouseState MouseState;

        public PanelBtn()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.Font = new Font("Courier New", 10F);
            this.ForeColor = UserColor.DspxPanlFore;
            this.Margin = new Padding(0);
        }

        /// <summary>
        /// A w by h button in the given colours; handler, when not null, is raised by a click.
        /// </summary>
        public static PanelBtn RectangleB(int w, int h, ColorGroup colors, EventHandler handler)
        {
            PanelBtn bt = new PanelBtn();
            bt.Size = new Size(w, h);
            bt.Colors = colors;
            if (handler != null)
                bt.Click += handler;
            return bt;
        }

        public bool Checked
        {
            get { return check; }
            set { check = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rect = this.ClientRectangle;
            // A zero-sized control would hand the gradient brush an empty rectangle, which its
            // constructor rejects, so painting stops here.
            if (rect.Width <= 0 || rect.Height <= 0) return;
            Color[] c;
            // Order matters: a drag with DragColor set shows even on a checked button, checked
            // beats hover and press, and Move without DragColor falls through to the pressed
            // colours.
            if (MouseState == MouseState.Move && !DragColor.IsEmpty)
                c = new Color[] { DragColor, DragColor };
            else if (check)
                c = new Color[] { Colors.Check, Colors.Check };
            else if (MouseState == MouseState.Enter)
                c = Colors.Enter;
            else if (MouseState == MouseState.Down || MouseState == MouseState.Move)
                c = Colors.Down_;
            else
                c = Colors.None_;
            // As ButtonRect: the blend runs over the top half, the bottom half is flat.
            System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
            // c[0] at the top blends into c[1] at the middle, then stays c[1] to the bottom; for
            // the drag and checked pairs both stops are equal, so the fill is flat.
            blend.Colors = new Color[] { c[0], c[1], c[1] };
            blend.Positions = new float[] { 0, 0.5f, 1 };
            var brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, Color.Transparent, Color.Transparent, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            brush.InterpolationColors = blend;
            g.FillRectangle(brush, rect);
            brush.Dispose();
            Pen pen = new Pen(UserColor.DspxLpstLine, 1);
            // Width - 1 and Height - 1 keep the outline inside the client area.
            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            pen.Dispose();
            if (!string.IsNullOrEmpty(Text))
            {
                SizeF sz = g.MeasureString(Text, Font);
                SolidBrush fore = new SolidBrush(ForeColor);
                g.DrawString(Text, Font, fore, (Width - sz.Width) * 0.5f, (Height - sz.Height) * 0.5f);
                fore.Dispose();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            MouseState = MouseState.Enter;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving clears the state even during a drag.
            MouseState = MouseState.None;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            MouseState = MouseState.Down;
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only the first move with the left button held changes the state, so a drag repaints
            // once rather than on every move.
            if (e.Button == MouseButtons.Left && MouseState != MouseState.Move)
            {
                MouseState = MouseState.Move;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Released over the button it returns to hover, released outside it goes plain, so the
            // drag colour never stays after the button is let go.
            MouseState = ClientRectangle.Contains(e.Location) ? MouseState.Enter : MouseState.None;
            base.OnMouseUp(e);
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            // The field flips before base.OnClick so Click handlers read the new Checked; it
            // bypasses the setter, and the Invalidate below repaints.
            if (CheckedEnable)
                check = !check;
            base.OnClick(e);
            Invalidate();
        }
    }
}
