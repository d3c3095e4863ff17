/*
 * Supplies hand-styled WinForms controls and a path helper: a flat recolored filter button, a
 * rounded-rectangle path builder, a small gradient-painted button that toggles itself on each
 * click, and a panel that draws a stepped slider over a row of labels. ButtonRect records the
 * mouse in MouseState and repaints on enter, leave, press and click, so OnPaint can pick the
 * matching gradient row. PanelBottom stores its track and slider shapes during OnPaint, and its
 * mouse handlers hit-test those stored shapes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


namespace SyveTro
{
    /// <summary>
    /// 仿ZBrush的按钮集样式
    /// </summary>
    public class ButtonFilter: Button
    {
        #region 定义字段
        protected bool focus;
        #endregion

        #region 定义属性
        /// <summary>
        /// Shadows the inherited Control.Focused, so it reflects only this flag, and code holding
        /// the control as a Control reads keyboard focus instead. Setting it recolors background,
        /// border, hover and pressed states together.
        /// </summary>
        public bool Focused
        {
            get
            {
                return focus;
            }
            set
            {
                focus = value;
                Color color = value ? UserColor.BtnFilter : UserColor.BtnDefault;
                this.BackColor = color;
                this.FlatAppearance.BorderColor = color;
                this.FlatAppearance.MouseDownBackColor = color;
                this.FlatAppearance.MouseOverBackColor = color;
            }
        }
        #endregion

        #region 定义构造函数
        /// <summary>
        /// Starts flat and borderless in the unfocused color, which matches focus being false.
        /// </summary>
        public ButtonFilter()
        {
            this.BackColor = UserColor.BtnDefault;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.BorderColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseDownBackColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseOverBackColor = UserColor.BtnDefault;
            this.FlatStyle = FlatStyle.Flat;
            this.ForeColor = Color.LightGray;
            this.Font = new Font("Aria", 6.25f);
            this.Size = new Size(45, 58);
            this.TabIndex = 0;
            this.UseVisualStyleBackColor = false;
        }
        #endregion
    }

    public class UserDrawing
    {
        /// <summary>
        /// 画圆角矩形
        /// </summary>
        /// <param name="rect">矩形的X、Y、W和H</param>
        /// <param name="dec">圆角矩形的偏移</param>
        /// <param name="radius">圆角矩形的圆角半径</param>
        /// <returns></returns>
        public static System.Drawing.Drawing2D.GraphicsPath DrawRoundRect(Rectangle rect, int dec, int radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // The radius argument is used as the width and height of each corner arc's box, so the
            // corners curve with half that radius. For rect (0,0,100,50), dec 1 and radius 10, the
            // shape spans x 1..98 and y 1..48, inset 1 on the top and left and 2 on the right and
            // bottom.
            int left = rect.Left + dec;
            int right = rect.Right - radius - 2 * dec;
            int top = rect.Top + dec;
            int bottom = rect.Bottom - radius - 2 * dec;
            // Arcs run clockwise from the top-left corner; the path joins each arc to the next
            // with a straight edge, and CloseAllFigures adds the left edge back to the start.
            path.AddArc(left, top, radius, radius, 180, 90);
            path.AddArc(right, top, radius, radius, 270, 90);
            path.AddArc(right, bottom, radius, radius, 0, 90);
            path.AddArc(left, bottom, radius, radius, 90, 90);
            path.CloseAllFigures();
            return path;
        }
    }


    /// <summary>
    /// 仿ZBrush的按钮集样式
    /// </summary>
    public class ButtonRect : Button
    {
        /// <summary>
        /// Gradient table indexed [ColorIndex, mouse state, stop]: ColorIndex must be 0 or 1, the
        /// cast mouse state must land in 0..2, and the last index picks the top (0) or lower (1)
        /// gradient color.
        /// </summary>
        public static readonly Color[,,] Colors = new Color[,,]{
            { /*后背*/
                {Color.FromArgb(171, 171, 171), Color.FromArgb(102, 102, 102) },
                {Color.FromArgb(152, 152, 152), Color.FromArgb( 68, 68, 68)},
                {Color.FromArgb(144, 144, 144), Color.FromArgb( 51, 51, 51)},
            },
            { /*前背*/
                {Color.FromArgb(206, 206, 206), Color.FromArgb(172, 172, 172) },
                {Color.FromArgb(172, 172, 172), Color.FromArgb(114, 114, 114)},
                {Color.FromArgb(155, 155, 155), Color.FromArgb( 86,  86,  86)},
            }
        };

        /// <summary>
        /// Set by the mouse overrides before each Refresh and read by OnPaint to choose the
        /// gradient row.
        /// </summary>
        protected MouseState MouseState;

        #region 定义属性
        private Color _CheckedColor;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Checked颜色")]
        [System.ComponentModel.Category("自定义分组")]
        public Color CheckedColor
        {
            get
            {
                return _CheckedColor;
            }
            set
            {
                _CheckedColor = value;
                Refresh();
            }
        }

        public Color CheckedForeColor;

        private bool _Checked;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Checked状态")]
        [System.ComponentModel.Category("自定义分组")]
        public bool Checked
        {
            get
            {
                return _Checked;
            }
            set
            {
                _Checked = value;
                Refresh();
            }
        }

        public int ColorIndex;
        /// <summary>
        /// Captions by state, entry 0 unchecked and entry 1 checked; OnClick applies them, but the
        /// Checked setter does not.
        /// </summary>
        public string[] TextCheck;
        #endregion

        #region 定义构造函数
        public ButtonRect()
        {
            this.Font = new Font("Aria", 6.25f);
            this.Size = new Size(23, 23);
        }
        #endregion

        #region 定义方法
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rect = this.ClientRectangle;
            if (!_Checked)
            {
                // Stops at 0, 0.5 and 1 with the colors top, lower, lower: the upper half blends
                // from the top color to the lower one, and the lower half stays flat.
                float[] positions = { 0, 0.5f, 1 };
                Color[] colors =
                {
                    Colors[ColorIndex, (int)MouseState, 0],
                    Colors[ColorIndex, (int)MouseState, 1],
                    Colors[ColorIndex, (int)MouseState, 1],
                };
                System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
                blend.Colors = colors;
                blend.Positions = positions;
                var brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, Color.Transparent, Color.Transparent, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                brush.InterpolationColors = blend;
                g.FillRectangle(brush, rect);
                brush.Dispose();
            }
            else
            {
                g.FillRectangle(new SolidBrush(CheckedColor), rect);
            }
            // Width and height are reduced by 1 so the right and bottom border lines fall inside
            // the client area.
            g.DrawRectangle(new Pen(Color.FromArgb(105, 105, 105), 1), rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            SizeF sizeText = g.MeasureString(this.Text, this.Font);
            Color color = _Checked ? CheckedForeColor : this.ForeColor;

            // Centers the text: for a 23 px wide button and an 11 px wide string, x is (23 - 11) *
            // 0.5 = 6.
            g.DrawString(this.Text, this.Font, new SolidBrush(color),
                (this.Width - sizeText.Width) * 0.5f, (this.Height - sizeText.Height) * 0.5f);
        }

        /// <summary>当鼠标光标进入控件时激发。</summary>
        /// <param name="e">一个 System.EventArgs，该事件数据。</param>  
        protected override void OnMouseEnter(EventArgs e)
        {
            MouseState = MouseState.Enter;
            base.OnMouseEnter(e);
            Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            MouseState = MouseState.None;
            base.OnMouseLeave(e);
            Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The pressed row stays until OnClick or OnMouseLeave resets the state.
            MouseState = MouseState.Down;
            base.OnMouseDown(e);
            Refresh();
        }

        protected override void OnClick(EventArgs e)
        {
            System.Console.WriteLine(string.Format("ButtonRect.OnClick(){0}", this.Font));
            // Resetting to None shows the normal row after a click, even while the cursor stays
            // over the button, until it leaves and enters again.
            MouseState = MouseState.None;
            // Toggled on the field rather than through Checked, so only the one Refresh below
            // repaints; base.OnClick then raises Click, whose handlers already see the new state
            // and caption.
            _Checked = !_Checked;
            if (TextCheck != null && TextCheck.Length >= 2)
            {
                Text = TextCheck[_Checked ? 1 : 0];
            }
            base.OnClick(e);
            Refresh();
        }
        #endregion
    }


    public class PanelBottom : Panel
    {
        #region 定义字段
        /// <summary>
        /// One label per slider stop; as a field named Text, it hides the inherited string Text
        /// property inside this class.
        /// </summary>
        public string[] Text;
        #endregion

        #region 定义属性
        /// <summary>
        /// Index of the selected stop; the mouse handlers clamp it to 0..Text.Length - 1, and
        /// OnPaint places the slider at that stop.
        /// </summary>
        public int Value;
        #endregion
        #region 定义构造函数
        public PanelBottom()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }
        #endregion
        #region 定义方法
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.SolidBrush brush;
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(this.BackColor);
            // The track starts 240 px from the left and stops 50 px before the right edge; a
            // narrower client area keeps the track at least 1 px wide.
            Rectangle track = new Rectangle(240, 45, Math.Max(1, this.ClientRectangle.Width - 240 - 50), 10);
            TrackRectangle = track;

            int x;
            int len = 5;
            int diameter = 10;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // Track outline: a top line, a right semicircle of diameter 10 sweeping 180 degrees
            // from 270, the bottom line back, and a left semicircle sweeping from 90.
            path.AddLine(track.Left + len, track.Y, track.Right - diameter, track.Y);
            path.AddArc(track.Right - diameter, track.Y, diameter, diameter, 270, 180);
            path.AddLine(track.Right - diameter, track.Bottom, track.Left + len, track.Bottom);
            path.AddArc(track.Left, track.Y, diameter, diameter, 90, 180);

            byte c1 = 0xB5;
            byte c2 = 0xD3;
            Color[] colors =
                {
                    Color.FromArgb(c1, c1, c1),
                    Color.FromArgb(c2, c2, c2),
                };
            float[] positions = { 0, 1 };
            System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
            blend.Colors = colors;
            blend.Positions = positions;
            var background = new System.Drawing.Drawing2D.LinearGradientBrush(track, colors[0], colors[1], System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            background.InterpolationColors = blend;
            g.FillPath(background, path);
            g.DrawPath(new Pen(Color.FromArgb(200, 200, 200), 1), path);

            // count is the number of gaps between labels, as the mouse handlers count them. With
            // no label or one, the track still gets two gaps; two or fewer labels give no inner
            // ticks.
            int count = Text == null || Text.Length < 2 ? 2 : Text.Length - 1;
            if (Text != null && Text.Length > 2)
            {
                brush = new SolidBrush(Color.FromArgb(170, 170, 170));
                for (int i = 1; i < count; i++)
                {
                    // Each inner stop gets a 3 px tick starting 1 px left of it, so the tick is
                    // centered on the stop; multiplying before dividing keeps integer precision.
                    // For a 300 px track and four labels (count 3), the ticks start at X + 99 and
                    // X + 199.
                    x = track.X + track.Width * i / count - 1;
                    g.FillRectangle(brush, x, track.Y, 3, 10);
                }
            }
            brush = new SolidBrush(Color.FromArgb(107, 107, 107));
            // Slider tip for stop Value: with X 240, width 300, count 3 and Value 2, x is 240 +
            // 600 / 3 = 440.
            x = track.X + track.Width * Value / count;
            path.Reset();
            path.AddLine(x - 7, track.Y - 5, x + 7, track.Y - 5);
            path.AddLine(x + 7, track.Y - 5, x + 7, track.Bottom);
            path.AddLine(x + 7, track.Bottom, x, track.Bottom + 7);
            path.AddLine(x, track.Bottom + 7, x - 7, track.Bottom);
            path.AddLine(x - 7, track.Bottom, x - 7, track.Y - 5);
            g.FillPath(brush, path);
            g.DrawPath(new Pen(Color.FromArgb(22, 22, 22), 1), path);
            // Kept for hit-testing in OnMouseDown; the path object was reset and reused above, so
            // it holds only the slider shape.
            SliderPath = path;

            if (Text != null && Text.Length > 0)
            {
                for (int i = 0; i < Text.Length; i++)
                {
                    if (!string.IsNullOrEmpty(Text[i]))
                    {
                        System.Drawing.SolidBrush fore = new SolidBrush(this.ForeColor);
                        System.Drawing.SizeF sizeText = g.MeasureString(Text[i], this.Font);
                        // Each non-empty label is centered under its stop, with its text resting
                        // on the panel's bottom edge.
                        x = track.X + track.Width * i / count;
                        System.Drawing.PointF ptText = new PointF(x - sizeText.Width * 0.5f, this.Height - sizeText.Height);
                        g.DrawString(Text[i], this.Font, fore, ptText);
                    }
                }
            }
        }

        /// <summary>
        /// Inclusive on all four edges, unlike Rectangle.Contains, which excludes the right and
        /// bottom.
        /// </summary>
        private bool IsPointInRect(Point p, Rectangle r)
        {
            if (p.X < r.Left) return false;
            if (p.X > r.Right) return false;
            if (p.Y < r.Top) return false;
            if (p.Y > r.Bottom) return false;
            return true;
        }
        private bool IsPointInPath(Point p, System.Drawing.Drawing2D.GraphicsPath path)
        {
            Region region = new Region();
            region.MakeEmpty();
            region.Union(path);
            if (region.IsVisible(p))
            {
                return true;
            }
            return false;
        }

        private System.Drawing.Drawing2D.GraphicsPath SliderPath;
        private Rectangle TrackRectangle;
        protected bool SliderMoved;


        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (SliderMoved && Text != null && Text.Length > 1)
            {
                Rectangle rect = TrackRectangle;
                int count = Text.Length - 1;
                // Snaps to the nearest stop by adding half a step before the integer division.
                // With X 240, width 300 and four labels, the step is 100; e.X 395 gives (155 + 50)
                // / 100 = 2, and e.X 150 gives -40 / 100, which truncates to 0.
                int value = (e.X - rect.X + rect.Width / count / 2) / (rect.Width / count);
                if (value < 0) value = 0;
                if (value > count) value = count;
                if (value != Value)
                {
                    System.Console.WriteLine(string.Format("PanelBottom.Value={0}", value));
                    Value = value;
                    this.Refresh();
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Rectangle rect = TrackRectangle;
            // Hit area around the track: 7 px to the left and above, 8 px past the right end, and
            // 25 px below the bottom, so clicks on the labels count.
            Rectangle ok = new Rectangle(rect.X - 7, rect.Y - 7, rect.Width + 15, rect.Height + 7 + 25);
            // A press on the slider starts a drag; a press elsewhere in the hit area jumps to the
            // nearest stop, using the same rounding as OnMouseMove.
            if (IsPointInPath(e.Location, SliderPath))
            {
                SliderMoved = true;
            }
            else if (Text != null && Text.Length > 1 && IsPointInRect(e.Location, ok))
            {
                int count = Text.Length - 1;
                int value = (e.X - rect.X + rect.Width / count / 2) / (rect.Width / count);
                if (value < 0) value = 0;
                if (value > count) value = count;
                if (value != Value)
                {
                    System.Console.WriteLine(string.Format("PanelBottom.Value={0}", value));
                    Value = value;
                    this.Refresh();
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends any drag; base.OnMouseUp isn't called, so MouseUp handlers attached to this
            // panel don't run.
            SliderMoved = false;
        }

        /// <summary>
        /// Because the body is empty, the MouseClick event is not raised for this panel.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
        }
        #endregion
    }
}
