/*
 * Builds a fixed-size preset panel that paints three labeled text boxes and five compatibility
 * boxes itself, and hosts one number button and four channel buttons as child controls. The Change
 * methods compute the layout of both the painted boxes and the children from the current size;
 * OnResize always runs them, and OnPaint runs them only while IsSetRect is false. Set assigns the
 * panel's number and attaches shared mouse handlers to the channel buttons. TextText needs three
 * entries and TextComp five, one for each painted box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace SyveTro
{
    /// <summary>
    /// 仿ZBrush的按钮集样式
    /// </summary>
    public class PanelPresetCustom : UserControl
    {
        #region 定义字段
        private static readonly string[] LableText = new string[] { "Name", "Family", "Version" };
        private static readonly string LableComp = "Compatibility";
        /// <summary>
        /// Bounds of the three painted text boxes and five compatibility boxes; ChangeRectText and
        /// ChangeRectComp fill them before OnPaint reads them.
        /// </summary>
        private Rectangle[] RectText = new Rectangle[3];
        private Rectangle[] RectComp = new Rectangle[5];
        private PanelBtn BtnNo;
        /// <summary>
        /// When true, OnPaint keeps the stored layout instead of recomputing it; OnResize
        /// recomputes either way.
        /// </summary>
        protected bool IsSetRect;
        #endregion
        #region 定义属性
        public string[] TextText;
        public string[] TextComp;
        public Color CheckColor;
        public Color[] None_Color;
        public Color[] EnterColor;
        public Color[] Down_Color;
        public Color BorderColor;
        public bool BorderEnable;
        public int Chan;
        #endregion

        public static PanelPresetCustom RectangleB(EventHandler handler)
        {
            // The parameterless constructor leaves everything unset, so this factory fills in the
            // buttons, texts and styles itself; BtnChan already exists because field initializers
            // run before the constructor.
            PanelPresetCustom panel = new PanelPresetCustom();
            panel.BtnNo = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxPreset, null);
            panel.TextText = new string[] { "123456", "CUSTOM", "6.12" };
            panel.TextComp = new string[] { "", "", "", "", "LA12X" };
            panel.BtnNo.CheckedEnable = false;
            for (int i = 0; i < 4; i++)
            {
                panel.BtnChan[i] = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxCustom, null);
                panel.BtnChan[i].Chan = i;
                panel.BtnChan[i].CheckedEnable = false;
                panel.BtnChan[i].DragColor = Color.FromArgb(0, 136, 170);
            }
            panel.SuspendLayout();
            panel.MinimumSize = new System.Drawing.Size(317, 115);
            panel.Size = new System.Drawing.Size(317, 115);
            panel.Font = new System.Drawing.Font("Courier New", 10F);
            panel.SetStyle(ControlStyles.UserPaint, true);
            panel.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            panel.SetStyle(ControlStyles.DoubleBuffer, true);
            panel.BackColor = SyveTro.UserColor.DspxFormBack;
            panel.BorderColor = SyveTro.UserColor.DspxLpstLine;
            panel.ForeColor = SyveTro.UserColor.DspxPanlFore;
            panel.BorderEnable = true;
            panel.Margin = new System.Windows.Forms.Padding(0);
            // The caller's handler receives clicks on the panel itself, not clicks on its child
            // buttons.
            panel.Click += handler;
            panel.Controls.Add(panel.BtnNo);
            panel.Controls.AddRange(panel.BtnChan);
            panel.ResumeLayout(false);
            return panel;
        }

        #region 定义构造函数
        public PanelPresetCustom()
        {
        }
        public PanelPresetCustom(   bool en)
        {
            // Same layout as the factory, but with different button colors, no border and no click
            // handler.
            BtnNo = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxChanEn, null);
            BtnChan[0] = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxPreset, null);
            BtnChan[1] = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxPreset, null);
            BtnChan[2] = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxPreset, null);
            BtnChan[3] = PanelBtn.RectangleB(40, 22, SyveTro.UserColor.DspxPreset, null);
            TextText = new string[] { "123456", "CUSTOM", "6.12" };
            TextComp = new string[] { "", "", "", "", "LA12X" };
            this.SuspendLayout();
            this.MinimumSize = new System.Drawing.Size(317, 115);
            this.Size = new System.Drawing.Size(317, 115);
            this.Font = new System.Drawing.Font("Courier New", 10F);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.BackColor = SyveTro.UserColor.DspxFormBack;
            BorderColor = SyveTro.UserColor.DspxLpstLine;
            this.ForeColor = SyveTro.UserColor.DspxPanlFore;
            BorderEnable = false;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Controls.Add(BtnNo);
            this.Controls.AddRange(BtnChan);
            this.ResumeLayout(false);
        }
        #endregion

        public PanelBtn[] BtnChan = new PanelBtn[4];

        public void Set(int no, MouseEventHandler down, MouseEventHandler move, MouseEventHandler up)
        {
            // Each call adds the three handlers to every channel button again, so calling Set
            // twice makes each fire twice per event; BtnNo shows the number one-based, so no 0
            // displays 1.
            this.Chan = no;
            BtnNo.Text = (no + 1).ToString();
            foreach (var b in BtnChan)
            {
                b.MouseDown += down;
                b.MouseMove += move;
                b.MouseUp += up;
            }
        }

        #region Setup Button No
        protected void ChangeBtnNo(bool force)
        {
            // Runs on every paint while IsSetRect is false, and on every resize.
            if (force || !IsSetRect)
            {
                int width = 20;
                // A full-height strip 20 px wide, inset 4 px on the top, left and bottom: a 115 px
                // tall panel gives a 107 px tall button at (4, 4).
                int height = this.Height - 4 - 4;
                int ox = 4;
                int oy = 4;
                BtnNo.Size = new Size(width, height);
                BtnNo.Location = new Point(ox, oy);
            }
        }
        protected void ChangeBtnChan(bool force)
        {
            if (force || !IsSetRect)
            {
                int wb = 30;
                int height = this.Height - 8;
                // Four equal columns right-aligned 10 px from the right edge: for width 317, width
                // is (317 - 40) / 4 = 69, giving x 31, 100, 169 and 238. Each button is 70 px
                // wide, so neighbors overlap by 1 px and share a border line.
                int width = (this.Width - 10 - wb) / 4;
                int fw = 28;
                // Buttons are 28 px tall and end 8 px above the bottom: for height 115 they span y
                // 79..107.
                int oy = height;
                oy -= fw;
                this.SuspendLayout();
                BtnChan[0].Location = new Point(this.Width - 10 - width * 4, oy);
                BtnChan[1].Location = new Point(this.Width - 10 - width * 3, oy);
                BtnChan[2].Location = new Point(this.Width - 10 - width * 2, oy);
                BtnChan[3].Location = new Point(this.Width - 10 - width * 1, oy);
                BtnChan[0].Size = new Size(width + 1, fw);
                BtnChan[1].Size = new Size(width + 1, fw);
                BtnChan[2].Size = new Size(width + 1, fw);
                BtnChan[3].Size = new Size(width + 1, fw);
                // Layout is resumed and each button repainted, so the new bounds show at once.
                this.ResumeLayout(true);
                BtnChan[0].Refresh();
                BtnChan[1].Refresh();
                BtnChan[2].Refresh();
                BtnChan[3].Refresh();
            }
        }
        #endregion
        #region Setup text bar
        protected void ChangeRectText(bool force)
        {
            if (force || !IsSetRect)
            {
                int fh = 18;
                int fw = 20;
                int wb = 40;
                // Three boxes on one row at y 18, each 20 px tall, with the last ending 10 px from
                // the right. For width 317, nx2 = 267, w22 = 202 and w21 = 167, giving x ranges
                // 30..197, 202..262 and 267..307; w22 serves both as the second box's x and as the
                // base of the first box's width.
                int nx2 = (int)(this.Width - 10 - wb);
                int w23 = 60;
                int w22 = (int)(nx2 - w23) - 5;
                int w21 = (int)(w22 - 35);
                int gp = (int)(30);
                RectText[0] = new Rectangle(gp, fh, (int)(w21), fw);
                RectText[1] = new Rectangle(w22, fh, (int)(w23), fw);
                RectText[2] = new Rectangle(nx2, fh, (int)(wb), fw);
            }
        }
        #endregion
        #region Setup component
        protected void ChangeRectComp(bool force)
        {
            if (force || !IsSetRect)
            {
                int wb = (int)(105);
                int oy = 50;
                int fh = 25;
                // Five columns at y 50, 25 px tall, ending 10 px from the right. For width 317,
                // width is 202 / 5 = 40 and x runs 107, 147, 187, 227, 267; the first four are 1
                // px wider so they overlap their right neighbor, and the last stays 40 so it ends
                // at 307.
                int width = (int)(this.Width - 10 - wb) / 5;
                RectComp[0] = new Rectangle(this.Width - 10 - width * 5, oy, width + 1, fh);
                RectComp[1] = new Rectangle(this.Width - 10 - width * 4, oy, width + 1, fh);
                RectComp[2] = new Rectangle(this.Width - 10 - width * 3, oy, width + 1, fh);
                RectComp[3] = new Rectangle(this.Width - 10 - width * 2, oy, width + 1, fh);
                RectComp[4] = new Rectangle(this.Width - 10 - width * 1, oy, width, fh);
            }
        }
        #endregion
        protected System.Drawing.Drawing2D.GraphicsPath GetBorderPath()
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            int x1 = 0;
            int y1 = 0;
            // With BorderEnable, the far edges move in 1 px so a 1 px pen stroke along them stays
            // inside the client area.
            int x2 = this.ClientRectangle.Width - (BorderEnable ? 1 : 0);
            int y2 = this.ClientRectangle.Height - (BorderEnable ? 1 : 0);
            path.AddLine(x1, y1, x2, y1);
            path.AddLine(x2, y1, x2, y2);
            path.AddLine(x2, y2, x1, y2);
            path.AddLine(x1, y2, x1, y1);
            return path;
        }

        #region override event
        protected override void OnResize(EventArgs e)
        {
            // Forces every layout before base.OnResize raises Resize, so handlers see the children
            // in their new bounds.
            this.ChangeBtnNo(true);
            this.ChangeBtnChan(true);
            this.ChangeRectText(true);
            this.ChangeRectComp(true);
            base.OnResize(e);
        }
        /// <summary>
        /// 当进行绘制时发生
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            SolidBrush brush = new SolidBrush(this.ForeColor);
            System.Drawing.Font fontComp = new Font("Calibri", 10.5f);
            System.Drawing.Font fontText = new Font("Muli", 8.5f);
            this.ChangeBtnNo(false);
            this.ChangeBtnChan(false);
            this.ChangeRectText(false);
            this.ChangeRectComp(false);
            Rectangle rect;
            Pen pen = new Pen(BorderColor, 1);
            // Draws an outer frame in the back color, then an inner page area inset 4 px; both are
            // outlined in BorderColor.
            rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            g.FillRectangle(new SolidBrush(this.BackColor), rect);
            g.DrawRectangle(pen, rect);
            rect = new Rectangle(4, 4, this.Width - 9, this.Height - 9);
            g.FillRectangle(new SolidBrush(UserColor.DspxPageBack), rect);
            g.DrawRectangle(pen, rect);
            for (int i = 0; i < 3; i++)
            {
                g.FillRectangle(new SolidBrush(this.BackColor), RectText[i]);
                // Each caption sits just above its box and overlaps it by 2 px; the third caption
                // uses the smaller font.
                SizeF sizef = g.MeasureString(LableText[i], i != 2 ? this.Font : fontText);
                PointF ptf = new PointF(RectText[i].X + (RectText[i].Width - sizef.Width) * 0.5f, RectText[i].Y - sizef.Height + 2);
                g.DrawString(LableText[i], i != 2 ? this.Font : fontText, brush, ptf);
                sizef = g.MeasureString(TextText[i], this.Font);
                // The value text is centered horizontally and vertically in its box.
                ptf = new PointF(RectText[i].X + (RectText[i].Width - sizef.Width) * 0.5f, RectText[i].Y + (RectText[i].Height - sizef.Height) * 0.5f);
                g.DrawString(TextText[i], this.Font, brush, ptf);
            }
            for (int i = 0; i < RectComp.Length; i++)
            {
                Color[] colors = UserColor.DspxPreset.None_;
                // The top color, then the lower color repeated, so the gradient finishes halfway
                // down and the lower half is flat.
                Color[] back = { colors[0], colors[1], colors[1] };
                float[] positions = { 0, 0.5f, 1 };
                System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
                blend.Colors = back;
                blend.Positions = positions;
                var brushBack = new System.Drawing.Drawing2D.LinearGradientBrush(RectComp[i], Color.Transparent, Color.Transparent, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                brushBack.InterpolationColors = blend;
                g.FillRectangle(brushBack, RectComp[i]);
                g.DrawRectangle(new Pen(SyveTro.UserColor.DspxLpstLine), RectComp[i]);
                SizeF sizef = g.MeasureString(TextComp[i], fontComp);
                // Centered in the box, shifted 2 px downward.
                PointF ptf = new PointF(RectComp[i].X + (RectComp[i].Width - sizef.Width) * 0.5f, RectComp[i].Y + 2 + (RectComp[i].Height - sizef.Height) * 0.5f);
                g.DrawString(TextComp[i], fontComp, brush, ptf);
            }
            {
                SizeF sizef = g.MeasureString(LableComp, fontText);
                // The caption ends at the first compatibility box's left edge and is centered on
                // that box's height.
                PointF ptf = new PointF(RectComp[0].X - sizef.Width, RectComp[0].Y + (RectComp[0].Height - sizef.Height) * 0.5f);
                g.DrawString(LableComp, fontText, brush, ptf);
            }
        }
        #endregion

    }
}
