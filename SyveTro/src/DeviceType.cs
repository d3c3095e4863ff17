/*
 * A custom button-like control that paints its whole face itself. It fills the client area with
 * BackColor, darkened to 85% while the mouse is over it, and then draws Text at one of nine
 * positions chosen by TextAlign, inset 5 pixels from the edges. OnMouseEnter and OnMouseLeave set
 * the shared _mouse flag and repaint at once. The Text and TextAlign setters also repaint at once.
 * InitializeComponent supplies the default colours, font, margin, size and middle-left alignment.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SyveTro
{
    /// <summary>
    /// 命令型按钮
    /// </summary>
    public class DeviceType : System.Windows.Forms.UserControl
    {

        #region 属性
        /// <summary>
        /// 与控件关联的文本
        /// </summary>
        protected string _text;
        /// <summary>
        /// 将控件与其关联
        /// </summary>
        [Browsable(true)]
        [Description("与控件关联的文本")]
        [Category("自定义分组")]
        public override string Text
        {
            get { return _text; }
            set 
            {
                // Refresh repaints synchronously, so the new text appears immediately. A null or
                // empty value makes OnPaint skip the text and draw only the fill.
                _text = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// 控件上文字的对其方式
        /// </summary>
        protected ContentAlignment _text_Align;
        /// <summary>
        /// 将控件与其关联
        /// </summary>
        [Browsable(true)]
        [Description("将在控件上显示的文本的对齐方式")]
        [Category("自定义分组")]
        public System.Drawing.ContentAlignment TextAlign
        {
            get { return _text_Align; }
            set
            {
                // Setting this also repaints, including the call made from InitializeComponent
                // during construction.
                _text_Align = value;
                this.Refresh();
            }
        }
        #endregion
        public DeviceType()
        {
            InitializeComponent();
            this.Refresh();
        }
        /// <summary>
        /// True between OnMouseEnter and OnMouseLeave. OnPaint reads it to choose the darker fill.
        /// </summary>
        private bool _mouse = false;

        protected override void OnPaint(PaintEventArgs e)
        {
            // a scales each RGB channel. For example, the default BackColor (76,83,90) becomes
            // (64,70,76) when hovered, because the byte cast truncates 64.6, 70.55 and 76.5.
            float a = 1.0f;
            if (_mouse)
            {
                a = 0.85f;
            }
            // FromArgb with three channels gives an opaque colour, so the hover fill never keeps
            // BackColor's alpha.
            Color c1 = Color.FromArgb((byte)(BackColor.R * a), (byte)(BackColor.G * a), (byte)(BackColor.B * a));
            System.Drawing.Brush b1 = new System.Drawing.SolidBrush(_mouse ? c1 : BackColor);
            e.Graphics.FillRectangle(b1, ClientRectangle);
             
            // Both null and empty text skip measuring and drawing. The background is still filled.
            if (Text != null && Text != "")
            {
                int spacing = 5;
                float txtx = 0;
                float txty = 0;

                // The measured size lets the switch centre the text or align it to the right or
                // bottom.
                SizeF size = e.Graphics.MeasureString(Text, Font);
                // Left and top cases use the 5-pixel spacing. Right and bottom cases subtract the
                // text size plus the spacing, and centre cases halve the leftover space. For
                // example, Width 153 with text 60 wide gives x = 46.5 for MiddleCenter and x = 88
                // for MiddleRight. Text wider than the control gets a negative offset and is
                // clipped.
                switch (this.TextAlign)
                {

                    case ContentAlignment.BottomCenter:
                        txtx = (Width - size.Width) * 0.5f;
                        txty = Height - size.Height - spacing;
                        break;
                    case ContentAlignment.BottomLeft:
                        txtx = spacing;
                        txty = Height - size.Height - spacing;
                        break;
                    case ContentAlignment.BottomRight:
                        txtx = Width - size.Width - spacing;
                        txty = Height - size.Height - spacing;
                        break;
                    case ContentAlignment.MiddleCenter:
                        txtx = (Width - size.Width) * 0.5f;
                        txty = (Height - size.Height) * 0.5f;
                        break;
                    case ContentAlignment.MiddleLeft:
                        txtx = spacing;
                        txty = (Height - size.Height) * 0.5f;
                        break;
                    case ContentAlignment.MiddleRight:
                        txtx = Width - size.Width - spacing;
                        txty = (Height - size.Height) * 0.5f;
                        break;
                    case ContentAlignment.TopCenter:
                        txtx = (Width - size.Width) * 0.5f;
                        txty = spacing;
                        break;
                    case ContentAlignment.TopLeft:
                        txtx = spacing;
                        txty = spacing;
                        break;
                    case ContentAlignment.TopRight:
                        txtx = Width - size.Width - spacing;
                        txty = spacing;
                        break;
                }
                // The fill brush variable is reused for the text colour.
                b1 = new System.Drawing.SolidBrush(this.ForeColor);
                e.Graphics.DrawString(this.Text, this.Font, b1, txtx, txty);
            }
        }
         

        protected override void OnMouseEnter(EventArgs e)
        {
            // The flag is set before Refresh, so the repaint sees the hover state.
            this._mouse = true;
            base.OnMouseEnter(e);
            this.Refresh();
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            this._mouse = false;
            base.OnMouseLeave(e);
            this.Refresh();
        }


        #region Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the control
            // itself.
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
            // DeviceType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(90)))));
            this.ForeColor = System.Drawing.Color.LightGray;
            this.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Font = new Font("楷体", 12, FontStyle.Regular, GraphicsUnit.Point, ((byte)134));
            this.Name = "DeviceType";
            this.Size = new System.Drawing.Size(153, 30);
         
            this.ResumeLayout(false);
        }

        #endregion
        #endregion
    }
}
