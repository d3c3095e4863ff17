/*
 * Chart frames for plots. PictureBoxOscope holds the layout (Boxer for the whole control, Curve
 * for the plot area) and the scale settings, and each setter raises ReLine. PictureBoxRatio and
 * PictureBoxFir each draw their own grid and labels. Their ReDraw caches the grid in lineImage and
 * draws it again only when ReLine is set or the size changed. It then copies the grid, draws the
 * caller's curve bitmap into the Curve area, swaps the copy in as BackgroundImage, and moves and
 * sizes the control to Boxer. Set must come first so Boxer has a size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SyveTro {
	public class PictureBoxRatio : PictureBoxOscope {
		static readonly int[] AxisX = { -20, -15, -10, -5, 0, 5, 10, 15, 20 };

		static readonly float[] points = { 0f, 0.25f, 0.5f, 0.75f, 1f };
		static readonly Color[] colors = {
			Color.FromArgb(28, 27, 23), Color.FromArgb(49, 49, 47), Color.FromArgb(35, 35, 35),
			Color.FromArgb(49, 49, 47), Color.FromArgb(28, 27, 23),
		};

		/// <summary>
		/// Defaults to ±20 in steps of 5 on both axes; setting XEn runs SetCurve, which lays out
		/// Curve and raises ReLine.
		/// </summary>
		public PictureBoxRatio() {
			ylMin = -20f;
			ylMax = 20f;
			yStep = 5f;
			axisMin = -20f;
			axisMax = 20f;
			XEn = true;
		}

		/// <summary>
		/// A zero-size Boxer makes the Bitmap constructor throw, so Set must have been called.
		/// curveImage is drawn unscaled at Curve's top-left corner, so it lines up when sized to
		/// Curve.
		/// </summary>
		public void ReDraw(Bitmap curveImage) {
			// A missing or resized grid bitmap is reallocated and forces ReLine.
			if( lineImage == null ){
				ReLine = true;
				lineImage = new Bitmap(Boxer.Width, Boxer.Height);
			}
			if( lineImage.Size != Boxer.Size ){
				ReLine = true;
				lineImage.Dispose();
				lineImage = new Bitmap(Boxer.Width, Boxer.Height);
			}
			if( ReLine ){
				ReLine = false;
				int stepY, stepA;

				Graphics lineGrap = Graphics.FromImage(lineImage);
				lineGrap.Clear(this.BackColor);

				ColorBlend UgBln = new ColorBlend();
				UgBln.Colors = colors;
				UgBln.Positions = points;
				Rectangle r = Curve;
				LinearGradientBrush Ug = new LinearGradientBrush(
					r, Color.Transparent, Color.Transparent, LinearGradientMode.Vertical);
				Ug.InterpolationColors = UgBln;
				lineGrap.FillRectangle(Ug, r);
				Ug.Dispose();
				
				Pen borderPen = new Pen(Color.FromArgb(76, 76, 76), 1.0f);

				if( Boder ){
					stepY = 0; stepA = 0;
					int right = Boxer.Width - 1;
					int bottom = Boxer.Height - 1;
					lineGrap.DrawLine(borderPen, stepY, stepA, right, stepA);
					lineGrap.DrawLine(borderPen, stepY, stepA, stepY, bottom);
					lineGrap.DrawLine(borderPen, right, bottom, right, stepA);
					lineGrap.DrawLine(borderPen, right, bottom, stepY, bottom);
				}

				stepY = Curve.Left; stepA = Curve.Top;
				int rightY = Curve.Right; int bottomY = Curve.Bottom;
				int haight = Curve.Height;
				// stepsY counts whole steps: ±20 with step 5 gives 8, so 9 rows are drawn at
				// integer pixels Curve.Top + height × i / 8.
				int stepsY = (int)((YLMax - YLMin) / YStep);

				SolidBrush brsText = new SolidBrush(Color.Gray);
				Font fontText = new Font("宋体", 9F,
					FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
				for( int i = 0; i <= stepsY; i++ ){
					lineGrap.DrawLine(borderPen, stepY, stepA + haight * i / stepsY, rightY, stepA + haight * i / stepsY);
					if( YLEn ){
						float value = YLMax - YStep * i;
						// Zero is shown with YLUnit; other values get a sign and no decimals, as
						// "+15" or "-5".
						string displayY = value == 0 ?
							string.Format("{0}{1}", value, YLUnit) :
							string.Format("{0:+#0;-#0}", value);
						SizeF sizef = lineGrap.MeasureString(displayY, fontText);
						PointF ps = new PointF(curve.X - 1 - sizef.Width, curve.Top + curve.Height * i / stepsY - sizef.Height * 0.5f);
						lineGrap.DrawString(displayY, fontText, brsText, ps);
					}
				}
				stepY = Curve.Left; stepA = Curve.Top;
				rightY = Curve.Right; bottomY = Curve.Bottom;
				lineGrap.DrawLine(borderPen, stepY, stepA, stepY, bottomY);
				lineGrap.DrawLine(borderPen, rightY, stepA, rightY, bottomY);

				for( int i = 0; i < AxisX.Length; i++ ){
					int value = (int)AxisX[i];
					if( value < axisMin || value > axisMax ) continue;
					// y holds an x position here: with -20 to 20 and a 400-px Curve, value 5 lands
					// 25 / 40 × 400 = 250 px right of Curve.Left, rounded by the + 0.5.
					int y = stepY + (int)((value - axisMin) / (axisMax - axisMin) * Curve.Width + 0.5);
					lineGrap.DrawLine(borderPen, y, stepA, y, bottomY);
					if( XEn ){
						string displayX = value == 0 ?
							string.Format("{0}dB", value) :
							string.Format("{0}", value);
						SizeF sizef = lineGrap.MeasureString(displayX, fontText);
						// Labels are centred under their line in the bottom TextHeigh band; only 0
						// carries "dB".
						y -= (int)(sizef.Width * 0.5);
						PointF ps = new Point(y, Boxer.Height - TextHeigh);
						lineGrap.DrawString(displayX, fontText, brsText, ps);
					}
				}
				borderPen.Dispose();
				brsText.Dispose();
			}
			// Cloning keeps the curve off the cached grid; the old BackgroundImage is disposed
			// only after the new one is assigned.
			backImage = lineImage.Clone() as Bitmap;
			Graphics graphics = Graphics.FromImage(backImage);
			graphics.SmoothingMode = SmoothingMode.HighSpeed;
			graphics.DrawImage(curveImage, Curve.Left, Curve.Top);
			graphics.Dispose();
			if( BackgroundImage != backImage ){
				Image image = BackgroundImage;
				BackgroundImage = backImage;
				if( image != null ) image.Dispose();
			}
			if( Location != Boxer.Location )
				Location = Boxer.Location;
			if( Size != Boxer.Size )
				Size = Boxer.Size;
			Refresh();
		}
	}

	public class PictureBoxFir : PictureBoxOscope {

		public PictureBoxFir() {
			ylMin = -1f;
			ylMax = 1f;
			yrMin = -180;
			yrMax = 180;
			axisMin = 0;
			axisMax = 10;
		}

		/// <summary>
		/// Same caching and compositing as PictureBoxRatio.ReDraw, but the frame is always drawn,
		/// rows are fixed at ten, both side scales are optional, and x labels are drawn without
		/// checking XEn.
		/// </summary>
		public void ReDraw(Bitmap curveImage) {
			if( lineImage == null ){
				ReLine = true;
				lineImage = new Bitmap(Boxer.Width, Boxer.Height);
			}
			if( lineImage.Size != Boxer.Size ){
				ReLine = true;
				lineImage.Dispose();
				lineImage = new Bitmap(Boxer.Width, Boxer.Height);
			}
			if( ReLine ){
				ReLine = false;

				Graphics lineGrap = Graphics.FromImage(lineImage);
				lineGrap.Clear(this.BackColor);

				float[] pos = { 0f, 0.25f, 0.5f, 0.75f, 1f };
				Color[] cols = {
					Color.FromArgb(28, 27, 23), Color.FromArgb(49, 49, 47), Color.FromArgb(35, 35, 35),
					Color.FromArgb(49, 49, 47), Color.FromArgb(28, 27, 23),
				};
				ColorBlend ugBln = new ColorBlend();
				ugBln.Colors = cols;
				ugBln.Positions = pos;
				Rectangle r = Curve;
				LinearGradientBrush Ug = new LinearGradientBrush(
					r, Color.Transparent, Color.Transparent, LinearGradientMode.Vertical);
				Ug.InterpolationColors = ugBln;
				lineGrap.FillRectangle(Ug, r);
				Ug.Dispose();

				int stepY;
				int stepA;
				Pen borderDash = new Pen(Color.FromArgb(76, 76, 76), 1.0f);
				stepY = 0; stepA = 0;
				int right = Boxer.Width - 1;
				int bottom = Boxer.Height - 1;
				lineGrap.DrawLine(borderDash, stepY, stepA, right, stepA);
				lineGrap.DrawLine(borderDash, stepY, stepA, stepY, bottom);
				lineGrap.DrawLine(borderDash, right, bottom, right, stepA);
				lineGrap.DrawLine(borderDash, right, bottom, stepY, bottom);

				// With a side scale enabled, row lines reach 5 px into that margin as ticks.
				stepY = Curve.Left - (YLEn ? 5 : 0);
				stepA = Curve.Top;
				int rightY = Curve.Right + (YREn ? 5 : 0);
				int bottomY = Curve.Bottom;
				int haight = Curve.Height;
				int stepsY = 10;

				SolidBrush brsText = new SolidBrush(Color.Gray);
				Font fontText = new Font("宋体", 9F,
					FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
				for( int i = 0; i <= stepsY; i++ ){
					lineGrap.DrawLine(borderDash, stepY, stepA + haight * i / stepsY,
						rightY, stepA + haight * i / stepsY);
					if( YLEn ){
						// Rows split the range into tenths, shown with up to three decimals: with
						// -1 to 1, row 3 reads 1 - 2 × 3 / 10 = 0.4.
						float value = YLMax - (YLMax-YLMin) * i / stepsY;
						string displayY = string.Format("{0:0.###}{1}", value, YLUnit); ;
						SizeF sizef = lineGrap.MeasureString(displayY, fontText);
						PointF ps = new PointF(TextWidth - sizef.Width, Curve.Top + haight * i / stepsY - sizef.Height * 0.5f);
						lineGrap.DrawString(displayY, fontText, brsText, ps);
					}
					if( YREn ){
						// Right labels are truncated to whole numbers: with -180 to 180, row 3 is
						// 180 - 360 × 3 / 10 = 72.
						float value = (int)(YRMax - (YRMax-YRMin) * i / stepsY);
						string displayY = string.Format("{0}{1}", value, YRUnit); ;
						SizeF sizef = lineGrap.MeasureString(displayY, fontText);
						PointF ps = new PointF(Boxer.Width - TextWidth, Curve.Top + haight * i / stepsY - sizef.Height * 0.5f);
						lineGrap.DrawString(displayY, fontText, brsText, ps);
					}
				}
				stepY = Curve.Left; stepA = Curve.Top;
				rightY = Curve.Right; bottomY = Curve.Bottom;
				lineGrap.DrawLine(borderDash, stepY, stepA, stepY, bottomY);
				lineGrap.DrawLine(borderDash, rightY, stepA, rightY, bottomY);

				// AxisAv is the number of x gridlines per unit. i runs over whole numbers from
				// AxisMin × AxisAv to AxisMax × AxisAv, and each line sits at i / AxisAv. With 0
				// to 10 and AxisAv 2, that is 21 lines at 0, 0.5, up to 10. The int casts truncate
				// toward zero, so bounds off that spacing are cut inward.
				int i2 = (int)(AxisMin * AxisAv);
				int i1 = (int)(AxisMax * AxisAv);
				for( int i = i2; i <= i1; i++ ){
					float value = (float)i / AxisAv;
					int y = stepY + (int)((value - AxisMin) / (AxisMax - AxisMin) * Curve.Width + 0.5);
					lineGrap.DrawLine(borderDash, y, stepA, y, bottomY);
					string displayX = string.Format("{0}{1}", value, AxisUnit);
					SizeF sizef = lineGrap.MeasureString(displayX, fontText);
					y = (int)(y - sizef.Width * 0.5);
					PointF ps = new Point(y, Boxer.Height - TextHeigh);
					lineGrap.DrawString(displayX, fontText, brsText, ps);
				}
				borderDash.Dispose();
				brsText.Dispose();
			}
			backImage = lineImage.Clone() as Bitmap;
			Graphics graphics = Graphics.FromImage(backImage);
			graphics.SmoothingMode = SmoothingMode.HighSpeed;
			graphics.DrawImage(curveImage, Curve.Left, Curve.Top);
			graphics.Dispose();
			if( BackgroundImage != backImage ){
				Image image = BackgroundImage;
				BackgroundImage = backImage;
				if( image != null ) image.Dispose();
			}
			if( Location != Boxer.Location )
				Location = Boxer.Location;
			if( Size != Boxer.Size )
				Size = Boxer.Size;
			Refresh();
		}
	}

	/// <summary>
	/// Chart frame: Boxer is the whole control, Curve the plot area inside the label margins.
	/// Subclasses draw the grid into lineImage once (while ReLine is set) and the curve over a copy.
	/// </summary>
	public class PictureBoxOscope : PictureBox {
		/// <summary>
		/// Backing fields: subclasses assign them directly, which does not raise ReLine, though a
		/// missing lineImage forces the first grid draw anyway.
		/// </summary>
		protected float ylMin = -1f, ylMax = 1f, yStep = 1f;
		protected float yrMin = -1f, yrMax = 1f;
		protected float axisMin = 0f, axisMax = 1f, axisAv = 1f;
		protected bool ylEn, yrEn, xEn = true, boder;
		protected string ylUnit, yrUnit, axisUnit;
		protected Rectangle curve;
		protected Bitmap lineImage;
		protected Bitmap backImage;
		protected int TextWidth = 40;
		protected int TextHeigh = 20;
		/// <summary>
		/// Set when the grid must be drawn again; every range, unit or switch setter sets it.
		/// </summary>
		public bool ReLine;
		/// <summary>
		/// Intended bounds of the control in its parent; only ReDraw copies them to Location and
		/// Size.
		/// </summary>
		public Rectangle Boxer;

		public Rectangle Curve { get { return curve; } }
		public float YLMin { get { return ylMin; } set { ylMin = value; ReLine = true; } }
		public float YLMax { get { return ylMax; } set { ylMax = value; ReLine = true; } }
		public float YStep { get { return yStep; } set { yStep = value; ReLine = true; } }
		public float YRMin { get { return yrMin; } set { yrMin = value; ReLine = true; } }
		public float YRMax { get { return yrMax; } set { yrMax = value; ReLine = true; } }
		public float AxisMin { get { return axisMin; } set { axisMin = value; ReLine = true; } }
		public float AxisMax { get { return axisMax; } set { axisMax = value; ReLine = true; } }
		public float AxisAv { get { return axisAv; } set { axisAv = value; ReLine = true; } }
		public string YLUnit { get { return ylUnit; } set { ylUnit = value; ReLine = true; } }
		public string YRUnit { get { return yrUnit; } set { yrUnit = value; ReLine = true; } }
		public string AxisUnit { get { return axisUnit; } set { axisUnit = value; ReLine = true; } }
		public bool Boder { get { return boder; } set { boder = value; ReLine = true; } }
		// The scale switches change the margins, so they lay out Curve again.
		public bool YLEn { get { return ylEn; } set { ylEn = value; SetCurve(); } }
		public bool YREn { get { return yrEn; } set { yrEn = value; SetCurve(); } }
		public bool XEn { get { return xEn; } set { xEn = value; SetCurve(); } }

		public PictureBoxOscope() {
			this.BackColor = UserColor.BackDefault;
		}

		/// <summary>
		/// Places the chart at p with size s; ReDraw moves and sizes the control to it.
		/// </summary>
		public void Set(Point p, Size s) {
			Boxer = new Rectangle(p, s);
			SetCurve();
		}

		/// <summary>
		/// The left and right margins hold the scales (TextWidth plus 5 px of tick), the bottom the
		/// axis labels; a side without a scale keeps 5 px.
		/// </summary>
		protected void SetCurve() {
			ReLine = true;
			// ReLine is raised before the size check, so a switch changed before Set still forces
			// a grid draw; with an empty Boxer, Curve keeps its old value.
			if( Boxer.Width <= 0 || Boxer.Height <= 0 ) return;
			int left = ylEn ? TextWidth + 5 : 5;
			int right = yrEn ? TextWidth + 5 : 5;
			int top = TextHeigh / 2;
			int bottom = TextHeigh;
			// A 400 × 200 Boxer with only the left scale gives left 45, right 5, top 10 and bottom
			// 20, so Curve is (45, 10, 350, 170). Max(1, …) keeps both sides at least 1 px,
			// because a LinearGradientBrush built on Curve rejects an empty rectangle.
			curve = new Rectangle(left, top,
				System.Math.Max(1, Boxer.Width - left - right),
				System.Math.Max(1, Boxer.Height - top - bottom));
		}
	}
}
