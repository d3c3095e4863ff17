/*
 * Shows a top-most modal dialog in place of the standard message box, in one of two layouts. One
 * layout is text beside an optional system icon with up to three buttons. The other is text above
 * a list of radio options, where checking one closes the dialog with OK and stores its index in
 * SelectOption. Each constructor builds the designer controls, fills and sizes them, then centres
 * the form on the static Rect or on the screen under the cursor. The Load handler focuses the
 * default button among those actually in use, and the static Show overloads construct, optionally
 * re-centre and show the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace WindowsFormsDSP {
	public class MessageBoxEx : Form {
		/// <summary>
		/// Shared by every instance and read only during construction; a rectangle whose Left and
		/// Top are both 0 means centre on the screen that holds the mouse pointer.
		/// </summary>
		public static Rectangle Rect;

		/// <summary>
		/// Filled by SetBtn as button1, button2, button3 and pruned in the Load handler to the
		/// buttons given a DialogResult, so default-button positions count only buttons in use.
		/// </summary>
		List<Button> listBtn;
		Button btnFocus;
		/// <summary>
		/// Kept until Load, because the button list is only pruned there and the default position
		/// is resolved against the pruned list.
		/// </summary>
		MessageBoxDefaultButton _def_btn;

		List<RadioButton> rbs;
		FlowLayoutPanel flow;

		private Button button1;
		private Button button2;
		private Button button3;
		private Panel panel;
		private Label label;
		private PictureBox pictureBox;

		public MessageBoxEx() {
			InitializeComponent();
		}

		/// <summary>
		/// 默认值
		/// </summary>
		public int SelectOption= -1;

		/// <summary>
		/// 初始化对话框
		/// </summary>
		/// <param name="text">提示文本</param>
		/// <param name="boxicon">显示图标</param>
		/// <param name="btns">显示的按钮</param>
		/// <param name="def_btn">默认按钮</param>
		public MessageBoxEx(string text, string caption, MessageBoxIcon boxicon=MessageBoxIcon.None, MessageBoxButtons btns=MessageBoxButtons.OK, MessageBoxDefaultButton def_btn=MessageBoxDefaultButton.Button1) {
			InitializeComponent();

			TopMost = true;

			Font = new Font("Courier New", 12);
			Text = caption;
			label.Font = new Font("Courier New", 12);
			label.Text = text;

			_def_btn = def_btn;

			// SetIcon must run before ChangeSize, which lays out according to whether
			// pictureBox.Image is null, and sizing must come before ChangeLocation because
			// centring uses the final Width and Height.
			SetIcon(boxicon);
			SetBtn(btns, def_btn);
			ChangeSize();
			ChangeLocation(Rect);
		}

		/// <summary>
		/// 初始化对话框
		/// </summary>
		/// <param name="text">提示文本</param>
		/// <param name="boxicon">显示图标</param>
		/// <param name="btns">显示的按钮</param>
		/// <param name="def_btn">默认按钮</param>
		public MessageBoxEx(string text, string[] texts, string caption, MessageBoxIcon boxicon=MessageBoxIcon.None, MessageBoxButtons btns=MessageBoxButtons.OK, MessageBoxDefaultButton def_btn=MessageBoxDefaultButton.Button1) {
			InitializeComponent();
			TopMost = true;

			Font = new Font("Courier New", 12);
			Text = caption;
			label.Font = new Font("Courier New", 12);
			label.Text = text;

			// The label moves from the scrolling panel onto the form itself and the panel is
			// dropped, so the option list can sit below the text.
			panel.Controls.Remove(label);
			Controls.Remove(panel);
			Controls.Add(label);

			flow = new FlowLayoutPanel();
			flow.SuspendLayout();
			flow.FlowDirection = FlowDirection.TopDown;

			rbs = new List<RadioButton>();
			// One auto-sized radio button per option text, none checked, so a click on any option
			// checks it and raises CheckedChanged.
			for(int i=0; i<texts.Length; i++) {
				RadioButton rb = new RadioButton();
				rb.Text = texts[i];
				rb.Checked = false;
				rb.AutoSize = true;
				rb.CheckedChanged += CheckedChanged;
				rbs.Add(rb);
				flow.Controls.Add(rb);
			}

			flow.AutoSize = true;
			flow.ResumeLayout();
			Controls.Add(flow);
			

			_def_btn = def_btn;

			SetIcon(boxicon);
			SetBtn(btns, def_btn);
			ChangeSize_FlowPanel();
			ChangeLocation(Rect);
		}

		/// <summary>
		/// Error, Stop, Warning and Information share values with Hand, Exclamation and Asterisk,
		/// so these cases cover them; a null Image is what ChangeSize reads as no icon.
		/// </summary>
		void SetIcon(MessageBoxIcon boxIcon) {
			switch(boxIcon) {
			case MessageBoxIcon.None:
				pictureBox.Image = null; break;
			case MessageBoxIcon.Hand: pictureBox.Image = SystemIcons.Error.ToBitmap(); break;
			case MessageBoxIcon.Question: pictureBox.Image = SystemIcons.Question.ToBitmap(); break;
			case MessageBoxIcon.Exclamation: pictureBox.Image = SystemIcons.Warning.ToBitmap(); break;
			case MessageBoxIcon.Asterisk: pictureBox.Image = SystemIcons.Information.ToBitmap(); break;
			}
		}

		/// <summary>
		/// Buttons fill from the right: button3 is always used, button2 for two-button sets and
		/// button1 only for three. Unused buttons are hidden and keep DialogResult None, which is
		/// how the Load handler drops them. Three-button sets widen the form to 340×200.
		/// </summary>
		void SetBtn(MessageBoxButtons boxBtn, MessageBoxDefaultButton defaultBtn) {
			listBtn = new List<Button>() { button1, button2, button3 };

			switch(boxBtn) {
			case MessageBoxButtons.OK:
				button1.Visible = false;
				button2.Visible = false;
				button3.Text = Resource.OK;
				button3.DialogResult = DialogResult.OK;
				break;
			case MessageBoxButtons.OKCancel:
				button1.Visible = false;
				button2.Text = Resource.OK;
				button2.DialogResult = DialogResult.OK;
				button3.Text = Resource.Cancel;
				button3.DialogResult = DialogResult.Cancel;
				break;
			case MessageBoxButtons.AbortRetryIgnore:
				button1.Text = Resource.Abort;
				button1.DialogResult = DialogResult.Abort;
				button2.Text = Resource.Retry;
				button2.DialogResult = DialogResult.Retry;
				button3.Text = Resource.Ignore;
				button3.DialogResult = DialogResult.Ignore;
				Size = new Size(340, 200);
				break;
			case MessageBoxButtons.YesNoCancel:
				button1.Text = Resource.Yes;
				button1.DialogResult = DialogResult.Yes;
				button2.Text = Resource.No;
				button2.DialogResult = DialogResult.No;
				button3.Text = Resource.Cancel;
				button3.DialogResult = DialogResult.Cancel;
				Size = new Size(340, 200);
				break;
			case MessageBoxButtons.YesNo:
				button1.Visible = false;
				button2.Text = Resource.Yes;
				button2.DialogResult = DialogResult.Yes;
				button3.Text = Resource.No;
				button3.DialogResult = DialogResult.No;
				break;
			case MessageBoxButtons.RetryCancel:
				button1.Visible = false;
				button2.Text = Resource.Retry;
				button2.DialogResult = DialogResult.Retry;
				button3.Text = Resource.Cancel;
				button3.DialogResult = DialogResult.Cancel;
				break;
			}
		}

		void ChangeSize() {
			if(pictureBox.Image == null) {//如果没有图标，则取消图标
				// Without an icon the panel moves left to the icon's X and grows by 56, the gap
				// between the designer positions of pictureBox (10) and panel (66), so its right
				// edge stays put.
				int x = pictureBox.Location.X;
				int y = panel.Location.Y;
				panel.Location = new Point(x, y);
				panel.Width += 56;
				pictureBox.Visible = false;
				Controls.Remove(pictureBox);
			} else {
				pictureBox.Size = pictureBox.Image.Size;
				int x = pictureBox.Location.X;
				// Centres the icon against the panel: a 32-pixel icon, a 120-pixel panel and a top
				// of 5 give (88 >> 1) + 5 = 49.
				int y = ((panel.Height - pictureBox.Height)>>1) + pictureBox.Location.Y;
				pictureBox.Location = new Point(x, y);
			}

			int new_x = label.Left;
			int new_y = label.Top;
			// The label is centred vertically only when it is more than 10 pixels shorter than the
			// panel; e.g. label 16 and panel 120 give a top of 52, while taller text keeps its
			// position.
			if(label.Height + 10 < panel.Height) {
				new_y = (panel.Height - label.Height) >> 1;
			}
			Log(string.Format("Label W:{0} H:{1}", label.Width, label.Height));
			label.Location = new Point(new_x, new_y);
		}

		/// <summary>
		/// Layout for the option list: the icon is always removed and the height is the list's
		/// height plus 150. rbs[0] is read here, so an empty texts array makes this throw.
		/// </summary>
		void ChangeSize_FlowPanel() {
			Controls.Remove(pictureBox);

			Size = new Size(250, flow.Height + 150);

			Console.WriteLine(string.Format("flow:{0}", flow.Size));
			Console.WriteLine(string.Format("rb:{0}", rbs[0].Size));

			label.Location = new Point(20, 10);
			flow.Location = new Point(20, 35);
		}

		void ChangeLocation(int x, int y) {
			Location = new Point(x, y);
		}

		void ChangeLocation(Rectangle rect) {
			if(rect.Left == 0 && rect.Top == 0) {
				rect = Screen.FromPoint(new Point(Control.MousePosition.X, Control.MousePosition.Y)).Bounds;
			}

			// Centres the form in rect using halving shifts; e.g. a 1920×1080 screen at the origin
			// and a 340×200 form give (790, 440).
			int x = rect.X + ((rect.Width - Width) >> 1);
			int y = rect.Top + ((rect.Height - Height) >> 1);
			Location = new Point(x, y);
		}

		private void MessageBoxEx_KeyDown(object sender, KeyEventArgs e) {
			Log(e.KeyCode.ToString());
			// KeyPreview is set, so Ctrl+C reaches the form even when a button has focus; it
			// copies the message text, and a clipboard failure is caught rather than propagated.
			if(e.KeyCode == Keys.C && e.Modifiers == Keys.Control) {
				try {
					Clipboard.SetText(label.Text);
				} catch(Exception er) {
					Log(er.Message);
				}
				Log("Ctrl+C");
			}
		}

		private void MessageBoxEx_Load(object sender, EventArgs e) {
			Icon = PublicVar.Icon_Big;

			// Hidden buttons never got a DialogResult, so removing them leaves only the visible
			// ones in left-to-right order; e.g. for OKCancel the list is [button2, button3] and
			// Button2 focuses Cancel.
			listBtn.RemoveAll(b => b.DialogResult == DialogResult.None);

			// Falls back to button3, the rightmost and always-used button, when the requested
			// position is beyond the visible count, such as Button3 with only two buttons.
			btnFocus = button3;

			switch(_def_btn) {
			case MessageBoxDefaultButton.Button1:
				if(listBtn.Count >= 1) btnFocus = listBtn[0];
				break;
			case MessageBoxDefaultButton.Button2:
				if(listBtn.Count >= 2) btnFocus = listBtn[1];
				break;
			case MessageBoxDefaultButton.Button3:
				if(listBtn.Count >= 3) btnFocus = listBtn[2];
				break;
			}

			// The focus call is posted so it runs after the Load handler has returned and the form
			// is being shown.
			BeginInvoke(new MethodInvoker(() => {
				btnFocus.Focus();
			}));
		}

		private void label_Paint(object sender, PaintEventArgs e) {

		}

		void CheckedChanged(object sender, EventArgs e) {
			if(sender is RadioButton rb) {
				if(rb.Checked) {
					// Only the radio being checked acts. Its index is found by text, so with
					// duplicate texts the first match wins; e.g. options A, B, A with the third
					// chosen give 0. Setting DialogResult closes the modal dialog.
					SelectOption = rbs.FindIndex(a => a.Text.Equals(rb.Text));

					DialogResult = DialogResult.OK;
				}
			}
		}

		void Log(string txt) {

		}

		public static void Show(string text) {
			MessageBoxEx box = new MessageBoxEx(text, "", MessageBoxIcon.None, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
			// Passing default(Rectangle) re-centres on the screen under the mouse, whatever Rect
			// holds.
			box.ChangeLocation(default(Rectangle));
			box.TopMost = true;
			box.ShowDialog();
		}

		public static DialogResult Show(string text, string captoin, MessageBoxButtons btns) {
			// Keeps the position the constructor computed from Rect and returns the DialogResult
			// of the button pressed.
			MessageBoxEx box = new MessageBoxEx(text, captoin, MessageBoxIcon.None, btns, MessageBoxDefaultButton.Button1);
			box.TopMost = true;
			return box.ShowDialog();
		}

		public static void Show(Rectangle rect, string text, string caption) {
			MessageBoxEx box = new MessageBoxEx(text, caption, MessageBoxIcon.None, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
			box.ChangeLocation(rect);
			box.TopMost = true;
			box.ShowDialog();
		}

		public static DialogResult Show(Rectangle rect, string text, string captoin, MessageBoxButtons btns) {
			MessageBoxEx box = new MessageBoxEx(text, captoin, MessageBoxIcon.None, btns, MessageBoxDefaultButton.Button1);
			// The rect overloads re-centre inside the given rectangle after construction; a rect
			// whose Left and Top are both 0 again means the screen under the mouse.
			box.ChangeLocation(rect);
			box.TopMost = true;
			return box.ShowDialog();
		}

		public static DialogResult Show(Rectangle rect, string text, string captoin, MessageBoxButtons btns, MessageBoxIcon icon) {
			MessageBoxEx box = new MessageBoxEx(text, captoin, icon, btns, MessageBoxDefaultButton.Button1);
			box.ChangeLocation(rect);
			box.TopMost = true;
			return box.ShowDialog();
		}

		public static DialogResult Show(Rectangle rect, string text, string captoin, MessageBoxIcon icon) {
			MessageBoxEx box = new MessageBoxEx(text, captoin, icon, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
			box.ChangeLocation(rect);
			box.TopMost = true;
			return box.ShowDialog();
		}

		/// <summary>
		/// Designer layout: three flat buttons anchored bottom-right at x 3, 116 and 226, an
		/// auto-scrolling panel holding the label beside a 50×50 icon box, and a fixed-border form
		/// limited to sizes from 320×200 to 800×600.
		/// </summary>
		private void InitializeComponent() {
			button3 = new Button();
			button1 = new Button();
			panel = new Panel();
			label = new Label();
			pictureBox = new PictureBox();
			button2 = new Button();
			panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
			SuspendLayout();
			// button3
			button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button3.BackColor = Color.DimGray;
			button3.FlatAppearance.BorderColor = Color.FromArgb(76, 83, 90);
			button3.FlatAppearance.BorderSize = 0;
			button3.FlatStyle = FlatStyle.Flat;
			button3.Font = new Font("微软雅黑", 10.5f);
			button3.ForeColor = Color.LightGray;
			button3.Location = new Point(226, 135);
			button3.Margin = new Padding(5);
			button3.Name = "button3";
			button3.Size = new Size(75, 30);
			button3.TabIndex = 12;
			button3.Text = "Cancel";
			button3.UseVisualStyleBackColor = false;
			// button1
			button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button1.BackColor = Color.DimGray;
			button1.FlatAppearance.BorderColor = Color.FromArgb(76, 83, 90);
			button1.FlatAppearance.BorderSize = 0;
			button1.FlatStyle = FlatStyle.Flat;
			button1.Font = new Font("微软雅黑", 10.5f);
			button1.ForeColor = Color.LightGray;
			button1.Location = new Point(3, 135);
			button1.Margin = new Padding(5);
			button1.Name = "button1";
			button1.Size = new Size(75, 30);
			button1.TabIndex = 10;
			button1.Text = "Yes";
			button1.UseVisualStyleBackColor = false;
			// panel
			panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			panel.AutoScroll = true;
			panel.AutoSize = true;
			panel.Controls.Add(label);
			panel.Location = new Point(66, 5);
			panel.MaximumSize = new Size(771, 520);
			panel.MinimumSize = new Size(235, 120);
			panel.Name = "panel";
			panel.Size = new Size(235, 120);
			panel.TabIndex = 8;
			// label
			label.AutoSize = true;
			label.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
			label.Location = new Point(5, 5);
			label.Margin = new Padding(3);
			label.Name = "label";
			label.Size = new Size(56, 16);
			label.TabIndex = 0;
			label.Text = "label1";
			label.Paint += new PaintEventHandler(label_Paint);
			// pictureBox
			pictureBox.Location = new Point(10, 5);
			pictureBox.Name = "pictureBox";
			pictureBox.Size = new Size(50, 50);
			pictureBox.TabIndex = 9;
			pictureBox.TabStop = false;
			// button2
			button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button2.BackColor = Color.DimGray;
			button2.FlatAppearance.BorderColor = Color.FromArgb(76, 83, 90);
			button2.FlatAppearance.BorderSize = 0;
			button2.FlatStyle = FlatStyle.Flat;
			button2.Font = new Font("微软雅黑", 10.5f);
			button2.ForeColor = Color.LightGray;
			button2.Location = new Point(116, 135);
			button2.Margin = new Padding(5);
			button2.Name = "button2";
			button2.Size = new Size(75, 30);
			button2.TabIndex = 11;
			button2.Text = "No";
			button2.UseVisualStyleBackColor = false;
			// MessageBoxEx
			AutoScaleMode = AutoScaleMode.None;
			AutoSize = true;
			BackColor = Color.FromArgb(63, 63, 63);
			ClientSize = new Size(304, 162);
			Controls.Add(button2);
			Controls.Add(pictureBox);
			Controls.Add(panel);
			Controls.Add(button1);
			Controls.Add(button3);
			Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
			ForeColor = Color.LightGray;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			KeyPreview = true;
			MaximizeBox = false;
			MaximumSize = new Size(800, 600);
			MinimizeBox = false;
			MinimumSize = new Size(320, 200);
			Name = "MessageBoxEx";
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			Load += new EventHandler(MessageBoxEx_Load);
			KeyDown += new KeyEventHandler(MessageBoxEx_KeyDown);
			panel.ResumeLayout(false);
			panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
