using System.Drawing;
using System.Drawing.Drawing2D;

namespace SyveTro
{
    /// <summary>
    /// Knob of PictureBoxFaderX. Its height is the track margin twice (20 px each side), so the
    /// knob's centre line runs exactly along the drawn track.
    /// </summary>
    public class FaderX
    {
        public int X;
        public int Y;
        public int Width = 32;
        public int Height = 40;
        public MouseState FaderState1 = MouseState.None;

        public Rectangle Rectangle
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// Light knob in ButtonRect's front colours for the mouse state (Move draws as Down), with a
        /// dark centre line.
        /// </summary>
        public void Draw(Graphics g)
        {
            int state = FaderState1 == MouseState.Move ? (int)MouseState.Down : (int)FaderState1;
            Rectangle r = Rectangle;
            GraphicsPath path = UserDrawing.DrawRoundRect(r, 1, 6);
            LinearGradientBrush brush = new LinearGradientBrush(r,
                ButtonRect.Colors[1, state, 0], ButtonRect.Colors[1, state, 1], LinearGradientMode.Vertical);
            g.FillPath(brush, path);
            brush.Dispose();
            Pen pen = new Pen(Color.FromArgb(105, 105, 105), 1f);
            g.DrawPath(pen, path);
            pen.Dispose();
            path.Dispose();
            int y = Y + Height / 2;
            Pen line = new Pen(Color.FromArgb(40, 40, 40), 2f);
            g.DrawLine(line, X + 3, y, X + Width - 4, y);
            line.Dispose();
        }
    }
}
