/*
 * Two flat button types. ButtonOut is a bold output button whose tab order follows an index.
 * ButtonSpeaker replaces the standard button drawing with a hand-drawn speaker outline: a triangle
 * filled with the color of channel Chan, a small rectangle, lines to the right edge and the Text
 * beside the triangle, all scaled from the current size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using SyveTro;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 功率输出旁按钮，用来切换 a/b
    /// </summary>
    public class ButtonOut : Button
    {
        public static readonly int TabIndexStart = 10;
        public ButtonOut()
            : base()
        {
            this.BackColor = UserColor.BtnDefault;
            this.FlatAppearance.BorderColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseDownBackColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseOverBackColor = UserColor.BtnDefault;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = FlatStyle.Flat;
            this.ForeColor = Color.LightGray;
            this.Font = new System.Drawing.Font("宋体", 16f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.Location = new Point(0, 0);
            this.Size = new Size(126, 60);
            this.TabIndex = TabIndexStart;
            this.Text = "";
            this.UseVisualStyleBackColor = false;
        }

        public ButtonOut(string str,int index)
            : this()
        {
            // Tab indexes start at TabIndexStart, so index 2 gives tab position 12.
            this.TabIndex = TabIndexStart + index;
            this.Text = str;
        }
    }

    /// <summary>
    /// 四声道按钮，为了解决不能改变背景色
    /// </summary>
    public class ButtonSpeaker : ButtonMode
    {
        /// <summary>
        /// 对象的初始化
        /// </summary>
        [Bindable(true)]
        [Category("Custom")]
        [DefaultValue(1)]
        [Description("指定通道序号(颜色)")]
        public ButtonSpeaker()
            : base()
        {
            this.BackColor = UserColor.BackDefault;	// 默认底色
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.FlatAppearance.BorderSize = 2;
            this.FlatAppearance.MouseDownBackColor = UserColor.BackDefault;
            this.FlatAppearance.MouseOverBackColor = UserColor.BackDefault;
            this.Font = new System.Drawing.Font("微软雅黑", 10.0F);
            this.ForeColor = System.Drawing.SystemColors.Control;
            this.Margin = new System.Windows.Forms.Padding(20);
            this.Size = new System.Drawing.Size(150, 60);
            this.UseVisualStyleBackColor = false;
            
            // 自身属性
            this.Chan = 1;	    // 通道8:对所有通道均有效，1-4：针对某一通道
        }

        /// <summary>
        /// base.OnPaint is not called, so only the shapes drawn by PaintOutside appear, on a
        /// surface first cleared to BackColor.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // 加 ‘手绘文本’
            Graphics g = e.Graphics;
            this.PaintOutside(g);
        }

        // 确实 是不规则产生的效果
        private void PaintOutside(Graphics grap)
        {
            grap.Clear(this.BackColor);

            grap.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            grap.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grap.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            const int diffw = 3;
            int left = 0 + diffw - 2;			// 左侧小边距
            int top = 0 + diffw - 2;			// 顶部小边距
            int right = this.Size.Width - 2;// 右侧小边距2
            int bottom = this.Size.Height - 2;// 底部小边距2
            int x1 = left; int x2 = left;
            int y1 = top; int y2 = bottom;
            Pen p = new Pen(this.FlatAppearance.BorderColor, this.FlatAppearance.BorderSize);
            // Chan 1 to 4 picks UserColor.Chan entries 0 to 3; any other value, 8 included, uses
            // entry 0.
            SolidBrush b = new SolidBrush(UserColor.Chan[(Chan <= 0 || Chan > 4) ? 0 : Chan - 1]);
            int r = this.Size.Height / 2;
            // x is r times the square root of 3 and marks the triangle's tip at mid-height; at the
            // default 150 by 60 size r is 30, x is 51 and y is 29, and the left side runs from
            // (1,1) to (1,58).
            int x = (int)Math.Sqrt(3 * r * r);       // 正三角形的底高正比=>(a^2+h^2=(3a)^2)
            int y = this.Size.Height / 2 - 1;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddLine(x1, y1, x, y);
            path.AddLine(x, y, x2, y2);
            path.AddLine(x2, y2, x1, y1);
            path.CloseFigure();
            grap.FillPath(b, path);
            grap.DrawLine(p, x1, y1, x2, y2);
            grap.DrawLine(p, x1, y1, x, y);
            grap.DrawLine(p, x2, y2, x, y);

            int third = this.Size.Height / 3;
            // The rectangle is a third of the height tall and three fifths of that wide, a third
            // of the height in from the right; at 150 by 60 it spans x 117 to 129 and y 20 to 39,
            // and its right corners join the right edge at x 148.
            int x7 = this.Size.Width - 1 - third - third * 3 / 5;
            int x8 = this.Size.Width - 1 - third;
            int y5 = this.Size.Height / 3;
            int y6 = this.Size.Height * 2 / 3 - 1;
            grap.DrawLine(p, x7, y5, x8, y5);
            grap.DrawLine(p, x7, y5, x7, y6);
            grap.DrawLine(p, x8, y6, x8, y5);
            grap.DrawLine(p, x8, y6, x7, y6);


            grap.DrawLine(p, x8, y5, right, top);
            grap.DrawLine(p, x8, y6, right, bottom);
            grap.DrawLine(p, right, top, right, bottom);
            grap.DrawLine(p, x, y, x7, y);

            b.Color = this.ForeColor;
            // The text starts 10 pixels right of the triangle tip and 20 pixels above its middle,
            // at (61, 9) for the default size.
            grap.DrawString(this.Text, this.Font, b, x + 10, y - 20);
        }
    }
}
