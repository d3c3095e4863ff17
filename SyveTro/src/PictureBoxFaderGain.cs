/*
 * Implements a vertical gain fader drawn on a picture box, with two numeric entry panels and mute
 * and phase toggle buttons beneath it. ChangeSub derives the fader, tick and label geometry from
 * the control size, SetMaxMin sets the range, and ReDraw composes a cached scale image as the
 * background with a freshly drawn fader layer on top. Mouse drags, Up/Down keys, the entry panels
 * and the Value setter keep value, fader position and both panels in step. User changes are
 * reported through ValueChange as (Group, Chan, Code, value), with Code+1 for mute and Code+2 for
 * phase.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace SyveTro
{
    public class PictureBoxFaderGain : PictureBox
    {
        /// <summary>
        /// BackImage holds the static scale and caption, while MidlImage holds only the fader on a
        /// transparent layer, so moving the fader never redraws the scale.
        /// </summary>
        private Bitmap BackImage;
        private Bitmap MidlImage;
        private Bitmap FaderImage;
        /// <summary>
        /// Fader rectangle in control pixels; its Y runs from StarY, meaning value Max, down to
        /// StopY, meaning value Min.
        /// </summary>
        private Rectangle Fader;

        /// <summary>
        /// StarY and StopY bound the fader's top edge; LineY is the bottom of the track and the top
        /// of the channel caption.
        /// </summary>
        private int StarY;
        private int StopY;
        private int LineY;
        public int Code;
        public int Chan, Group;
        /// <summary>
        /// Horizontal layout computed by ChangeSub: ColX is the track column, LinX1 and LinX2 start
        /// the long and short ticks, LinX3 is their common end and StrX is the label x.
        /// </summary>
        protected int ColX, LinX1, LinX2, LinX3, StrX;
        protected bool suc;
        public float Max;
        public float Min;
        public float Step;
        private float value;
        private float[] ShowValue;
        private string[] ShowText;
        private string Unit;
        /// <summary>
        /// Set by SetMaxMin so the next ReDraw rebuilds the scale even when the size has not
        /// changed.
        /// </summary>
        private bool ReDrawBack;
        /// <summary>
        /// Drag state: Moving is set only when the left button goes down on the fader; PointStar is
        /// the press y and FaderY the fader top at that moment, so a drag moves relative to where
        /// it was grabbed.
        /// </summary>
        protected bool Moving;
        protected int PointStar;
        protected int FaderY;
        /// <summary>
        /// Receives (Group, Chan, Code, value) on user changes; when null, changes are not
        /// reported.
        /// </summary>
        public ValueChangeDelegate ValueChange;
        public delegate void ValueChangeDelegate(int group, int chan, int code, float value);
        private float bili = 1.0f;
        /// <summary>
        /// Extra scale factor multiplied into the size ratio; setting it recomputes the geometry at
        /// once.
        /// </summary>
        public float Bili{ get { return bili; } set { bili = value;ChangeSub(); } }

        public PictureBoxFaderGain()
        {
            InitializeComponent();
            this.TabStop = true;
            // Computes the geometry here so Fader matches the minimum size before the first paint.
            ChangeSub();
            #region verrt
            Refresh();
            #endregion
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The cached layers are rebuilt for the new size only once ReDraw has run at least
            // once; before that OnPaint draws directly.
            ChangeSub();
            if (BackImage != null)
                ReDraw();

        }
        /// <summary>
        /// Scales from MinimumSize by the smaller of the width ratio and the ratio of the area
        /// above the bottom 100 pixels, where caption, panels and buttons sit, times Bili. With the
        /// 113x250 minimum and the same size, f1 = 1, f2 = 150/150 = 1, so the fader is 12x32,
        /// ticks span 9 pixels, LineY = 150 and StopY = 118.
        /// </summary>
        protected void ChangeSub()
        {
            // Returns early until a minimum size is set, which avoids dividing by zero.
            if ((this.MinimumSize.Width == 0) || (this.MinimumSize.Height == 0))
                return;
            float f1 = (float)this.Width / (float)this.MinimumSize.Width;
            float f2 = (float)(Height - 100) / (float)(this.MinimumSize.Height - 100);
            float f = (f1 < f2 ? f1 : f2) * Bili;
            Fader.Width = (int)(12 * f + 0.5);
            Fader.Height = (int)(32 * f + 0.5);
            int k1 = (int)(9 * f);
            SizeF szName = this.CreateGraphics().MeasureString("00000", this.Font);
            // Width of the fader, the tick area and room for a five-character label; centring this
            // block gives the left margin dx1.
            int minw = Fader.Width  + 2 + k1 + 2+(int)szName.Width;
            int dx1 = (Width - minw)>> 1;
            Fader.X = dx1;
            ColX = Fader.X + (Fader.Width >> 1) - 2;
            LinX1 = dx1+Fader.Width+2;
            LinX3 = LinX1 + k1;
            LinX2 = LinX1 + (int)(4 * f);
            StrX = LinX3 + 2;
            StarY = 10;
            LineY = Height - 100;
            StopY = Height - 100 - Fader.Height;
            CreatFader();
            // Positions the fader only once a valid range exists, since SetFaderLocation divides
            // by Max - Min.
            if ((Max > Min) && (value >= Min))
                SetFaderLocation();

        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // Draws directly only until ReDraw has created BackImage; after that the control's
            // BackgroundImage and Image show the cached layers and nothing extra is painted.
            if (BackImage == null)
            {
                Graphics backGrap = pe.Graphics;
                DrawBack(backGrap);
                DrawFader(backGrap);
                return;
            }
        }
        public float Value
        {
            get { return value; }
            // Clamps to [Min, Max], mirrors the value into both panels and moves the fader,
            // without raising ValueChange; for example 10 on the default 6 to -40 range becomes 6.
            set
            {
                
                if (value > Max)
                    value = Max;
                if (value < Min)
                    value = Min;
                this.value = value;
                panel_A.Value = value;
                panel_B.Value = value;
                SetFaderLocation();
                if (this.BackImage != null)
                    ReDraw();
            }
        }
        /// <summary>
        /// Mute and Phase expose the button states as 1 or 0; setting any value other than 1
        /// unchecks the button.
        /// </summary>
        public byte Mute
        {
            get { return (byte)(btnMute.Checked ? 1 : 0); }
            set { btnMute.Checked = (value == 1); }
        }
        public byte Phase
        {
            get { return (byte)(btnPhase.Checked ? 1 : 0); }
            set { btnPhase.Checked = (value == 1); }
        }

        /// <summary>
        /// The exact text "Mute" gets a 10-point font; any other text gets the larger 14.25-point
        /// font.
        /// </summary>
        public string MuteText { 
            get{ return btnMute.Text; }
            set {
                btnMute.Text = value;
                btnMute.Font = value == "Mute" ? new Font("微软雅黑", 10) : new Font("宋体", 14.25f);            
            }
        }
        public float Av
        {
            get { return panel_A.Av; }
            set { panel_A.Av = value; }
        }
        public float AvA
        {
            get { return panel_A.Av; }
            set { panel_A.Av = value; }
        }
        public float AvB
        {
            get { return panel_B.Av; }
            set { panel_B.Av = value; }
        }
        /// <summary>
        /// VisibleM shows or hides both buttons together.
        /// </summary>
        public bool VisibleM
        {
            set { btnMute.Visible = btnPhase.Visible = value; }
        }
        public bool VisibleB
        {
            set { panel_B.Visible = value; }
        }
        /// <summary>
        /// Must be called before the fader can be positioned or ticks labelled; it flags the scale
        /// for rebuilding and passes each panel the range and its own unit, while only unitA is
        /// appended to the scale labels.
        /// </summary>
        public void SetMaxMin(float max, float min, float step,int code,string format,string unitA,string unitB)
        {
            this.Max = max;
            this.Min = min;
            this.Step = step;
            this.Unit = unitA;
            this.ReDrawBack = true;

            panel_A.SetMaxMin(max, min, step);
            panel_A.SetTabIndex(100, 0, format, unitA);
            panel_B.SetMaxMin(max, min, step);
            panel_B.SetTabIndex(101, 1, format, unitB);
        }
        /// <summary>
        /// Labels are drawn the next time the scale image is rebuilt, which takes a resize or a
        /// SetMaxMin call.
        /// </summary>
        public void SetKeDuLine(float[] value)
        {
            ShowValue = value;
        }
        public void SetKeDuLine(string[] value)
        {
            ShowText = value;
        }
        /// <summary>
        /// Maps value linearly to the fader top, with Max at StarY and Min at StopY, rounded to the
        /// nearest pixel. With range 6 to -40, StarY 10, StopY 118 and value 0: (6-0)/46 ≈ 0.1304,
        /// then 108*0.1304 ≈ 14.09 rounds to 14, so Fader.Y = 24.
        /// </summary>
        private void SetFaderLocation()
        {
            float y = (Max - Value) / (Max - Min);
            Fader.Y = StarY + (int)((StopY - StarY) * y + 0.5f);
        }
        /// <summary>
        /// Draws the frame, channel caption, track, ticks and labels onto the given surface; both
        /// the first OnPaint and ReDraw's cached image use it.
        /// </summary>
        protected void DrawBack(Graphics backGrap)
        {
            Pen pen = new Pen(Color.DarkGray, 1.0f);
            backGrap.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
            pen.Dispose();

            SolidBrush brush = new SolidBrush(UserColor.Chan[Chan]);
            // Chan is zero-based and is shown one-based after Text; it must be a valid index into
            // UserColor.Chan.
            string chanNo = this.Text + " " + (Chan + 1).ToString();
            Font font = new Font("Courier New", 12);
            SizeF textSize = backGrap.MeasureString(chanNo, font);
            backGrap.DrawString(chanNo, font, brush, (Width - textSize.Width) * 0.5f, LineY + 2);

            pen = new Pen(Color.FromArgb(240, 237, 224), 1f);
            SolidBrush brush2 = new SolidBrush(Color.DarkGray);
            backGrap.FillRectangle(brush2, new Rectangle(ColX, StarY, 4, LineY - StarY));
            if (ShowValue == null)
            {
                // Without label values, 41 evenly spaced ticks are drawn, and every fifth one,
                // starting at the top, is long.
                int value2 = 40;
                for (int i = 0; i <= value2; i++)
                {
                    int x = (i % 5) == 0 ? LinX1 : LinX2;
                    // The offset of half the fader height lines each tick up with the fader's
                    // centre line.
                    int y = StarY + (Fader.Height >> 1) + (StopY - StarY) * i / value2;
                    backGrap.DrawLine(pen, x, y, LinX3, y);
                }
            }
            else
            {
                // With label values, one tick is drawn per whole unit from Max down to Min; ticks
                // at both ends and at multiples of 6 are long. For 6 to -40 that gives 47 ticks,
                // long at 6, 0, -6 down to -36, and at -40.
                for (float v = Max; v >= Min; v--)
                {
                    int x = (v == Max) || (v == Min) || ((v % 6) == 0) ? LinX1 : LinX2;
                    int y = (int)(StarY + (Fader.Height >> 1) + ((float)Max - v) / (Max - Min) * (StopY - StarY));
                    backGrap.DrawLine(pen, x, y, LinX3, y);
                }
            }

            brush = new SolidBrush(Color.FromArgb(240, 237, 224));
            // Labels outside the range are skipped; the -10 shifts the text up so it sits roughly
            // centred on its tick.
            for (int i = 0; (Max > Min)&&(ShowValue != null)&&(i < ShowValue.Length); i++)
            {
                if ((ShowValue[i] > Max) || (ShowValue[i] < Min))
                    continue;
                int y = (int)(StarY + (Fader.Height >> 1) - 10 + ((double)Max - ShowValue[i]) / (Max - Min) * (StopY - StarY));
                backGrap.DrawString(ShowValue[i].ToString() + Unit, this.Font, brush, StrX, y);
            }
            // ShowText needs at least two entries: the first is drawn at the top end and the
            // second at the bottom end.
            if (this.ShowText != null)
            {
                int y1 = StarY + (Fader.Height >> 1) - 10;
                int y2 = StopY - (Fader.Height >> 1) - 10;
                backGrap.DrawString(ShowText[0], this.Font, brush, StrX, y1);
                backGrap.DrawString(ShowText[1], this.Font, brush, StrX, y2);
            }
        }
        /// <summary>
        /// Rebuilds the fader bitmap only when its size changes, filling a vertical ten-stop
        /// gradient inside a one-pixel margin and drawing a two-pixel white centre line.
        /// </summary>
        protected void CreatFader()
        {
            if ((FaderImage == null) || FaderImage.Size != Fader.Size)
            {
                #region verrt
                FaderImage = new Bitmap(Fader.Width, Fader.Height);
                Graphics faderGrap = Graphics.FromImage(FaderImage);
                faderGrap.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                faderGrap.Clear(Color.Transparent);

                Color color1 = Color.FromArgb(59, 73, 100);
                Color color2 = Color.FromArgb(118, 132, 159);
                Color color3 = Color.FromArgb(197, 211, 238);
                Color color4 = Color.FromArgb(128, 142, 169);
                Color color7 = Color.FromArgb(45, 59, 86);
                Color color6 = Color.FromArgb(123,134, 154);
                Color color5 = Color.FromArgb(204, 218, 245);
                Color color8 = Color.FromArgb(112,126, 153);
                Color color9 = Color.FromArgb(31, 45, 71);
                Color color10 = Color.FromArgb(31, 45, 71);

                float[] pos0 = { 0.0f, 0.083333336f, 0.13333334f, 0.16666667f, 0.26666668f,0.5f, 0.8333333f,0.9f, 0.96666664f, 1.0f };
                Color[] colors = { color1, color2, color3, color4, color7, color6, color5, color8, color9, color10 };

                System.Drawing.Drawing2D.ColorBlend cBlend = new System.Drawing.Drawing2D.ColorBlend();
                cBlend.Colors = colors;
                cBlend.Positions = pos0;

                Rectangle border = new Rectangle(1, 1, Fader.Width - 2, Fader.Height - 2);
                System.Drawing.Drawing2D.LinearGradientBrush bkGBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(1, 1, Fader.Width - 2, Fader.Height - 2), Color.Transparent, Color.Transparent, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                bkGBrush.InterpolationColors = cBlend;
                faderGrap.FillRectangle(bkGBrush, border);
                bkGBrush.Dispose();

                int x1 = 2;
                int x2 = Fader.Width - 3;
                int y0 = Fader.Height >> 1;
                Pen pen = new Pen(Color.White, 1.0f);
                faderGrap.DrawLine(pen, x1, y0, x2, y0);
                faderGrap.DrawLine(pen, x1, y0 + 1, x2, y0 + 1);
                pen.Dispose();
                #endregion
            }
            return;
        }

        /// <summary>
        /// Does nothing until CreatFader has produced a bitmap.
        /// </summary>
        protected void DrawFader(Graphics mideGrap)
        {
            if (FaderImage == null)
                return;
            mideGrap.DrawImage(FaderImage, Fader);
        }
        /// <summary>
        /// Rebuilds the background only on a size change or after SetMaxMin, but always redraws the
        /// fader layer. A newly created bitmap replaces the control's image and the previous one is
        /// disposed; while the size stays the same the same bitmaps are reused and nothing is
        /// disposed.
        /// </summary>
        public void ReDraw()
        {
            bool creat = false;
            if ((BackImage == null) || (BackImage.Size != this.Size))
            {
                BackImage = new Bitmap(Width, Height);
                creat = true;
            }
            if (creat || ReDrawBack)
            {
                ReDrawBack = false;
                creat = false;
                Graphics backGrap = Graphics.FromImage(BackImage);
                backGrap.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                backGrap.Clear(BackColor);
                DrawBack(backGrap);
            }
            if (BackgroundImage != BackImage)
            {
                Image img = BackgroundImage;
                BackgroundImage = BackImage;
                if (img != null)
                {
                    img.Dispose();
                    img = null;
                }
            }
            if ((MidlImage == null) || (MidlImage.Size != this.Size))
                MidlImage = new Bitmap(Width, Height);
            Graphics mideGrap = Graphics.FromImage(MidlImage);
            mideGrap.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            mideGrap.Clear(Color.Transparent);
            DrawFader(mideGrap);
            mideGrap.Dispose();
            if (Image != MidlImage)
            {
                Image img = Image;
                Image = MidlImage;
                if (img != null)
                {
                    img.Dispose();
                    img = null;
                }
            }
            this.Refresh();
            return;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any press first cancels a drag; only a left press inside the fader starts one, and
            // it takes focus so the arrow keys then move the fader.
            Moving = false;
            if ((e.Button != MouseButtons.Left))
                return;
            PointStar = e.Y;
            if (Fader.Contains(e.Location))
            {
                Moving = true;
                FaderY = Fader.Y;
                this.Focus();
                this.Select();
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!Moving)
                return;
            // Moves relative to the grab point and is clamped to the track.
            int y = FaderY + e.Y - PointStar;

            if (y < StarY)
                y = StarY;
            if (y > StopY)
                y = StopY;
            // Converts y back to a value, then snaps it to a multiple of Step, rounding half away
            // from zero. From Fader.Y 24 on the default range: 6 - 14/108*46 ≈ 0.037, and 0.37 +
            // 0.5 = 0.87 truncates to 0, so v = 0.
            float v = (Max - (float)(y - StarY) / (float)(StopY - StarY) * (Max - Min));//计算出新的值
            int i = (int)(v / Step + (v > 0 ? 0.5f : -0.5f));
            v = (Step * i);
            // Nothing is redrawn or reported unless the snapped value changed.
            if (value != v)
            {
                value = v;
                SetFaderLocation();
                this.ReDraw();
                panel_A.Value = v;
                panel_B.Value = v;
                if (ValueChange != null)
                    ValueChange(Group,Chan,Code, v);
            }

        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            Moving = false;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Moving = false;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Up and Down move the fader one pixel; any other key leaves y unchanged and returns
            // early. All keys are marked handled, and unlike a drag the fader keeps its pixel
            // position rather than snapping to the stepped value.
            e.Handled = true;
            int y = Fader.Y;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    y--;
                    break;
                case Keys.Down:
                    y++;
                    break;
            }
            if (y < StarY)
                y = StarY;
            if (y > StopY)
                y = StopY;
            if (Fader.Y == y)
                return;
            Fader.Y = y;
            ReDraw();
            float v = (Max - (float)(y - StarY) / (float)(StopY - StarY) * (Max - Min));//计算出新的值
            int i = (int)(v / Step + (v > 0 ? 0.5f : -0.5f));
            v = (Step * i);
            if (value != v)
            {
                value = v;
                panel_A.Value = v;
                panel_B.Value = v;
                if (ValueChange != null)
                    ValueChange(Group,Chan,Code, v);
            }
        }
        /// <summary>
        /// Marks the arrow keys as input keys so they reach OnKeyDown instead of moving focus; Left
        /// and Right then change nothing there.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
                e.IsInputKey = true;
            if (e.KeyCode == Keys.Down)
                e.IsInputKey = true;
            if (e.KeyCode == Keys.Left)
                e.IsInputKey = true;
            if (e.KeyCode == Keys.Right)
                e.IsInputKey = true;
        }
        /// <summary>
        /// Handler for both panels' ValueChange, where code 0 comes from panel_A and 1 from panel_B
        /// as set in InitializeComponent. It clamps through Value, mirrors to the other panel
        /// (panel_B only when visible) and reports with this control's Code rather than the
        /// panel's.
        /// </summary>
        protected void ChangeObj(int code, float value)
        {
            this.Value = value;
            if ((code == 0) && (panel_B.Visible))
                panel_B.Value = value;
            if (code == 1)
                panel_A.Value = value;
            if (ValueChange != null)
                ValueChange(Group,Chan,Code, value);

        }

        /// <summary>
        /// Toggles the button itself and reports Code+2 with 1 when checked and 0 otherwise; the
        /// mute handler below uses Code+1 the same way.
        /// </summary>
        protected void ButtonPhase_Click(object sender, EventArgs e)
        {
            ((ButtonCheck)sender).Checked = !((ButtonCheck)sender).Checked;
            if (ValueChange != null)
                ValueChange(Group, Chan,Code+2,((ButtonCheck)sender).Checked?1:0);
        }
        protected void ButtonMute_Click(object sender, EventArgs e)
        {
            ((ButtonCheck)sender).Checked = !((ButtonCheck)sender).Checked;
            if (ValueChange != null)
                ValueChange(Group, Chan,Code+1,((ButtonCheck)sender).Checked?1:0);
        }
        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components;
        protected PanelBtnUion panel_A;
        protected PanelBtnUion panel_B;
        protected ButtonCheck btnMute;
        protected ButtonCheck btnPhase;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel_A = new PanelBtnUion();
            this.panel_B = new PanelBtnUion();
            this.btnMute = new ButtonCheck();
            this.btnPhase = new ButtonCheck();
            this.SuspendLayout();
            // panel_A
            this.panel_A.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel_A.Av = 1F;
            this.panel_A.BackColor = System.Drawing.Color.FromArgb(76, 83, 85);
            this.panel_A.Code = 0;
            this.panel_A.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panel_A.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel_A.Location = new System.Drawing.Point(3, 173);
            this.panel_A.Margin = new System.Windows.Forms.Padding(0);
            this.panel_A.Name = "panel_A";
            this.panel_A.Size = new System.Drawing.Size(113, 35);
            this.panel_A.StepType = 0;
            this.panel_A.TabIndex = 100;
            this.panel_A.TabStop = false;
            this.panel_A.Value = 0F;
            this.panel_A.ValueChange += new UionValueChange(ChangeObj);
            // 
            // panel_B
            // 
            this.panel_B.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel_B.Av = 1F;
            this.panel_B.BackColor = System.Drawing.Color.FromArgb(76, 83, 85);
            this.panel_B.Code = 1;
            this.panel_B.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panel_B.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel_B.Location = new System.Drawing.Point(3, 212);
            this.panel_B.Margin = new System.Windows.Forms.Padding(0);
            this.panel_B.Name = "panel_B";
            this.panel_B.Size = new System.Drawing.Size(113, 35);
            this.panel_B.StepType = 0;
            this.panel_B.TabIndex = 100;
            this.panel_B.TabStop = false;
            this.panel_B.Value = 0F;
            this.panel_B.ValueChange += new UionValueChange(ChangeObj);
            // 
            // btnMute
            // 
            this.btnMute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnMute.BackColor = System.Drawing.Color.FromArgb(88, 53, 53);
            this.btnMute.Checked = false;
            this.btnMute.CheckedColor = System.Drawing.Color.FromArgb(192, 43, 45);
            this.btnMute.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(88, 53, 53);
            this.btnMute.FlatAppearance.BorderSize = 0;
            this.btnMute.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(88, 53, 53);
            this.btnMute.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(88, 53, 53);
            this.btnMute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMute.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnMute.ForeColor = System.Drawing.Color.LightGray;
            this.btnMute.Location = new System.Drawing.Point(2, 212);
            this.btnMute.Name = "btnMute";
            this.btnMute.Size = new System.Drawing.Size(55, 35);
            this.btnMute.TabIndex = 102;
            this.btnMute.Text = "静音";
            this.btnMute.UnCheckColor = System.Drawing.Color.FromArgb(88, 53, 53);
            this.btnMute.UseVisualStyleBackColor = false;
            this.btnMute.Click += new System.EventHandler(this.ButtonMute_Click);
            // 
            // btnPhase
            // 
            this.btnPhase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPhase.BackColor = System.Drawing.Color.FromArgb(94, 93, 70);
            this.btnPhase.Checked = false;
            this.btnPhase.CheckedColor = System.Drawing.Color.FromArgb(182, 186, 64);
            this.btnPhase.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(94, 93, 70);
            this.btnPhase.FlatAppearance.BorderSize = 0;
            this.btnPhase.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(94, 93, 70);
            this.btnPhase.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(94, 93, 70);
            this.btnPhase.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPhase.Font = new System.Drawing.Font("宋体", 16F);
            this.btnPhase.ForeColor = System.Drawing.Color.LightGray;
            this.btnPhase.Location = new System.Drawing.Point(60, 212);
            this.btnPhase.Name = "btnPhase";
            this.btnPhase.Size = new System.Drawing.Size(55, 35);
            this.btnPhase.TabIndex = 103;
            this.btnPhase.Text = "Φ";
            this.btnPhase.UnCheckColor = System.Drawing.Color.FromArgb(94, 93, 70);
            this.btnPhase.UseVisualStyleBackColor = false;
            this.btnPhase.Click += new System.EventHandler(this.ButtonPhase_Click);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = Color.LightGray;
            this.MinimumSize = new System.Drawing.Size(113, 250);
            this.Max = 6.0F;
            this.Min = -40.0F;
            this.Step = 0.1F;
            this.Fader = new System.Drawing.Rectangle(9, 120, 12, 32);
            this.Controls.Add(this.panel_A);
            this.Controls.Add(this.panel_B);
            this.Controls.Add(this.btnMute);
            this.Controls.Add(this.btnPhase);

            this.ResumeLayout(false);
        }

        #endregion
        #endregion
    }
}
