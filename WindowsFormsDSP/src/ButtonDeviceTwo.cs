/*
 * A device tile control that draws itself: a filled background, a one-pixel light blue frame while
 * Selected, the Text lines centred near the top and a colored bar along the bottom. Selected
 * repaints at once when it changes, while ImgColor only stores the bar color for the next paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace WindowsFormsDSP
{
    public class ButtonDeviceTwo : UserControl
    {
        /// <summary>
        /// 对象初始化
        /// </summary>
        public ButtonDeviceTwo()
            : base()
        {
            Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            Margin = new Padding(5);
            Size = new Size(150, 40);

            BackColor = Color.Black;
            ImgColor = Color.Black;
            ForeColor = Color.LightGray;

            this.DoubleBuffered = true;
        }

        private bool selected;
        public bool Selected
        {
            get { return selected; }
            set 
            {
                if (selected == value) { return; }
                selected = value;
                this.Refresh();
            }
        }
        public ProductBase product;

        private Color imgColor;
        /// <summary>
        /// Does not trigger a repaint; the new bar color shows the next time OnPaint runs, for
        /// example after Selected changes or Refresh is called.
        /// </summary>
        public Color ImgColor
        {
            get { return imgColor; }
            set
            {
                if (imgColor != value)
                {
                    imgColor = value;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // 重绘背景
            System.Drawing.Brush b = new SolidBrush(this.BackColor);
            e.Graphics.FillRectangle(b, this.ClientRectangle);

            if (Selected)
            {
                Pen p = new Pen(Color.FromArgb(168, 218, 252), 1);
                int left = 0;
                int top = 0;
                int right = this.Width - 1;
                int bottom = this.Height - 1;
                e.Graphics.DrawLine(p, left, top, right, top);
                e.Graphics.DrawLine(p, left, top, left, bottom);
                e.Graphics.DrawLine(p, right, bottom, right, top);
                e.Graphics.DrawLine(p, right, bottom, left, bottom);
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                b = new SolidBrush(this.ForeColor);
                // Each line is drawn on its own row: "A\r\nB" splits into "A\r" and "B", and the
                // carriage return is removed before measuring and centring.
                string[] strs = this.Text.Split('\n');
                for (int i = 0; i < strs.Length; i++)
                {
                    strs[i] = strs[i].Replace("\r", "");
                    SizeF size = e.Graphics.MeasureString(strs[i], this.Font);
                    float x = ((this.Width * 0.5f) - (size.Width * 0.5f));
                    float y = 5+this.Font.Height * i;
                    e.Graphics.DrawString(strs[i], this.Font, b, x, y);
                }
            }
            // The bar sits 6 pixels in from each side and 10 pixels above the bottom, 5 pixels
            // high; at the default 150 by 40 size it covers x 6 to 144 and y 30 to 35.
            b = new SolidBrush(ImgColor);
            RectangleF imagerect = new RectangleF
                (
                  6f,
                  this.Height - 10f,
                  this.Width - 12f,
                  5f
              );
            e.Graphics.FillRectangle(b, Rectangle.Round(imagerect));
        }

        /// <summary>
        /// Locks the bitmap as 32-bit ARGB, copies its pixels into an array with a stride of width
        /// times 4, replaces fully opaque white pixels with the given color, writes the array back
        /// and returns the same bitmap, or null for a null one.
        /// </summary>
        private Bitmap KiColorBalance(Bitmap bmp, Color color)
        {
            if (bmp == null) return null;
            //获取图像参数
            int w = bmp.Width;
            int h = bmp.Height;
            int stride = w * 4;
            int size = h * stride;//image size
            byte[] pixelValues = new byte[size];
            //将bitmap对象内容写入指定数组
            BitmapData bmData = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            IntPtr ptr = bmData.Scan0;
            Marshal.Copy(ptr, pixelValues, 0, size);
            //彩色平衡处理
            for (int i = 0; i < h; i++)
                for (int j = 0; j < w; j++)
                {
                    int p = (w * i + j) * 4;
                    // In memory each pixel is stored blue, green, red, alpha, so r1 holds blue and
                    // b1 red; the AND of all four equals 0xFF only when each byte is 0xFF.
                    int r1 = pixelValues[p];
                    int g1 = pixelValues[p + 1];
                    int b1 = pixelValues[p + 2];
                    int a1 = pixelValues[p + 3];
                    if ((a1 & b1 & g1 & r1) == 0xFF)
                    {
                        pixelValues[p + 3] = color.A;
                        pixelValues[p + 2] = color.R;
                        pixelValues[p + 1] = color.G;
                        pixelValues[p + 0] = color.B;
                    }
                }
            Marshal.Copy(pixelValues, 0, ptr, size); //bitmap 数据写入
            bmp.UnlockBits(bmData);//解锁图像数据
            return bmp;
        }

    }
}
