/*
 * Opens a text console for one device: the drop-down fills the text box from CmdList, and Send
 * writes the line to the HelperBase found for the product's io. Replies come back through that
 * helper's MessageEvent, which the constructor subscribes to and FormClosed unsubscribes from.
 * LogAppendText moves each append onto the UI thread, so both the Send echo and MessageProcess,
 * from any thread, can write the log.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Console of one scanned device (the scan list's Console item): sends a CmdList command, or
    /// one typed in, as a text line over the device's interface and shows the text it answers.
    /// </summary>
    public class FormConsole : Form
    {
        private delegate void SetTextCallback(string text);
        private readonly ProductBase product;
        private readonly HelperBase helper;
        private ComboBox comboBoxCmd;
        private TextBox textBoxCmd;
        private Button btnSend;
        private RichTextBox rtbLog;

        public FormConsole(ProductBase prod)
        {
            InitializeComponent();
            product = prod;
            Text = "Console " + prod.TextTwo;
            // The drop-down index is used directly to index CmdList.Commend, so Ident and Commend
            // must match entry for entry.
            comboBoxCmd.Items.AddRange(CmdList.Ident);
            // The interface hands on the text its devices send (M_DEBUG_STRING).
            helper = PublicVar.devices.Find(prod.io);
            // With no helper for prod.io the window still opens, but Send always returns false and
            // no text arrives.
            if (helper != null)
            {
                helper.MessageEvent += MessageProcess;
            }
        }

        private void ComboBoxCmd_SelectedIndexChanged(object sender, EventArgs e)
        {
            textBoxCmd.Text = CmdList.Commend[comboBoxCmd.SelectedIndex];
        }

        private void BtnSend_Click(object sender, EventArgs e)
        {
            Send(textBoxCmd.Text);
        }

        /// <summary>
        /// Sends one command line; false when it is empty or the interface is not open.
        /// </summary>
        public bool Send(string cmd)
        {
            if (string.IsNullOrWhiteSpace(cmd) || helper == null || !helper.IsOpened())
            {
                return false;
            }
            // The echo is logged before the send, so it shows even when helper.Send then returns
            // 0.
            LogAppendText("> " + cmd + "\n");
            // CR LF ends the line; Encoding.ASCII turns any non-ASCII character into '?'.
            return helper.Send(Encoding.ASCII.GetBytes(cmd + "\r\n"), product.ip) > 0;
        }

        /// <summary>
        /// Text from this device: its address, a space, then what it sent.
        /// </summary>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            string text = (msg as OneValueMessage<string>)?.value;
            // Other devices on the same interface send text with their own address as prefix, and
            // that text is skipped; Substring drops the address and its space.
            if (cmd == MSG_TYPE.M_DEBUG_STRING && text != null && text.StartsWith(product.ip + " "))
            {
                LogAppendText(text.Substring(product.ip.Length + 1));
            }
            return 0;
        }

        private void LogAppendText(string text)
        {
            // Stops appends that arrive after the window is disposed.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke queues the append without blocking the calling thread.
                BeginInvoke(new SetTextCallback(LogAppendText), text);
                return;
            }
            rtbLog.AppendText(text);
            rtbLog.ScrollToCaret();
        }

        private void FormConsole_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (helper != null)
            {
                // Without this the helper would keep calling MessageProcess on the closed form.
                helper.MessageEvent -= MessageProcess;
            }
        }

        private void InitializeComponent()
        {
            this.comboBoxCmd = new ComboBox();
            this.textBoxCmd = new TextBox();
            this.btnSend = new Button();
            this.rtbLog = new RichTextBox();
            this.SuspendLayout();
            this.comboBoxCmd.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCmd.Location = new Point(12, 12);
            this.comboBoxCmd.Name = "comboBoxCmd";
            this.comboBoxCmd.Size = new Size(140, 23);
            this.comboBoxCmd.TabIndex = 0;
            this.comboBoxCmd.SelectedIndexChanged += this.ComboBoxCmd_SelectedIndexChanged;
            this.textBoxCmd.Location = new Point(160, 12);
            this.textBoxCmd.Name = "textBoxCmd";
            this.textBoxCmd.Size = new Size(339, 23);
            this.textBoxCmd.TabIndex = 1;
            this.btnSend.Location = new Point(505, 11);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 25);
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "Send";
            this.btnSend.Click += this.BtnSend_Click;
            this.rtbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rtbLog.BackColor = Color.Black;
            this.rtbLog.BorderStyle = BorderStyle.None;
            this.rtbLog.ForeColor = Color.White;
            this.rtbLog.Location = new Point(12, 44);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new Size(568, 332);
            this.rtbLog.TabIndex = 3;
            this.AcceptButton = this.btnSend;
            this.ClientSize = new Size(592, 388);
            this.Controls.Add(this.comboBoxCmd);
            this.Controls.Add(this.textBoxCmd);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.rtbLog);
            this.Icon = PublicVar.Icon_Big;
            this.Name = "FormConsole";
            this.FormClosed += this.FormConsole_FormClosed;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
