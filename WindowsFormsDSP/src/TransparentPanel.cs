/*
 * A control that paints a translucent fill of its BackColor, a border, and its Text centred in
 * gray. WS_EX_TRANSPARENT together with an empty OnPaintBackground keeps whatever lies behind it
 * visible through the unfilled and translucent parts. BorderStyle and Opacity invalidate the
 * control when set. BorderColor and BorderWidth show up only at the next repaint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace WindowsFormsDSP
{
    public class TransparentPanel : System.Windows.Forms.Control
    {
        private System.ComponentModel.Container components = null;
        private System.Drawing.Color _borderColor;

        /// <summary>
        /// Width 0 turns off both the border and the centred text, because OnPaint draws both
        /// inside the same check.
        /// </summary>
        private int borderWidth = 1;
        private DashStyle borderStyle;
        /// <summary>
        /// Alpha for the background fill, from 0 (no fill) to 255 (opaque). The default is 125.
        /// </summary>
        private int opacity = 125;

        public TransparentPanel()
        {
            InitializeComponent();
        }
        // 设置边框颜色
        [Category("Custom"), Description("Border Color")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }
        //设置边框宽度
        [Category("Custom"), Description("Border Width"), DefaultValue(1)]
        public int BorderWidth
        {
            get { return borderWidth; }
            set
            {
                // Negative widths are clamped to 0, which hides the border and the text.
                if (value < 0)
                    value = 0;

                borderWidth = value;
            }
        }
        //设置边框的样式
        [Category("Custom"), Description("Border Style"), DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid)]
        public DashStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                this.Invalidate();
            }
        }

        //设置背景色的透明度
        [Bindable(true),Category("Custom"), DefaultValue(125),
             Description("背景的透明度. 有效值0-255")]
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                // Out-of-range values are clamped, so 300 becomes 255 and -5 becomes 0.
                if (value > 255)
                    value = 255;
                else if (value < 0)
                    value = 0;
                opacity = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Left empty so the background is never erased and what lies behind shows through.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        // 始终后台绘制 / 透明效果
        protected override CreateParams CreateParams
        {
            get
            {
                // add the WS_EX_TRANSPARENT style to the create parameters
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT  
                return cp;
            }
        }//end CreateParams 


        protected override void OnPaint(PaintEventArgs e)
        {
            if (opacity > 0)
            {
                // The alpha comes from Opacity while the RGB comes from BackColor.
                Color bgColor = Color.FromArgb(opacity, this.BackColor);
                e.Graphics.FillRectangle(new SolidBrush(bgColor), this.ClientRectangle);
            }

            if (borderWidth > 0)
            {
                Pen pen = new Pen(_borderColor, borderWidth);

                pen.DashStyle = borderStyle;
                //x、y、宽度、高度
                e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				
				
				
                //绘制窗口名
                SolidBrush sb = new SolidBrush(Color.FromArgb(0x7f,0x83,0x83,0x83));
                SizeF tS = e.Graphics.MeasureString(this.Text, this.Font);
                // Centres the text. Example: on a 200 px wide panel, text 60 px wide starts at x =
                // 70.
                PointF tP = new PointF((this.Width - tS.Width) * 0.5f, (this.Height - tS.Height) * 0.5f);
                e.Graphics.DrawString(Text, Font, sb, tP);
				

                pen.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
