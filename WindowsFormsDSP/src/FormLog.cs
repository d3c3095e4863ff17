/*
 * A log window: text passed to LogAppendText, directly or via MessageProcess for two message
 * types, joins a buffer kept within 4096 characters and fills a read-only rich text box. Calls
 * from other threads are re-posted to the UI thread, and the clear button empties the buffer and
 * both boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
	public class FormLog : Form
	{
		private RichTextBox rtbLog;

		private Button btn_clr;

		private delegate void SetTextCallback(string text);

		private string textMult = "";

		private TextBox textBox;

		public FormLog()
		{
			this.InitializeComponent();
			this.rtbLog.Enabled = true;
			this.rtbLog.Visible = true;
			this.textBox.Enabled = false;
			this.textBox.Visible = false;
		}

		public void LogAppendText(string text)
		{

			// Text arriving while the form is hidden or disposed is dropped, not queued.
			if (this.IsDisposed || !this.Visible)
            {
				return;
			}

			if (this.InvokeRequired)
			{
				FormLog.SetTextCallback method = new FormLog.SetTextCallback(LogAppendText);
				// BeginInvoke reruns this method on the UI thread without blocking the caller.
				base.BeginInvoke(method, new object[]
				{
					text
				});
			}
			else
			{
				if (this.IsDisposed)
				{
					return;
				}
				if (!this.Visible)
				{
					return;
				}
				string text2 = this.textMult + text;
				// Whole leading lines are cut until 4096 characters or fewer remain; without a
				// usable newline the buffer is emptied.
				while (text2.Length > 4096)
				{
					int num = text2.IndexOf('\n') + 1;
					if (num > 0 && num < text2.Length)
					{
						text2 = text2.Substring(num);
					}
					else
					{
						text2 = "";
					}
				}
				this.textMult = text2;
				this.rtbLog.Text = text2;
				this.rtbLog.Select(this.rtbLog.TextLength, 0);
				this.rtbLog.ScrollToCaret();
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			this.textMult = "";
			this.rtbLog.Clear();
			this.textBox.Clear();
		}

		public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
		{
			switch (cmd)
			{
			case MSG_TYPE.Logout:
			case MSG_TYPE.SendBinData:
			{
				OneValueMessage<string> oneValueMessage = msg as OneValueMessage<string>;
				this.LogAppendText(oneValueMessage.value);
				break;
			}
			}
			return 0;
		}

		private void FormLog_Load(object sender, EventArgs e)
		{
			base.Icon = PublicVar.Icon_Big;
		}

		private void InitializeComponent()
		{
			this.rtbLog = new RichTextBox();
			this.btn_clr = new Button();
			this.textBox = new TextBox();
			base.SuspendLayout();
			this.rtbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.rtbLog.BackColor = Color.Black;
			this.rtbLog.BorderStyle = BorderStyle.None;
			this.rtbLog.Enabled = false;
			this.rtbLog.ForeColor = Color.White;
			this.rtbLog.Location = new Point(12, 35);
			this.rtbLog.MaxLength = 60000;
			this.rtbLog.Name = "rtbLog";
			this.rtbLog.ReadOnly = true;
			this.rtbLog.Size = new Size(568, 341);
			this.rtbLog.TabIndex = 5;
			this.rtbLog.Text = "";
			this.rtbLog.Visible = false;
			this.btn_clr.Location = new Point(505, 6);
			this.btn_clr.Name = "btn_clr";
			this.btn_clr.Size = new Size(75, 23);
			this.btn_clr.TabIndex = 6;
			this.btn_clr.Text = "清除";
			this.btn_clr.UseVisualStyleBackColor = true;
			this.btn_clr.Click += this.button1_Click;
			this.textBox.BackColor = Color.FromArgb(28, 27, 23);
			this.textBox.BorderStyle = BorderStyle.None;
			this.textBox.ForeColor = Color.White;
			this.textBox.Location = new Point(13, 35);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = ScrollBars.Vertical;
			this.textBox.Size = new Size(567, 341);
			this.textBox.TabIndex = 7;
			this.textBox.Text = "123\r\n456";
			this.BackColor = Color.Black;
			base.ClientSize = new Size(592, 388);
			base.Controls.Add(this.textBox);
			base.Controls.Add(this.btn_clr);
			base.Controls.Add(this.rtbLog);
			base.Name = "FormLog";
			this.Text = "数据包";
			base.Load += this.FormLog_Load;
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
