/*
 * Builds the main window and acts as the message hub: the workspace page, the scan and model side
 * forms, the option and log windows and every device or group page have their MessageEvent pointed
 * at MessageProcess. MessageProcess answers the clipboard and log messages at once on the calling
 * thread. Any other message is posted to the UI thread and then dispatched to the panels it
 * concerns. A device or group page is found again through the form reference stored on the product
 * or group, which ProductShow, GroupShow, ProductClose and ProductViews all read. COPY takes both
 * paths: the value is stored at once, and the pages are told about it later on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Main window: the scan list and the model list at the sides, a tab control in the middle
    /// with the workspace, one page per opened device and one per group. It routes the panels'
    /// messages and holds what COPY put on the clipboard.
    /// </summary>
    public class FormMain : Form, IBaseMsg
    {
        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip;
        private ToolStripMenuItem menuOption;
        /// <summary>
        /// Page 0 is the workspace; NewPage appends one page per opened device or group after it.
        /// </summary>
        private SyveTro.TabControlEx1 tabControlMain;

        private FormScan formScan;
        private FormType formType;
        private TabPageWork tabPageWork;
        private FormOption formOption;
        /// <summary>
        /// Exists only while the communication log option is on; the Option message creates it and
        /// closes it. MessageProcess reads it from other threads.
        /// </summary>
        private FormLog formLog;

        /// <summary>
        /// The last copied object; PAST and PAST_REQUEST hand it back in msg.value.
        /// </summary>
        private object clipboard;

        public FormMain()
        {
            InitializeComponent();
            Icon = PublicVar.Icon_Big;

            tabPageWork = new TabPageWork();
            tabPageWork.BackColor = Color.FromArgb(28, 27, 23);
            // Workspace messages come back into MessageProcess, so the workspace talks to the
            // other panels only through this router.
            tabPageWork.MessageEvent = MessageProcess;
            tabControlMain.TabPages.Add(tabPageWork);

            // The side windows stay child forms with their caption; their WndProc keeps them from
            // being dragged, and without a control box they cannot be closed.
            formScan = new FormScan();
            // A Form can be added to another control's Controls only when it is not top-level;
            // WinForms throws otherwise.
            formScan.TopLevel = false;
            formScan.ControlBox = false;
            formScan.Dock = DockStyle.Left;
            formScan.MessageEvent = MessageProcess;
            formType = new FormType();
            formType.TopLevel = false;
            formType.ControlBox = false;
            formType.Dock = DockStyle.Right;
            formType.MessageEvent = MessageProcess;

            // The last added control docks first, so the tab control fills what the others leave.
            this.Controls.Add(tabControlMain);
            this.Controls.Add(formScan);
            this.Controls.Add(formType);
            this.Controls.Add(menuStrip);
            // Child forms stay hidden until shown, even after being added to Controls.
            formScan.Show();
            formType.Show();

            // Sets the menu text for the current culture and passes the Language message on to the
            // workspace.
            ChangeLanguage();
        }

        private void ChangeLanguage()
        {
            menuOption.Text = Resource.Option;
            // Sent with a null P2P and a null message, so the workspace's Language handling must
            // not read either.
            tabPageWork.MessageProcess(null, MSG_TYPE.Language, null);
        }

        private void MenuOption_Click(object sender, EventArgs e)
        {
            OptionOpen();
        }

        private void OptionOpen()
        {
            if (formOption == null || formOption.IsDisposed)
            {
                formOption = new FormOption();
                formOption.MessageEvent = MessageProcess;
                // The >> binds looser than the subtraction, so this halves the size difference and
                // centres the option window. Example: a width of 1460 and an option width of 400
                // give (1060 >> 1) = 530 past the left edge. An option window wider than the main
                // window gives a negative offset.
                int x = this.Location.X + (Width - formOption.Width >> 1);
                int y = this.Location.Y + (Height - formOption.Height >> 1);
                formOption.Location = new Point(x, y);
                // Shown as an owned, modeless window, so it stays above the main window.
                formOption.Show(this);
            }
            // Reached both for a new window and for one that is already open, so a second click
            // only brings it to the front.
            formOption.Activate();
            // Stays disabled until an OptionOpen message without a true value re-enables it.
            menuOption.Enabled = false;
        }

        /// <summary>
        /// The forms inside the device and group pages.
        /// </summary>
        private List<FormBase> PageForms()
        {
            List<FormBase> list = new List<FormBase>();
            foreach (TabPage page in tabControlMain.TabPages)
            {
                // The workspace gets broadcasts through its own calls, so it is skipped here to
                // avoid a second delivery.
                if (page == tabPageWork) continue;
                foreach (Control c in page.Controls)
                {
                    FormBase f = c as FormBase;
                    // A page can still hold a form that has already been disposed, and such forms
                    // are left out.
                    if (f != null && !f.IsDisposed)
                    {
                        list.Add(f);
                    }
                }
            }
            return list;
        }

        private TabPage NewPage(string text)
        {
            TabPage page = new TabPage(text);
            page.BackColor = Color.FromArgb(28, 27, 23);
            page.Padding = new Padding(0);
            tabControlMain.TabPages.Add(page);
            // The page form takes the page's size when it is built.
            page.Size = tabControlMain.DisplayRectangle.Size;
            return page;
        }

        /// <summary>
        /// Opens the device's page, or brings it up when it is open already.
        /// </summary>
        private void ProductShow(ProductDspBase prod)
        {
            // The form stored on the product marks the device as open; a disposed one counts as
            // closed.
            if (prod.form != null && !prod.form.IsDisposed)
            {
                tabControlMain.SelectedTab = prod.form.Parent as TabPage;
                return;
            }
            // The serial number, unless the device has an alias of its own.
            string name = string.IsNullOrEmpty(prod.Alias) || prod.Alias == prod.AmpMode ? string.Format("{0}", prod.sn) : prod.Alias;
            TabPage page = NewPage(name);
            // Because prod is passed by ref, the form is stored below on whatever object the
            // constructor leaves in prod.
            FormDSP f = new FormDSP(ref prod, page);
            // ProductShow, ProductClose and ProductViews find the page through this reference.
            prod.form = f;
            f.MessageEvent = MessageProcess;
            f.Show();
            tabControlMain.SelectedTab = page;
        }

        private void GroupShow(GroupBase group)
        {
            if (group.form != null && !group.form.IsDisposed)
            {
                tabControlMain.SelectedTab = group.form.Parent as TabPage;
                return;
            }
            // A group's tab is captioned with its Ident.
            TabPage page = NewPage(group.Ident);
            FormGroup f = new FormGroup(ref group, page);
            group.form = f;
            f.MessageEvent = MessageProcess;
            f.Show();
            tabControlMain.SelectedTab = page;
        }

        private void ProductClose(ProductBase prod)
        {
            // A product with no open page is ignored, so a second delete of the same product
            // returns here.
            if (prod.form == null || prod.form.IsDisposed) return;
            // The page is read before the form is disposed, because disposing a control removes it
            // from its parent and clears Parent.
            TabPage page = prod.form.Parent as TabPage;
            prod.form.Dispose();
            prod.form = null;
            if (page != null)
            {
                // The page is removed from the tab control before it is disposed.
                tabControlMain.TabPages.Remove(page);
                page.Dispose();
            }
        }

        /// <summary>
        /// Hands a device message to the scan list, the workspace and the device's page.
        /// </summary>
        private void ProductViews(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // The scan list and the workspace get every device message; the device page gets it
            // only when it is open.
            formScan.MessageProcess(p, cmd, msg);
            tabPageWork.MessageProcess(p, cmd, msg);
            // Any other message type gives a null product, so only the two panels above are
            // reached.
            ProductBase prod = (msg as OneValueMessage<ProductBase>)?.value;
            FormBase f = prod?.form as FormBase;
            if (f != null && !f.IsDisposed)
            {
                f.MessageProcess(p, cmd, msg);
            }
        }

        /// <summary>
        /// Returns 0 on every path; the result carries no status.
        /// </summary>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // Answered on the caller's thread: the callers read msg.value right after the call.
            switch (cmd)
            {
                case MSG_TYPE.PAST:
                case MSG_TYPE.PAST_REQUEST:
                    // A PAST message of any other type gets nothing written and still returns 0.
                    OneValueMessage<object> past = msg as OneValueMessage<object>;
                    if (past != null)
                    {
                        past.value = clipboard;
                    }
                    return 0;
                case MSG_TYPE.COPY:
                    OneValueMessage<object> copy = msg as OneValueMessage<object>;
                    // A COPY of the wrong type stops here, without storing a value or telling the
                    // pages.
                    if (copy == null) return 0;
                    clipboard = copy.value;
                    // A stored COPY leaves the first switch and reaches the broadcast in the
                    // second switch, after a post to the UI thread if one is needed.
                    break;
                case MSG_TYPE.M_PACK_STRING:
                case MSG_TYPE.M_DEBUG_STRING:
                    // The field is copied to a local, because the UI thread can reset formLog
                    // between the check and the call.
                    FormLog log = formLog;
                    if (PublicVar.EnCommLog && log != null && !log.IsDisposed)
                    {
                        // FormLog marshals to its own thread.
                        log.MessageProcess(p, cmd == MSG_TYPE.M_PACK_STRING ? MSG_TYPE.SendBinData : MSG_TYPE.Logout, msg);
                    }
                    return 0;
            }
            // The rest touches controls: messages from the receive and scan threads go to the UI
            // thread.
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    // The post does not wait, so a background sender continues at once. The
                    // reposted call runs the first switch again, which for COPY stores the same
                    // value a second time.
                    BeginInvoke(new UserBaseMsgEvent(MessageProcess), p, cmd, msg);
                }
                return 0;
            }
            switch (cmd)
            {
                case MSG_TYPE.COPY:
                    // Tells the pages what the clipboard holds, so they enable Paste.
                    foreach (FormBase f in PageForms())
                    {
                        // Each page gets its own message with Main as the source, holding the
                        // value now in the clipboard.
                        f.MessageProcess(new P2P(MsgSource.Main), MSG_TYPE.COPY, new OneValueMessage<object>(clipboard));
                    }
                    break;
                case MSG_TYPE.Language:
                    // The culture is set before the panels refresh, so the Resource strings they
                    // read afterwards follow PublicVar.Language.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(PublicVar.Language);
                    ChangeLanguage();
                    // The order is the workspace through ChangeLanguage, then the scan list, the
                    // model list, the open option window and the device and group pages.
                    formScan.MessageProcess(p, cmd, msg);
                    formType.MessageProcess(p, cmd, msg);
                    if (formOption != null && !formOption.IsDisposed)
                    {
                        formOption.MessageProcess(p, cmd, msg);
                    }
                    foreach (FormBase f in PageForms())
                    {
                        f.MessageProcess(p, cmd, msg);
                    }
                    break;
                case MSG_TYPE.OptionOpen:
                    OneValueMessage<bool> open = msg as OneValueMessage<bool>;
                    // Only a true value opens the window; a false value or another message type
                    // only re-enables the menu.
                    if (open != null && open.value)
                    {
                        OptionOpen();
                    }
                    else
                    {
                        menuOption.Enabled = true;
                    }
                    break;
                case MSG_TYPE.Option:
                    // FormFunc's communication log flag opens or closes the log window.
                    if (PublicVar.EnCommLog)
                    {
                        // A window is created only when none is open, so repeated Option messages
                        // do not open a second log.
                        if (formLog == null || formLog.IsDisposed)
                        {
                            formLog = new FormLog();
                            formLog.Show();
                        }
                    }
                    else if (formLog != null)
                    {
                        formLog.Close();
                        // Clearing the field lets the log branch of the first switch skip logging
                        // and the next enable create a fresh window.
                        formLog = null;
                    }
                    break;
                case MSG_TYPE.SOCKET_STOP:
                    {
                        // The devices behind a stopped interface no longer answer.
                        string address = (msg as OneValueMessage<string>)?.value;
                        // Only devices on the stopped interface that are not yet marked Leave are
                        // changed, so each gets one PROD_LINE per stop.
                        foreach (ProductBase prod in PublicVar.products.FindAllScan())
                        {
                            if (prod.io == address && !prod.Leave)
                            {
                                prod.Leave = true;
                                // This call is already on the UI thread, so the views are updated
                                // directly instead of reposting.
                                ProductViews(new P2P(MsgSource.Main), MSG_TYPE.PROD_LINE, new OneValueMessage<ProductBase>(prod));
                            }
                        }
                        break;
                    }
                case MSG_TYPE.PROD_NEW:
                    // A newly found device is shown only in the scan list.
                    formScan.MessageProcess(p, cmd, msg);
                    break;
                case MSG_TYPE.PROD_LINE:
                case MSG_TYPE.M_PRODUCT_IDENT:
                    ProductViews(p, cmd, msg);
                    break;
                case MSG_TYPE.M_PRODUCT_SELECT:
                case MSG_TYPE.M_WORK_ADD:
                case MSG_TYPE.M_SCAN_DELTED:
                    // These messages concern only the workspace.
                    tabPageWork.MessageProcess(p, cmd, msg);
                    break;
                case MSG_TYPE.M_PRODUCT_SHOW:
                    // The match is on the message's generic type. A OneValueMessage<ProductBase>
                    // that holds a DSP device does not match and opens nothing.
                    if (msg is OneValueMessage<ProductDspBase> msgProd)
                    {
                        ProductShow(msgProd.value);
                    }
                    else if (msg is OneValueMessage<GroupBase> msgGroup)
                    {
                        GroupShow(msgGroup.value);
                    }
                    break;
                case MSG_TYPE.M_PRODUCT_DEL:
                    if (msg is OneValueMessage<ProductBase> msgDel)
                    {
                        ProductClose(msgDel.value);
                    }
                    break;
                case MSG_TYPE.M_SCAN_ENDS:
                    if (msg is OneValueMessage<string> msgEnds)
                    {
                        MessageBoxEx.Show(Bounds, msgEnds.value, Resource.Warning, MessageBoxIcon.Warning);
                    }
                    break;
                case MSG_TYPE.M_SCAN_SETTING:
                    // Only a ProductDspd opens the setting window; any other product is ignored.
                    if ((msg as OneValueMessage<ProductBase>)?.value is ProductDspd setting)
                    {
                        // Each message opens a new window, with no check for one already open.
                        new FormSetting(setting).Show(this);
                    }
                    break;
                case MSG_TYPE.M_SCAN_CONSOLE:
                    if (msg is OneValueMessage<ProductBase> console)
                    {
                        // As with settings, each message opens another console window.
                        new FormConsole(console.value).Show(this);
                    }
                    break;
            }
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only builds and styles the controls. The constructor adds them to the form in the order
        /// that docking needs.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuOption = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlMain = new SyveTro.TabControlEx1();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.menuStrip.ForeColor = System.Drawing.Color.White;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.menuOption });
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1460, 25);
            this.menuStrip.TabIndex = 0;
            // 
            // menuOption
            // 
            this.menuOption.Name = "menuOption";
            this.menuOption.Size = new System.Drawing.Size(60, 21);
            this.menuOption.Text = "Option";
            this.menuOption.Click += new System.EventHandler(this.MenuOption_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.BorderColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.tabControlMain.HeaderBackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.tabControlMain.HeadSelectedBackColor = System.Drawing.Color.Green;
            this.tabControlMain.HeadSelectedBorderColor = System.Drawing.Color.DarkGray;
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.ItemSize = new System.Drawing.Size(120, 25);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.TabIndex = 1;
            // 
            // FormMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.ClientSize = new System.Drawing.Size(1460, 700);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WindowsFormsDSP";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
