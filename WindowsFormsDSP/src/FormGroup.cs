/*
 * Hosts one device group as a borderless child form that fills its container, with one inner tab
 * for each template part the group actually has. The constructor builds these pages through
 * FuncPage.Create, and each page's form raises its messages to this form's MessageProcess.
 * MessageProcess then passes a message up through MessageEvent, down to every page, or to the page
 * whose part matches the sender. BusyShow and BusyHide may be called from any thread and switch
 * between the overlay and the tab control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Page of a device group, put inside a TabPage like FormDSP: one tab (FuncPage) for each part
    /// of the group's template. Its pages talk to the main window through it (clipboard, import),
    /// and StorePreset covers it with the busy overlay until the devices have answered.
    /// </summary>
    public class FormGroup : FormBase
    {
        /// <summary>
        /// Candidate parts in a fixed order. Each created page is added to the tab control as it is
        /// built, so this order is also the tab order.
        /// </summary>
        private static readonly MsgSource[] Parts =
        {
            MsgSource.IntEnvPEQ, MsgSource.IntMidPEQ, MsgSource.OutPrePEQ, MsgSource.OutPreMRP,
            MsgSource.OutPutPEQ, MsgSource.OutPutDEQ, MsgSource.Limit
        };
        private GroupBase group;
        /// <summary>
        /// Holds only the parts that produced a page, so a lookup by MsgSource must allow for a
        /// missing key.
        /// </summary>
        private readonly Dictionary<MsgSource, FuncPage> pages = new Dictionary<MsgSource, FuncPage>();
        private SyveTro.TabControlEx1 tabControlGroup;
        /// <summary>
        /// Makes repeated BusyShow or BusyHide calls in the same state do nothing.
        /// </summary>
        private bool Busy;
        private TransparentPanel transparent;

        public FormGroup(ref GroupBase group, Control parent)
        {
            // Must run first. It creates tabControlGroup and adds it to this form, and FuncPage
            // wires each page's form to the tab control's parent, which therefore must already be
            // this form.
            InitializeComponent();
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            this.Parent = parent;
            this.Parent.Controls.Add(this);
            this.Dock = DockStyle.Fill;
            this.ClientSize = parent.Size;
            this.Text = group.Ident;
            // The tab control sits at (-4, -2), so growing it by 8 by 6 makes it reach 4 pixels
            // past the right and bottom edges. A 1051 by 630 client area gives 1059 by 636.
            tabControlGroup.Size = this.ClientSize + new Size(8, 6);
            this.group = group;
            foreach (MsgSource part in Parts)
            {
                FuncPage page = FuncPage.Create(tabControlGroup, group, part);
                // Create returns null when the group lacks the part, and then no tab is added.
                if (page != null)
                {
                    pages.Add(part, page);
                }
            }
        }

        public void BusyShow()
        {
            if (InvokeRequired)
            {
                // Re-enters on the UI thread and waits for it to finish, since controls may only
                // be touched there.
                Invoke(new MethodInvoker(BusyShow));
                return;
            }
            if (Busy) return;
            Busy = true;
            // The overlay is built once, sized from the form at that moment, and reused on later
            // calls. A 1051 by 630 form gives a 1041 by 592 panel.
            if (transparent == null)
            {
                transparent = new TransparentPanel();
                transparent.Opacity = 225;
                transparent.Text = "Device Busy";
                transparent.Font = new Font("Utsaah", 100, FontStyle.Bold);
                transparent.Size = new Size(this.Width - 10, this.Height - 30 - 8);
                transparent.Location = new Point(0, 0);
                this.Controls.Add(transparent);
            }
            transparent.BringToFront();
            transparent.Visible = true;
            tabControlGroup.Visible = false;
            // Repaints at once instead of waiting for the message loop, so the overlay is drawn
            // even if the UI thread stays busy right after.
            this.Refresh();
        }

        public void BusyHide()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(BusyHide));
                return;
            }
            if (!Busy) return;
            Busy = false;
            if (transparent != null)
            {
                // The overlay is hidden rather than removed, so the next BusyShow only has to
                // bring it forward again.
                transparent.Visible = false;
            }
            tabControlGroup.Visible = true;
        }

        private FormBase PageForm(MsgSource source)
        {
            FuncPage page;
            // Gives null for a part without a page; callers absorb that with the null-conditional
            // call.
            return pages.TryGetValue(source, out page) ? page.form : null;
        }

        /// <summary>
        /// Always returns 0, and commands not listed are ignored.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    this.Text = group.Ident;
                    foreach (FuncPage page in pages.Values) { page.form.MessageProcess(p, cmd, msg); }
                    break;
                case MSG_TYPE.COPY:
                    // The main window tells the pages what the clipboard holds; a page's copy goes up.
                    if (p.source == MsgSource.Main)
                    {
                        foreach (FuncPage page in pages.Values) { page.form.MessageProcess(p, cmd, msg); }
                    }
                    else
                    {
                        MessageEvent?.Invoke(p, cmd, msg);
                    }
                    break;
                case MSG_TYPE.PAST_REQUEST:
                    // The request goes up as PAST, carrying the caller's own message object.
                    MessageEvent?.Invoke(p, MSG_TYPE.PAST, msg);
                    break;
                case MSG_TYPE.PAST:
                case MSG_TYPE.PAST_PEQ:
                    {
                        // The clipboard is fetched from the main window and handed to the page.
                        OneValueMessage<object> ovmd = new OneValueMessage<object>(null);
                        MessageEvent?.Invoke(p, MSG_TYPE.PAST, ovmd);
                        // The same message object goes to the page whose part equals the sender,
                        // still under the original PAST or PAST_PEQ command.
                        PageForm(p.source)?.MessageProcess(p, cmd, ovmd);
                        break;
                    }
                case MSG_TYPE.IMPORT:
                    {
                        // Any other message shape is dropped. The int value is not used, and the
                        // channel parameters reach the page as PAST, so the page applies an import
                        // the way it applies a paste.
                        TwoValueMessage<int, ChanPara> tvmd = msg as TwoValueMessage<int, ChanPara>;
                        if (tvmd != null)
                        {
                            PageForm(p.source)?.MessageProcess(p, MSG_TYPE.PAST, new OneValueMessage<object>(tvmd.value2));
                        }
                        break;
                    }
                case MSG_TYPE.VIEW_SET_PARA:
                    if (p.dest == MsgSource.Main)
                    {
                        // Pages see Main as the sender. Settings not addressed to Main are
                        // ignored.
                        P2P p1 = new P2P(MsgSource.Main);
                        foreach (FuncPage page in pages.Values) { page.form.MessageProcess(p1, cmd, msg); }
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        private void InitializeComponent()
        {
            this.tabControlGroup = new SyveTro.TabControlEx1();
            this.SuspendLayout();
            this.tabControlGroup.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabControlGroup.BorderColor = Color.FromArgb(100, 100, 100);
            this.tabControlGroup.HeaderBackColor = Color.FromArgb(28, 27, 23);
            this.tabControlGroup.HeadSelectedBackColor = Color.Green;
            this.tabControlGroup.HeadSelectedBorderColor = Color.DarkGray;
            this.tabControlGroup.ItemSize = new Size(48, 25);
            this.tabControlGroup.Location = new Point(-4, -2);
            this.tabControlGroup.Name = "tabControlGroup";
            this.tabControlGroup.SelectedIndex = 0;
            this.tabControlGroup.Size = new Size(1052, 631);
            this.tabControlGroup.TabIndex = 0;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(28, 27, 23);
            this.ClientSize = new Size(1051, 630);
            this.Controls.Add(this.tabControlGroup);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormGroup";
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
        }
    }
}
