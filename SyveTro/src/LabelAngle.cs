/*
 * A label control that draws its Text rotated by a multiple of 90 degrees about its centre, with
 * an optional border. The Text and Rotate setters repaint. When the public AAutoSize field is
 * true, they first call ReSize, which measures the text and swaps width and height for Angle090
 * and Angle270 so the rotated text fits. OnPaint clears to BackColor, moves the origin to the
 * centre, rotates, draws the text centred there, and then resets the transform before drawing the
 * border.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace SyveTro
{
   public class LabelAngle : UserControl
    {  
        /// <summary>
        /// Only the Text and Rotate setters read this field. Changing it does not resize the
        /// control by itself.
        /// </summary>
        public bool AAutoSize;//自动大小

        private string text;
       //控件中的文本。 
        [Browsable(true)]
        [Category("Custom"),DefaultValue("Text"),Description("Text"),Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text 
        {
            get { return text; }
            set 
            {
                text = value;
                // ReSize runs before Refresh, so the repaint uses the new size.
                if (AAutoSize) { ReSize(); }
                this.Refresh();
            }
        }

        #region 旋转角度
        /// <summary>
        /// 按钮的旋转角度
        /// </summary>
        private RotateAngle rotate;
        /// <summary>
        /// 设置按钮文字的旋转角度
        /// </summary>
        [Category("Custom"), DefaultValue(RotateAngle.Angle000), Description("旋转角度"),Bindable(true)]
        public RotateAngle Rotate
        {
            get { return rotate; }
            set 
            {
                rotate = value;
                if (AAutoSize) { ReSize(); }
                this.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor;
        /// <summary>
        /// A value of zero or less draws no border; otherwise it is the border pen width.
        /// </summary>
        public int BorderSize;//边框大小

      
        #region  Constructor（创建或初始化对象）
        //创建或初始化对象
        public LabelAngle()
        {
            InitializeComponent();
        }
        #endregion

#region 重绘
        protected override void OnPaint(PaintEventArgs e)
        {
            Pen p = new Pen(ForeColor, 1);
            System.Drawing.Graphics g = e.Graphics;


            g.Clear(this.BackColor);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            SizeF size = g.MeasureString(Text, Font);
            Rectangle r = new Rectangle(0, 0, (int)size.Width, (int)size.Height);
            r.Offset(-r.Width / 2, -r.Height / 2);
            // Moving the origin to the control's centre makes the rotation turn the text about the
            // middle.
            g.TranslateTransform(Width * 0.5f, Height * 0.5f);
            // The angle is the enum's integer value times 90 degrees.
            g.RotateTransform((int)this.rotate * 90);
            // These coordinates put the text's centre at the origin. For example, text measuring
            // 40x18 is drawn at (-20,-9) before the vertical nudges.
            float x = size.Width * -0.5f;
            float y = size.Height * -0.5f;
            // Vertical nudges of 1.5 and 2.5 pixels apply only to the value 0 and to Angle090.
            if ((int)this.rotate == 0)
            { y += 1.5f; }
            if (rotate == RotateAngle.Angle090)
            { y += 2.5f; }
            g.DrawString(Text, Font, new SolidBrush(ForeColor), x, y);
            // The transform is reset so the border is drawn in plain control coordinates.
            g.ResetTransform();
            if (BorderSize > 0)
            {
                p = new Pen(BorderColor, BorderSize);
                // Width-1 and Height-1 keep the right and bottom edges inside the client area.
                g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }

            p.Dispose();
        }



        #endregion

        #region  简单方法

        private void ReSize()
        {
            // Width and height are truncated, then padded by one pixel. For example, 40.7x18.2
            // becomes 41x19, and Angle090 then sets Size to 19x41.
            SizeF size = this.CreateGraphics().MeasureString(Text, Font);
            int w = (int)size.Width + 1;
            int h = (int)size.Height + 1;
            int newW = 0, newH = 0;
            // A rotate value outside these four cases leaves newW and newH at 0, which gives the
            // control a zero size.
            switch (this.rotate)
            {

                case RotateAngle.Angle000:
                    newW = w;
                    newH = h;
                    break;
                case RotateAngle.Angle180:
                    newW = w;
                    newH = h;
                    break;
                case RotateAngle.Angle090:
                    newW = h;
                    newH = w;
                    break;
                case RotateAngle.Angle270:
                    newW = h;
                    newH = w;
                    break;
            }
            this.Size = new Size(newW, newH);
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here before base disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LabelAngle
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink; 
            this.BackColor = System.Drawing.Color.Black;  
            this.ForeColor = System.Drawing.Color.DarkGray; //颜色
            this.Margin = new System.Windows.Forms.Padding(2); 
            this.Name = "LabelAngle";
            this.Size = new System.Drawing.Size(100, 25); 
            this.ResumeLayout(false);
        }
        #endregion

#endregion
    }
}
