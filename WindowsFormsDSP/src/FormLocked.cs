/*
 * Lets the user choose which parts of a DSPD device's parameters (route, input signal, input EQ,
 * output EQ, RMS limiter, peak limiter, damp) are locked per channel, behind an optional password.
 * Set must be called first: it binds the product and copies its live Locked block into the working
 * copy lockedValue. If that copy has Key set, only the password prompt is shown; otherwise
 * EnterEdit lays out the checkbox grid. CheckPassWord compares a CRC16 of the typed text with the
 * stored CRC before calling EnterEdit. Checkbox edits go into lockedValue, and only BtnOk_Click
 * writes them back to the live block and refreshes the owning FormDSP.
 */
namespace WindowsFormsDSP
{
	using SyveTro;
	using DPAM_SDK;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;
	using WindowsFormsDSP.UserMessage;

	public class FormLocked : FormBase
	{
		private ProductDspBase product;

		/// <summary>
		/// Live lock block inside the product's parameter area; it is written only in BtnOk_Click,
		/// so cancelling leaves it untouched.
		/// </summary>
		private Locked locked;

		/// <summary>
		/// Working copy that the checkboxes edit.
		/// </summary>
		private Locked lockedValue;

		/// <summary>
		/// Decides which checkboxes apply: mixer, calibration, channel counts and per-output damp.
		/// </summary>
		private ModePara modePara;

		/// <summary>
		/// Offset added to each grid checkbox's TabIndex; GetChecked subtracts it to recover the
		/// box's grid cell.
		/// </summary>
		private int TableIndexStart = 100;

		/// <summary>
		/// One column per CbName entry; the grid holds ColNum * 4 = 24 boxes, one row per channel.
		/// </summary>
		private int ColNum = 6;

		private string[] CbName = new string[]
		{
			"Route",
			"InPEQ",
			"OutPEQ",
			"RmsLimiter",
			"PeakLimiter",
			"Damp"
		};

		private List<CheckBox> listCb = new List<CheckBox>();

		/// <summary>
		/// Gates CheckedChanged so that programmatic Checked assignments do not rebuild
		/// lockedValue; it stays false until EnterEdit has filled the boxes.
		/// </summary>
		private bool EnCheckedChangeEvent;

		private FormPassWord formPass;

		private IContainer components = null;

		private Label label1;

		private Label label2;

		private Label label3;

		private Label label4;

		private Label label6;

		private Button btnLocked;

		private Button btnUnLock;

		private TextBox textBoxPassWord;

		private Button btnSetPassword;

		private Button btnYes;

		private Button btnEnter;

		private Button btnNo;

		private TextBox textBoxNote;

		private Label label5;

		private CheckBox checkBoxShort;

		private TextBox textBoxError;

		public FormLocked()
		{
			this.InitializeComponent();
			// Box i sits at row i / 6 and column i % 6; for example, i = 8 gives row 1, column 2,
			// position (315, 150), name "cbOutPEQ2" and text "CH2".
			for (int i = 0; i < this.ColNum * 4; i++)
			{
				CheckBox checkBox = new CheckBox();
				checkBox.Font = new Font("黑体", 12f);
				int num = i / this.ColNum;
				int num2 = i % this.ColNum;
				int x = 65 + num2 * 125;
				int y = 100 + num * 50;
				checkBox.Location = new Point(x, y);
				checkBox.TabIndex = this.TableIndexStart + i;
				checkBox.Name = "cb" + this.CbName[num2] + (num + 1).ToString();
				checkBox.Text = "CH" + (num + 1).ToString();
				checkBox.Size = new Size(70, 20);
				// Hidden until EnterEdit decides which boxes apply to this device.
				checkBox.Visible = false;
				checkBox.CheckedChanged += this.CheckedChanged;
				base.Controls.Add(checkBox);
				this.listCb.Add(checkBox);
			}
		}

		public void Set(ProductDspBase prod)
		{
			this.product = prod;
			// Only DSPD is handled; any other class throws before locked or lockedValue is
			// assigned.
			if (this.product.DspClass == DspClass.DSPD)
			{
				this.locked = ((ProductDspd)this.product).paraArea.locked;
				this.modePara = ((ProductDspd)this.product).paraArea.modePara;
				this.lockedValue = new DspdLocked();
			}
			else
			{
				throw new Exception(string.Format("未能处理的DSP型号:{0}", this.product.DspClass));
			}
			this.lockedValue.Set(this.locked);
			// A set Key means a password protects editing, so only the note, password box and
			// Enter button are shown.
			if (this.lockedValue.Key)
			{
				this.label1.Visible = false;
				this.label2.Visible = false;
				this.label3.Visible = false;
				this.label4.Visible = false;
				this.label5.Visible = false;
				this.label6.Visible = false;
				this.btnLocked.Visible = false;
				this.btnUnLock.Visible = false;
				this.btnSetPassword.Visible = false;
				this.btnYes.Visible = false;
				this.btnNo.Visible = false;
				this.checkBoxShort.Visible = false;
				this.textBoxNote.Visible = true;
				this.textBoxPassWord.Visible = true;
				this.btnEnter.Visible = true;
				this.textBoxError.Visible = false;
			}
			else
			{
				this.EnterEdit();
			}
			this.ChangeLanguage();
		}

		private void CheckedChanged(object sender, EventArgs e)
		{
			if (this.EnCheckedChangeEvent)
			{
				this.GetChecked();
			}
		}

		/// <summary>
		/// Rebuilds lockedValue from the visible boxes only; hidden boxes leave their values
		/// untouched. Key is recomputed as "a password CRC is stored".
		/// </summary>
		private void GetChecked()
		{
			this.lockedValue.Key = (this.lockedValue.pwcrc > 0);
			this.lockedValue.shortUnLock = this.checkBoxShort.Checked;
			foreach (CheckBox checkBox in this.listCb)
			{
				// TabIndex is decoded back to a grid cell; for example, 109 gives index 9, row 1,
				// column 3, so SetRms(1, flag) is called.
				int num = checkBox.TabIndex - this.TableIndexStart;
				int num2 = num / this.ColNum;
				int num3 = num % this.ColNum;
				if (checkBox.Visible)
				{
					bool flag = checkBox.Checked;
					switch (num3)
					{
					// In column 0 only rows 0 and 1 carry a meaning (Route and Signal); EnterEdit
					// never shows rows 2 and 3 of this column.
					case 0:
						if (num2 == 0)
						{
							this.lockedValue.Route = flag;
						}
						else if (num2 == 1)
						{
							this.lockedValue.Signal = flag;
						}
						break;
					case 1:
						this.lockedValue.SetInEQ(num2, flag);
						break;
					case 2:
						this.lockedValue.SetOutEQ(num2, flag);
						break;
					case 3:
						this.lockedValue.SetRms(num2, flag);
						break;
					case 4:
						this.lockedValue.SetPeak(num2, flag);
						break;
					case 5:
						this.lockedValue.SetDamp(num2, flag);
						break;
					}
				}
			}
		}

		private void EnterEdit()
		{
			this.textBoxNote.Visible = false;
			this.textBoxPassWord.Visible = false;
			this.btnEnter.Visible = false;
			this.textBoxError.Visible = false;
			this.label2.Visible = true;
			this.label3.Visible = true;
			this.label4.Visible = true;
			this.label5.Visible = true;
			this.checkBoxShort.Visible = true;
			this.checkBoxShort.Checked = this.lockedValue.shortUnLock;
			this.btnLocked.Visible = true;
			this.btnUnLock.Visible = true;
			this.btnSetPassword.Visible = true;
			this.btnYes.Visible = true;
			this.btnNo.Visible = true;
			bool flag = false;
			bool flag2 = false;
			this.lockedValue.shortUnLock = false;
			for (int i = 0; i < this.listCb.Count; i++)
			{
				CheckBox checkBox = this.listCb[i];
				int num = i / this.ColNum;
				int num2 = i % this.ColNum;
				// Route needs a mixer and Signal needs calibration. Input EQ rows are limited by
				// CountIntMid, and output columns by CountOutPut; with CountOutPut 2, only rows 0
				// and 1 appear. Damp also needs that output's damp block.
				if (num2 == 0 && num == 0 && this.modePara.mixer != null)
				{
					checkBox.Checked = this.lockedValue.Route;
					checkBox.Visible = true;
					checkBox.Text = Resource.Router;
					flag2 = true;
				}
				if (num2 == 0 && num == 1 && this.modePara.calibration != null)
				{
					checkBox.Checked = this.lockedValue.Signal;
					checkBox.Visible = true;
					checkBox.Text = Resource.IntputSignal;
					flag2 = true;
				}
				if (num2 == 1 && num < this.modePara.CountIntMid)
				{
					checkBox.Checked = this.lockedValue.GetIntEQ(num);
					checkBox.Visible = true;
				}
				if (num2 == 2 && num < this.modePara.CountOutPut)
				{
					checkBox.Checked = this.lockedValue.GetOutEQ(num);
					checkBox.Visible = true;
				}
				if (num2 == 3 && num < this.modePara.CountOutPut)
				{
					checkBox.Checked = this.lockedValue.GetRmsl(num);
					checkBox.Visible = true;
				}
				if (num2 == 4 && num < this.modePara.CountOutPut)
				{
					checkBox.Checked = this.lockedValue.GetPeak(num);
					checkBox.Visible = true;
				}
				if (num2 == 5 && num < this.modePara.CountOutPut && this.modePara.OutPutPart[num].damp != null)
				{
					checkBox.Checked = this.lockedValue.GetDamp(num);
					checkBox.Visible = true;
					flag = true;
				}
			}
			// Copies the checkbox state back, so that lockedValue.shortUnLock matches what is
			// displayed.
			this.lockedValue.shortUnLock = this.checkBoxShort.Checked;
			// Each column heading appears only if at least one box under it became visible.
			if (flag2)
			{
				this.label1.Visible = true;
			}
			if (flag)
			{
				this.label6.Visible = true;
			}
			this.EnCheckedChangeEvent = true;
		}

		private void BtnLocked_Click(object sender, EventArgs e)
		{
			// Events are off during the bulk set, so lockedValue is only updated when BtnOk_Click
			// calls GetChecked.
			this.EnCheckedChangeEvent = false;
			foreach (CheckBox checkBox in this.listCb)
			{
				checkBox.Checked = true;
			}
			this.EnCheckedChangeEvent = true;
		}

		private void BtnUnLock_Click(object sender, EventArgs e)
		{
			this.EnCheckedChangeEvent = false;
			foreach (CheckBox checkBox in this.listCb)
			{
				checkBox.Checked = false;
			}
			this.EnCheckedChangeEvent = true;
		}

		private void BtnOk_Click(object sender, EventArgs e)
		{
			// GetChecked runs here to capture the bulk buttons and checkBoxShort, which has no
			// CheckedChanged hook, before the copy goes to the live block.
			this.GetChecked();
			this.locked.Set(this.lockedValue);
			((FormDSP)this.product.form).UpLock();
			base.Close();
			base.Dispose();
		}

		private void btnNo_Click(object sender, EventArgs e)
		{
			base.Close();
			base.Dispose();
		}

		private void BtnSetPassword_Click(object sender, EventArgs e)
		{
			if (this.formPass == null || this.formPass.IsDisposed)
			{
				this.formPass = new FormPassWord();
			}
			Form form = (Form)this.TopLevelControl;
			// Centres the dialog over the top-level form; >> 1 halves the gap. For example, a form
			// 800 wide at X = 100 with a 300-wide dialog gives (500 >> 1) + 100 = 350.
			int x = (form.Width - this.formPass.Width >> 1) + form.Location.X;
			int y = (form.Height - this.formPass.Height >> 1) + form.Location.Y;
			this.formPass.Location = new Point(x, y);
			// Passes the current CRC only when a key is active, otherwise 0, and registers SetKey
			// as the callback.
			this.formPass.Set((ushort)(this.lockedValue.Key ? this.lockedValue.pwcrc : 0), new DelSetKey(this.SetKey));
			this.formPass.ShowDialog();
		}

		/// <summary>
		/// Can be invoked from another thread, so it marshals to the UI thread; it only stores the
		/// CRC in the working copy.
		/// </summary>
		private void SetKey(ushort value)
		{
			if (base.InvokeRequired)
			{
				DelSetKey method = new DelSetKey(SetKey);
				base.Invoke(method, new object[]
				{
					value
				});
			}
			else
			{
				this.lockedValue.pwcrc = value;
			}
		}

		private void CheckPassWord()
		{
			byte[] bytes = Encoding.UTF8.GetBytes(this.textBoxPassWord.Text);
			// Checks against the live block's CRC, so a password newly set in this dialog takes
			// effect only after OK saves it. On a mismatch the text is cleared and the error line
			// is shown.
			if (CRC.CRC16_1021(0, bytes, 0, bytes.Length) == this.locked.pwcrc)
			{
				this.EnterEdit();
			}
			else
			{
				this.textBoxPassWord.Text = "";
				this.textBoxError.Visible = true;
			}
		}

		private void btnEnter_Click(object sender, EventArgs e)
		{
			this.CheckPassWord();
		}

		private void textBoxPassWord_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Marks the key as handled so the Return press is consumed here after triggering
				// the check.
				e.Handled = true;
				this.CheckPassWord();
			}
		}

		private void ChangeLanguage()
		{
			// Sets the UI culture so Resource lookups return the selected language; column
			// headings replace spaces with line breaks so they wrap under narrow columns.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(PublicVar.Language);
			this.Text = Resource.Locking;
			this.label1.Text = Resource.Router;
			this.label2.Text = Resource.IntputEqualizer.Replace(' ', '\n');
			this.label3.Text = Resource.OutputEqualizer.Replace(' ', '\n');
			this.label4.Text = Resource.LimiterRms.Replace(' ', '\n');
			this.label5.Text = Resource.LimiterPeak.Replace(' ', '\n');
			this.label6.Text = Resource.Damp;
			this.textBoxNote.Text = Resource.EditVerify;
			this.btnEnter.Text = Resource.Yes;
			this.checkBoxShort.Text = Resource.TemporaryUnlock;
			this.btnLocked.Text = Resource.AllLocked;
			this.btnUnLock.Text = Resource.AllUnlock;
			this.btnSetPassword.Text = Resource.PasswordSet;
			this.btnYes.Text = Resource.Yes;
			this.btnNo.Text = Resource.Cancel;
			this.textBoxError.Text = Resource.TryAgain;
		}

		public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
		{
			// Only the Language message is acted on; every message returns 0.
			switch (cmd)
			{
			case MSG_TYPE.Language:
				this.ChangeLanguage();
				break;
			}
			return 0;
		}

		private void FormLocked_Paint(object sender, PaintEventArgs e)
		{
			using (Pen pen = new Pen(Color.White, 3f))
			{
				// Draws a 3-pixel white frame just inside the form bounds.
				Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
				e.Graphics.DrawRectangle(pen, rect);
			}
		}

		private void FormLocked_Load(object sender, EventArgs e)
		{
			this.DoubleBuffered = true;
			// Adds a paint handler that draws a white 3-pixel border plus a sunken 3D edge;
			// Invalidate forces an immediate repaint with it.
			this.Paint += delegate (object s, PaintEventArgs pe)
			{
				ControlPaint.DrawBorder(pe.Graphics, this.ClientRectangle, Color.White, 3, ButtonBorderStyle.Solid, Color.White, 3, ButtonBorderStyle.Solid, Color.White, 3, ButtonBorderStyle.Solid, Color.White, 3, ButtonBorderStyle.Solid);
                Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
                ControlPaint.DrawBorder3D(pe.Graphics, rect, Border3DStyle.Sunken);
			};

            this.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The heading labels sit at x = 50 + 125 * column, which lines up with
		/// the checkbox grid the constructor adds after this runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.label4 = new Label();
			this.label6 = new Label();
			this.btnLocked = new Button();
			this.btnUnLock = new Button();
			this.textBoxPassWord = new TextBox();
			this.btnSetPassword = new Button();
			this.btnYes = new Button();
			this.btnEnter = new Button();
			this.btnNo = new Button();
			this.textBoxNote = new TextBox();
			this.label5 = new Label();
			this.checkBoxShort = new CheckBox();
			this.textBoxError = new TextBox();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label1.ForeColor = Color.LightGray;
			this.label1.Location = new Point(50, 50);
			this.label1.Name = "label1";
			this.label1.Size = new Size(72, 16);
			this.label1.TabIndex = 26;
			this.label1.Text = "信号路由";
			this.label1.Visible = false;
			this.label2.AutoSize = true;
			this.label2.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label2.ForeColor = Color.LightGray;
			this.label2.Location = new Point(175, 50);
			this.label2.Name = "label2";
			this.label2.Size = new Size(72, 16);
			this.label2.TabIndex = 27;
			this.label2.Text = "输入均衡";
			this.label2.Visible = false;
			this.label3.AutoSize = true;
			this.label3.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label3.ForeColor = Color.LightGray;
			this.label3.Location = new Point(300, 50);
			this.label3.Name = "label3";
			this.label3.Size = new Size(72, 16);
			this.label3.TabIndex = 28;
			this.label3.Text = "输出均衡";
			this.label3.Visible = false;
			this.label4.AutoSize = true;
			this.label4.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label4.ForeColor = Color.LightGray;
			this.label4.Location = new Point(425, 50);
			this.label4.Name = "label4";
			this.label4.Size = new Size(80, 16);
			this.label4.TabIndex = 29;
			this.label4.Text = "RMS限幅器";
			this.label4.Visible = false;
			this.label6.AutoSize = true;
			this.label6.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label6.ForeColor = Color.LightGray;
			this.label6.Location = new Point(675, 50);
			this.label6.Name = "label6";
			this.label6.Size = new Size(72, 16);
			this.label6.TabIndex = 30;
			this.label6.Text = "阻尼控制";
			this.label6.Visible = false;
			this.btnLocked.BackColor = Color.FromArgb(76, 83, 95);
			this.btnLocked.FlatAppearance.BorderSize = 0;
			this.btnLocked.FlatStyle = FlatStyle.Flat;
			this.btnLocked.Font = new Font("黑体", 9.25f);
			this.btnLocked.ForeColor = Color.LightGray;
			this.btnLocked.Location = new Point(186, 525);
			this.btnLocked.Name = "btnLocked";
			this.btnLocked.Size = new Size(100, 25);
			this.btnLocked.TabIndex = 31;
			this.btnLocked.Text = "全部锁定";
			this.btnLocked.UseVisualStyleBackColor = false;
			this.btnLocked.Click += this.BtnLocked_Click;
			this.btnUnLock.BackColor = Color.FromArgb(76, 83, 95);
			this.btnUnLock.FlatAppearance.BorderSize = 0;
			this.btnUnLock.FlatStyle = FlatStyle.Flat;
			this.btnUnLock.Font = new Font("黑体", 9.25f);
			this.btnUnLock.ForeColor = Color.LightGray;
			this.btnUnLock.Location = new Point(303, 525);
			this.btnUnLock.Name = "btnUnLock";
			this.btnUnLock.Size = new Size(100, 25);
			this.btnUnLock.TabIndex = 32;
			this.btnUnLock.Text = "全部解锁";
			this.btnUnLock.UseVisualStyleBackColor = false;
			this.btnUnLock.Click += this.BtnUnLock_Click;
			this.textBoxPassWord.BackColor = Color.FromArgb(76, 83, 95);
			this.textBoxPassWord.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxPassWord.ForeColor = Color.LightGray;
			this.textBoxPassWord.Location = new Point(331, 227);
			this.textBoxPassWord.Name = "textBoxPassWord";
			this.textBoxPassWord.PasswordChar = '*';
			this.textBoxPassWord.Size = new Size(109, 21);
			this.textBoxPassWord.TabIndex = 33;
			this.textBoxPassWord.KeyDown += this.textBoxPassWord_KeyDown;
			this.btnSetPassword.BackColor = Color.FromArgb(76, 83, 95);
			this.btnSetPassword.FlatAppearance.BorderSize = 0;
			this.btnSetPassword.FlatStyle = FlatStyle.Flat;
			this.btnSetPassword.Font = new Font("黑体", 9.25f);
			this.btnSetPassword.ForeColor = Color.LightGray;
			this.btnSetPassword.Location = new Point(420, 525);
			this.btnSetPassword.Name = "btnSetPassword";
			this.btnSetPassword.Size = new Size(100, 25);
			this.btnSetPassword.TabIndex = 35;
			this.btnSetPassword.Text = "设定密码";
			this.btnSetPassword.UseVisualStyleBackColor = false;
			this.btnSetPassword.Click += this.BtnSetPassword_Click;
			this.btnYes.BackColor = Color.FromArgb(76, 83, 95);
			this.btnYes.FlatAppearance.BorderSize = 0;
			this.btnYes.FlatStyle = FlatStyle.Flat;
			this.btnYes.Font = new Font("黑体", 9.25f);
			this.btnYes.ForeColor = Color.LightGray;
			this.btnYes.Location = new Point(537, 525);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new Size(100, 25);
			this.btnYes.TabIndex = 36;
			this.btnYes.Text = "确定";
			this.btnYes.UseVisualStyleBackColor = false;
			this.btnYes.Click += this.BtnOk_Click;
			this.btnEnter.BackColor = Color.FromArgb(76, 83, 95);
			this.btnEnter.FlatAppearance.BorderSize = 0;
			this.btnEnter.FlatStyle = FlatStyle.Flat;
			this.btnEnter.Font = new Font("黑体", 11.25f);
			this.btnEnter.ForeColor = Color.LightGray;
			this.btnEnter.Location = new Point(331, 270);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.Size = new Size(109, 25);
			this.btnEnter.TabIndex = 37;
			this.btnEnter.Text = "确定";
			this.btnEnter.UseVisualStyleBackColor = false;
			this.btnEnter.Click += this.btnEnter_Click;
			this.btnNo.BackColor = Color.FromArgb(76, 83, 95);
			this.btnNo.FlatAppearance.BorderSize = 0;
			this.btnNo.FlatStyle = FlatStyle.Flat;
			this.btnNo.Font = new Font("黑体", 9.25f);
			this.btnNo.ForeColor = Color.LightGray;
			this.btnNo.Location = new Point(654, 525);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new Size(100, 25);
			this.btnNo.TabIndex = 38;
			this.btnNo.Text = "取消";
			this.btnNo.UseVisualStyleBackColor = false;
			this.btnNo.Click += this.btnNo_Click;
			this.textBoxNote.BackColor = Color.FromArgb(28, 27, 23);
			this.textBoxNote.BorderStyle = BorderStyle.None;
			this.textBoxNote.Font = new Font("黑体", 13f);
			this.textBoxNote.ForeColor = Color.LightGray;
			this.textBoxNote.Location = new Point(185, 185);
			this.textBoxNote.Name = "textBoxNote";
			this.textBoxNote.ReadOnly = true;
			this.textBoxNote.Size = new Size(400, 20);
			this.textBoxNote.TabIndex = 41;
			this.textBoxNote.Text = "进入编辑模式需要验证密码";
			this.textBoxNote.TextAlign = HorizontalAlignment.Center;
			this.label5.AutoSize = true;
			this.label5.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.label5.ForeColor = Color.LightGray;
			this.label5.Location = new Point(550, 50);
			this.label5.Name = "label5";
			this.label5.Size = new Size(88, 16);
			this.label5.TabIndex = 42;
			this.label5.Text = "峰值限幅器";
			this.label5.Visible = false;
			this.checkBoxShort.AutoSize = true;
			this.checkBoxShort.Font = new Font("黑体", 12f);
			this.checkBoxShort.Location = new Point(20, 527);
			this.checkBoxShort.Name = "checkBoxShort";
			this.checkBoxShort.Size = new Size(91, 20);
			this.checkBoxShort.TabIndex = 44;
			this.checkBoxShort.Text = "临时解锁";
			this.checkBoxShort.UseVisualStyleBackColor = true;
			this.textBoxError.BackColor = Color.FromArgb(28, 27, 23);
			this.textBoxError.BorderStyle = BorderStyle.None;
			this.textBoxError.Font = new Font("黑体", 13f);
			this.textBoxError.ForeColor = Color.Red;
			this.textBoxError.Location = new Point(185, 320);
			this.textBoxError.Name = "textBoxError";
			this.textBoxError.ReadOnly = true;
			this.textBoxError.Size = new Size(400, 20);
			this.textBoxError.TabIndex = 45;
			this.textBoxError.Text = "密码错误，请重新输入";
			this.textBoxError.TextAlign = HorizontalAlignment.Center;
			base.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(28, 27, 23);
			base.ClientSize = new Size(784, 562);
			base.Controls.Add(this.textBoxError);
			base.Controls.Add(this.checkBoxShort);
			base.Controls.Add(this.label5);
			base.Controls.Add(this.textBoxNote);
			base.Controls.Add(this.btnNo);
			base.Controls.Add(this.btnEnter);
			base.Controls.Add(this.btnYes);
			base.Controls.Add(this.btnSetPassword);
			base.Controls.Add(this.textBoxPassWord);
			base.Controls.Add(this.btnUnLock);
			base.Controls.Add(this.btnLocked);
			base.Controls.Add(this.label6);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			this.ForeColor = Color.LightGray;
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FormLocked";
			base.StartPosition = FormStartPosition.Manual;
			this.Text = "FormLocked";
			base.Load += this.FormLocked_Load;
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
