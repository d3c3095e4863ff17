/*
 * Vertical fader control that paints a grooved track and a FaderX knob, and turns mouse drags and
 * Up/Down keys into a float value between Min and Max snapped to Step. Drawing is split into two
 * cached bitmaps. The track becomes BackgroundImage, and the knob, drawn on a transparent bitmap,
 * becomes Image. ReDraw rebuilds each bitmap only when it is missing, the wrong size, or flagged
 * by enReDrawBack or enReDrawMidd, so code that changes the look sets a flag before calling
 * ReDraw. User changes are reported with Code through ValueChanged, while setting Value from code
 * moves the knob silently.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SyveTro;

namespace SyveTro {
	public class PictureBoxFaderX : PictureBox {
		public int Code{ get; set; }
		/// <summary>
		/// InitializeComponent must run first: it creates Fader, sets the default range of -40 to 6
		/// in steps of 0.1, and sets MinimumSize, which ChangeSub checks before using Fader.
		/// </summary>
		public PictureBoxFaderX() {
			InitializeComponent();
			this.TabStop = true;
			ChangeSub();
		}

		#region  Size Region

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			ChangeSub();
			ReDraw();
		}
		protected int ColX, LinX1, LinX2, LinX3, StrX;
		protected bool suc;
		/// <summary>
		/// Centres the knob on ColX and, once Max &gt; Min, recomputes its Y. The Max &gt; Min
		/// check keeps SetFaderLocation from dividing by a zero range. While MinimumSize has a zero
		/// side the method does nothing.
		/// </summary>
		protected void ChangeSub() {
			if( this.MinimumSize.Width == 0 || this.MinimumSize.Height == 0)
				return;
			ColX = this.Width / 2;
			Fader.X = ColX - (Fader.Width / 2);
			if( Max > Min && value >= Min ){
				SetFaderLocation();
			}
		}
		#endregion

		#region  Paint Region

		private Bitmap BackImage;
		private Bitmap MiddImage;
		private FaderX Fader;

		/// <summary>
		/// Draws directly only until the first ReDraw has made BackImage; after that the base
		/// PictureBox painting shows the cached BackgroundImage and Image.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe) {
			base.OnPaint(pe);
			if( BackImage == null ){
				Graphics g = pe.Graphics;
				DrawBack(g);
				Fader.Draw(g);
			}
		}

		public float Value {
			get{
				return value;
			}
			// Out-of-range input is clamped, so 10 with Max 6 becomes 6. Only the knob layer is
			// flagged for redrawing, and ValueChanged is not raised.
			set{
				if( value > Max ) value = Max;
				if( value < Min ) value = Min;
				this.value = value;
				SetFaderLocation();
				enReDrawMidd = true;
				ReDraw();
			}
		}

		public float Max, Min, Step;

		/// <summary>
		/// Only flags the track for rebuilding: Value is neither re-clamped nor the knob moved
		/// until Value is set or the control is resized.
		/// </summary>
		public void SetMaxMin(float max, float min, float step) {
			Max = max;
			Min = min;
			Step = step;
			enReDrawBack = true;
		}

		private float value;
		bool enReDrawBack = false, enReDrawMidd = false;
		private void SetFaderLocation() {
			// m runs from 0 at Max to 1 at Min, so Max puts the knob at the top. With Max 6, Min
			// -40, Value -17 and 112 px of travel (Height minus Fader.Height), m is 0.5 and Y is
			// 56; the + 0.5f rounds to the nearest pixel.
			float m = (Max - Value) / (Max - Min);
			Fader.Y = (int)((this.Height - Fader.Height) * m + 0.5f);
		}

		/// <summary>
		/// Paints an 8-px bar, centred on ColX, from 20 px below the top to 20 px above the bottom.
		/// It has a left-to-right grey gradient, half-circle caps and a darker line on each edge.
		/// </summary>
		protected void DrawBack(Graphics backGrap) {
			backGrap.SmoothingMode = SmoothingMode.HighSpeed;
			backGrap.Clear(this.BackColor);
			int lin = 8;
			int top = 20, bot = this.Size.Height - 20;
			Color Color1 = Color.FromArgb(181, 181, 181);
			Color Color2 = Color.FromArgb(211, 211, 211);

			float[] UgPos = {0f, 1.0f};
			Color[] UgCol = {Color1, Color2};
			ColorBlend UgBln = new ColorBlend();
			UgBln.Colors = UgCol;
			UgBln.Positions = UgPos;

			Rectangle r = new Rectangle(ColX - lin / 2, top, lin, bot - top);
			LinearGradientBrush Ug = new LinearGradientBrush(r,
				Color.Transparent, Color.Transparent,
				LinearGradientMode.Horizontal);
			Ug.InterpolationColors = UgBln;
			backGrap.FillRectangle(Ug, r);

			r = new Rectangle(ColX - lin / 2, top - lin / 2, lin, lin);
			backGrap.FillPie(Ug, r, 180, 180);
			r = new Rectangle(ColX - lin / 2, bot - lin / 2, lin, lin);
			backGrap.FillPie(Ug, r, 0, 180);

			Color Color3 = Color.FromArgb(173, 173, 173);
			Color Color4 = Color.FromArgb(191, 191, 191);
			backGrap.DrawLine(new Pen(Color3), ColX - lin / 2, top, ColX - lin / 2, this.Size.Height - top);
			backGrap.DrawLine(new Pen(Color4), ColX + lin / 2, top, ColX + lin / 2, this.Size.Height - top);
		}

		/// <summary>
		/// 画一条带箭头的线
		/// </summary>
		/// <param name="graphics">目标 graphics</param>
		/// <param name="start">起始坐标</param>
		/// <param name="end">结束坐标</param>
		/// <param name="arrowSize">箭头大小</param>
		private void DrawArrow(Graphics graphics, Point start, Point end, int arrowSize) {
			Pen p = new Pen(Color.Black, 2.0f);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// 画主干线
			graphics.DrawLine(p, start, end);
			double l = Math.Atan2((end.Y - start.Y), (end.X - start.X));

			// 计算箭头坐标
			Point pointEnd = end;
			Point pointLeft = new Point((int)(pointEnd.X -
				arrowSize * Math.Sin(l - Math.PI / 6)),
				(int)(pointEnd.Y - arrowSize * Math.Cos(l - Math.PI / 6)));
			Point pointRight = new Point((int)(pointEnd.X -
				arrowSize * Math.Sin(l + Math.PI / 6)),
				(int)(pointEnd.Y - arrowSize * Math.Cos(l + Math.PI / 6)));

			// 画箭头
			graphics.DrawLine(p, pointEnd, pointLeft);
			graphics.DrawLine(p, pointEnd, pointRight);
		}

		/// <summary>
		/// Each layer is rebuilt only when it is missing, resized, or flagged, so a same-size layer
		/// is kept unless its flag is set first. Refresh then repaints at once.
		/// </summary>
		public void ReDraw() {
			if( BackImage == null || BackImage.Size != this.Size || enReDrawBack ){
				enReDrawBack = false;
				BackImage = new Bitmap(this.Width, this.Height);
				Graphics graph = Graphics.FromImage(BackImage);
				DrawBack(graph);
				graph.Dispose();
				if( this.BackgroundImage != null )
					this.BackgroundImage.Dispose();
				this.BackgroundImage = BackImage;
			}
			if( MiddImage == null || MiddImage.Size != this.Size || enReDrawMidd ){
				enReDrawMidd = false;
				MiddImage = new Bitmap(this.Width, this.Height);
				Graphics g = Graphics.FromImage(MiddImage);
				g.SmoothingMode = SmoothingMode.HighSpeed;
				g.Clear(Color.Transparent);
				Fader.Draw(g);
				g.Dispose();
				if( Image != null ) Image.Dispose();
				Image = MiddImage;
			}
			this.Refresh();
		}
		#endregion
		#region  Mouse Region

		protected bool Moving = false;
		protected bool CtrlDown = false;
		protected bool CursorHide = false;
		/// <summary>
		/// Drag origin captured at the press: the pointer's screen Y, the knob's Y, the client Y
		/// and the value.
		/// </summary>
		protected int CursorY, FadrY, DownY;
		protected float DownV;

		protected override void OnMouseEnter(EventArgs e) {
			Fader.FaderState1 = MouseState.Enter;
			enReDrawMidd = true;
			ReDraw();
		}

		protected override void OnMouseLeave(EventArgs e) {
			CtrlDown = false;
			Fader.FaderState1 = MouseState.None;
			enReDrawMidd = true;
			ReDraw();
		}

		/// <summary>
		/// A drag starts only with the left button on the knob. Ctrl held at that moment selects
		/// fine mode and hides the pointer until release or Ctrl up. Focus is taken so later Ctrl
		/// and arrow keys reach this control.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			Moving = false;
			if( e.Button != MouseButtons.Left ) return;
			if( Fader.Rectangle.Contains(e.Location) ){
				Moving = true;
				CursorY = Cursor.Position.Y;
				FadrY = Fader.Y;
				DownY = e.Y;
				DownV = value;
				this.Focus();
				CtrlDown = (ModifierKeys & Keys.Control ) == Keys.Control;
				if( CtrlDown ){
					CursorHide = true;
					Cursor.Hide();
				}
				Fader.FaderState1 = MouseState.Down;
				enReDrawMidd = true;
				ReDraw();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			if( !Moving ) {
				return;
			}
			float newval;
			if( !CtrlDown ){
				// Integer division makes the value move one Step per whole 10 px, downward
				// lowering it: dragging 25 px down with Step 0.1 gives DownV - 0.2.
				newval = DownV - (e.Y - DownY) / 10 * Step;
			}else{
				// In fine mode, 5 px of pointer movement equal one pixel of knob travel: with 112
				// px of travel and a range of 46, 5 px change the value by about 0.41.
				newval = DownV - (e.Y - DownY) / 5.0f / (this.Height - Fader.Height) * (Max - Min);
			}
			// Rounds to the nearest multiple of Step, with halves going away from zero, since the
			// int cast truncates: -17.26 / 0.1 = -172.6, minus 0.5 is -173.1, cast to -173, giving
			// -17.3.
			if( newval >= 0 ){
				newval = (int)(newval / Step + 0.5f) * Step;
			}else{
				newval = (int)(newval / Step - 0.5f) * Step;
			}
			if( newval > Max ) newval = Max;
			if( newval < Min ) newval = Min;
			if( value == newval ) return;
			value = newval;
			SetFaderLocation();
			// In fine mode, the origin and the pointer are moved by the knob's own movement, so
			// the next move is measured from where the knob now sits.
			if( CtrlDown ){
				DownV = newval;
				CursorY += Fader.Y - FadrY;
				DownY += Fader.Y - FadrY;
				FadrY = Fader.Y;
				Cursor.Position = new Point(Cursor.Position.X, CursorY);
			}
			Fader.FaderState1 = MouseState.Move;
			enReDrawBack = true;
			enReDrawMidd = true;
			ReDraw();
			if( ValueChanged!=null )
				ValueChanged(Code, newval);
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			Moving = false;
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			Moving = false;
			Fader.FaderState1 = Fader.Rectangle.Contains(e.Location) ? MouseState.Enter : MouseState.None;
			enReDrawMidd = true;
			if( CursorHide ){
				CursorHide = false;
				Cursor.Show();
			}
			ReDraw();
		}
		#endregion
		#region  Key Region
		/// <summary>
		/// Arrows, Shift and Ctrl are made input keys so they reach OnKeyDown instead of moving
		/// focus; only Up, Down and Ctrl are acted on there.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
			if ( e.KeyCode == Keys.Up )
				e.IsInputKey = true;
			if ( e.KeyCode == Keys.Down )
				e.IsInputKey = true;
			if ( e.KeyCode == Keys.Left )
				e.IsInputKey = true;
			if ( e.KeyCode == Keys.Right )
				e.IsInputKey = true;
			if ( e.KeyCode == Keys.ShiftKey )
				e.IsInputKey = true;
			if ( e.KeyCode == Keys.ControlKey )
				e.IsInputKey = true;
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			e.Handled = true;
			switch(e.KeyCode) {
			case Keys.ControlKey:
				e.Handled = true;
				if( !CtrlDown ){
					CtrlDown = true;
					if( Moving && !CursorHide ){
						CursorHide = true;
						Cursor.Hide();
					}
				}
				break;
			case Keys.Up:
			case Keys.Down:
				int newy = Fader.Y;
				if( e.KeyCode == Keys.Up ) newy--;
				if( e.KeyCode == Keys.Down ) newy++;
				if( newy < 0 ) newy = 0;
				if( newy > this.Height - Fader.Height ) newy = this.Height - Fader.Height;
				if( Fader.Y != newy ){
					Fader.Y = newy;
					enReDrawMidd = true;
					ReDraw();
				}
				// The inverse of SetFaderLocation, snapped to Step: with Max 6, Min -40 and 112 px
				// of travel, pixel 56 gives -17, step -170, value -17.0. Only a changed value is
				// stored and reported.
				float v = Max - (float)newy / (this.Height-Fader.Height) * (Max - Min);
				int step = (int)(v / Step + (v > 0 ? 0.5f : -0.5f));
				v = Step * step;
				if( value != v ){
					value = v;
					if( ValueChanged!=null )
						ValueChanged(Code, v);
				}
				break;
			default: break;
			}
		}
		
		protected override void OnKeyUp(KeyEventArgs e) {
			if( e.KeyCode == Keys.ControlKey ){
				e.Handled = true;
				CtrlDown = false;
				if( CursorHide ){
					CursorHide = false;
					Cursor.Show();
				}
			}
		}
		#endregion
		#region  Val Region
		/// <summary>
		/// Listeners get this control's Code with the value, so one handler can serve several
		/// faders.
		/// </summary>
		public delegate void ValueChangeDelegate(int code, float value);
		public ValueChangeDelegate ValueChanged;
		#endregion

		/// <summary>
		/// 单击动作执行完成后被调用。 
		/// </summary>
		/// <param name="e"> 一个 EventArgs，其中包含事件数据。 </param>
		protected override void OnClick (EventArgs e) {
			enReDrawBack = true;
			enReDrawMidd = true;
			ReDraw();
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			this.SuspendLayout();
			// 
			// PictureBoxFaderX
			// 
			this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.ForeColor = System.Drawing.Color.LightGray;
			this.Max = 6F;
			this.Min = -40F;
			this.Step = 0.1F;
			this.Fader = new SyveTro.FaderX();
			this.MinimumSize = new System.Drawing.Size(54, 152);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
