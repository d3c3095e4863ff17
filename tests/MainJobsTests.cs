using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SyveTro;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 001's jobs beside the device pages: options, factory flags, scan-list and workspace menus,
    /// the device console. Devices are UDP sockets on 127.0.0.1 inside the test.
    /// </summary>
    public class MainJobsTests
    {
        /// <summary>
        /// Existing lists are kept, so devices another test registered stay visible. MessageEvent
        /// is hooked only after the window exists, because MessageProcess belongs to that instance.
        /// </summary>
        internal static FormMain NewMain()
        {
            if (PublicVar.products == null) PublicVar.products = new ProductList();
            if (PublicVar.devices == null) PublicVar.devices = new CommDevices();
            FormMain main = new FormMain();
            PublicVar.devices.MessageEvent = main.MessageProcess;
            return main;
        }

        /// <summary>
        /// InitFromAddrList builds the settings from the function list, so it must run after the
        /// last record is added; the workspace test then writes to OutPutPart[0] of the result.
        /// </summary>
        static ProductDspd NewProd()
        {
            ProductDspd prod = new ProductDspd();
            prod.IdentModify("DSP-D", "DigiMod3004PFC4");
            prod.SnSet(30040001);
            // A preset of one output with its EQ and a mixer, as a preset's function list lays it out.
            prod.paraArea.SetIdent();
            prod.paraArea.funcList.list.Add(new FuncRecord(FuncName.OutputGain, 1, 60, 0));
            prod.paraArea.funcList.list.Add(new FuncRecord(FuncName.OutputPEQ, 1, 70, 8));
            prod.paraArea.funcList.list.Add(new FuncRecord(FuncName.MixerNxM, 0, 200, 0));
            prod.paraArea.InitFromAddrList();
            return prod;
        }

        /// <summary>
        /// GetMethod picks the non-public instance overload whose single parameter has e's runtime
        /// type, so a KeyPressEventArgs reaches OnKeyPress and a MouseEventArgs reaches
        /// OnMouseDown. If no such overload exists, GetMethod returns null and the Invoke call
        /// throws.
        /// </summary>
        static void Raise(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Find searches every descendant; Single throws when the name is missing or appears twice,
        /// so a renamed control fails the test here.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The interface of 127.0.0.1, opened as FormOption's Start does, and a device socket.
        /// </summary>
        static HelperUdp Loopback(out UdpClient device, out ProductDspd prod)
        {
            if (PublicVar.devices == null) PublicVar.devices = new CommDevices();
            // Start must succeed before the helper joins the shared list. The handler that returns
            // 0 for every message gives the helper a subscriber without feeding main.
            HelperUdp helper = new HelperUdp(HardwareEnum.Win32_NetworkAdapter, "test", "127.0.0.1", "255.0.0.0");
            Assert.True(helper.Start());
            helper.MessageEvent += (p, cmd, msg) => 0;
            PublicVar.devices.list.Add(helper);
            // Port 0 lets the system pick a free port. The chosen endpoint is then read back into
            // prod.ip, so frames addressed to the product arrive on this socket.
            device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // With a 3-second receive timeout, a frame that never comes throws SocketException
            // instead of hanging the test.
            device.Client.ReceiveTimeout = 3000;
            prod = NewProd();
            prod.EntityState = EntityState.Remote;
            prod.io = helper.Address;
            prod.ip = device.Client.LocalEndPoint.ToString();
            return helper;
        }

        static void Close(HelperUdp helper, UdpClient device)
        {
            // Reverses Loopback: the helper leaves the shared list before it is stopped, then the
            // device socket is closed.
            PublicVar.devices.list.Remove(helper);
            helper.Stop();
            device.Close();
        }

        static RightMenu RightClick(TabPageWork work, PictureBoxWork box, int tile)
        {
            // Right-clicks the chosen tile at (10,10), then reads TabPageWork's private rightmenu,
            // which is expected to hold the menu for that tile after the click.
            box.UserRightClick(box.ListBtn[tile], new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
            return (RightMenu)typeof(TabPageWork).GetField("rightmenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(work);
        }

        [Fact]
        public void WorkspaceMenuHoldsMenuClickItemsAndCopyPasteMovesSettings()
        {
            using (FormMain main = NewMain())
            {
                main.Show();
                TabPageWork work = main.Controls.OfType<TabControl>().Single().TabPages.OfType<TabPageWork>().Single();
                PictureBoxWork box = work.Controls.OfType<PictureBoxWork>().Single();
                ProductDspd a = NewProd(), b = NewProd();
                a.paraArea.name3 = "Copied preset";
                a.paraArea.modePara.OutPutPart[0].gain.gain = -6;
                // Both products enter the workspace through the same M_WORK_ADD message a device
                // page sends, so tiles 0 and 1 hold a and b in that order.
                main.MessageProcess(new P2P(MsgSource.Type), MSG_TYPE.M_WORK_ADD, new OneValueMessage<ProductDspBase>(a));
                main.MessageProcess(new P2P(MsgSource.Type), MSG_TYPE.M_WORK_ADD, new OneValueMessage<ProductDspBase>(b));

                RightMenu menu = RightClick(work, box, 0);
                // The item texts and their order are checked exactly, so adding or moving a menu
                // item fails here.
                Assert.Equal(new[] { Resource.OpImport, Resource.OpExport, Resource.OpStore, Resource.OpLoad, Resource.OpCopy, Resource.OpPaste, Resource.Delete },
                    menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == Resource.OpCopy).PerformClick();
                // Each menu is closed before the next right-click, which reads whatever rightmenu
                // holds at that moment.
                menu.Close();
                menu = RightClick(work, box, 1);
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == Resource.OpPaste).PerformClick();
                menu.Close();

                // Pasting into tile 1 changes b itself, the object the test still holds, so both
                // the name and the output gain are read straight from b.
                Assert.Equal("Copied preset", b.paraArea.name3);
                Assert.Equal(-6, b.paraArea.modePara.OutPutPart[0].gain.gain);
            }
        }

        [Fact]
        public void LanguageSwitchInOptionsChangesScanTexts()
        {
            using (FormMain main = NewMain())
            using (FormOption option = new FormOption())
            {
                option.MessageEvent = main.MessageProcess;
                FormScan scan = main.Controls.OfType<FormScan>().Single();
                ComboBox language = Find<ComboBox>(option, "comboBoxLanguage");
                try
                {
                    // Setting the index makes the options form send the change through
                    // MessageEvent into main, which retitles the scan form. The finally block
                    // restores en-US, so later tests see English texts even when the first assert
                    // fails.
                    language.SelectedIndex = Array.IndexOf(PublicVar.LanguageArry, "zh-CN");
                    Assert.Equal("扫描", scan.Text);
                }
                finally
                {
                    language.SelectedIndex = Array.IndexOf(PublicVar.LanguageArry, "en-US");
                }
                Assert.Equal("Scan", scan.Text);
            }
        }

        [Fact]
        public void FactoryCodeOpensFormFuncWhoseCommLogShowsPackStrings()
        {
            using (FormMain main = NewMain())
            {
                // This form is not disposed by the test: the code below typed into it makes it
                // dispose itself, which the assert on IsDisposed checks.
                FormOption option = new FormOption();
                option.MessageEvent = main.MessageProcess;
                option.Show();
                // The code is typed one character at a time through OnKeyPress and ends with a
                // carriage return.
                foreach (char c in "270156\r")
                {
                    Raise(option, "OnKeyPress", new KeyPressEventArgs(c));
                }
                FormFunc func = Application.OpenForms.OfType<FormFunc>().Single();
                // FormFunc tells its flags apart by TabIndex; 3 is the communication log.
                CheckBox commLog = func.Controls[0].Controls.OfType<CheckBox>().Single(c => c.TabIndex == 3);
                try
                {
                    Assert.True(option.IsDisposed);
                    commLog.Checked = true;
                    // With the log flag checked, an M_PACK_STRING message to main opens a FormLog
                    // that shows the text.
                    main.MessageProcess(new P2P(MsgSource.Null), MSG_TYPE.M_PACK_STRING, new OneValueMessage<string>("1000 12345678 Status No.1\n"));
                    FormLog log = Application.OpenForms.OfType<FormLog>().Single();
                    Assert.Contains("Status No.1", Find<RichTextBox>(log, "rtbLog").Text);
                }
                finally
                {
                    // The closing assert checks that unchecking the flag and closing FormFunc
                    // leave no FormLog open.
                    commLog.Checked = false;
                    func.Close();
                }
                Assert.Empty(Application.OpenForms.OfType<FormLog>());
            }
        }

        [Fact]
        public void ScanListIdentifyReachesTheDevice()
        {
            HelperUdp helper = Loopback(out UdpClient device, out ProductDspd prod);
            try
            {
                using (FormScan scan = new FormScan())
                {
                    // PROD_NEW should add exactly one button for the product; the Single below
                    // fails otherwise.
                    scan.MessageProcess(null, MSG_TYPE.PROD_NEW, new OneValueMessage<ProductBase>(prod));
                    // The button under the mouse is the one the menu items act on.
                    Raise(scan.listBtn.Single(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                    // DeviceIdentify is a private click handler; it is invoked with a null sender,
                    // so it works on the button chosen by the mouse-down.
                    typeof(FormScan).GetMethod("DeviceIdentify", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scan, new object[] { null, EventArgs.Empty });
                    IPEndPoint from = null;
                    byte[] frame = device.Receive(ref from);
                    Assert.Equal(0x02, frame[0]);
                    // The address bytes are compared as hex text in the byte order that
                    // BitConverter uses on this machine, so they match at any position in the
                    // frame.
                    Assert.Contains(BitConverter.ToString(BitConverter.GetBytes(PackDspd.AddrIdify)), BitConverter.ToString(frame));
                }
            }
            finally
            {
                Close(helper, device);
            }
        }

        [Fact]
        public void ConsoleSendsCmdListCommandAndShowsTheAnswer()
        {
            HelperUdp helper = Loopback(out UdpClient device, out ProductDspd prod);
            try
            {
                using (FormConsole console = new FormConsole(prod))
                {
                    console.Show();
                    Find<ComboBox>(console, "comboBoxCmd").SelectedIndex = 0;
                    Find<Button>(console, "btnSend").PerformClick();
                    IPEndPoint from = null;
                    // Index 0 must send CmdList.Commend[0] plus CR LF as plain ASCII. The reply
                    // then goes back to the sender endpoint just read; 12 is the byte length of
                    // "State: run\r\n".
                    Assert.Equal(CmdList.Commend[0] + "\r\n", Encoding.ASCII.GetString(device.Receive(ref from)));
                    device.Send(Encoding.ASCII.GetBytes("State: run\r\n"), 12, from);
                    RichTextBox log = Find<RichTextBox>(console, "rtbLog");
                    // The answer arrives asynchronously, so the loop pumps window messages for up
                    // to about 2 seconds (100 × 20 ms) until the text appears.
                    for (int i = 0; i < 100 && !log.Text.Contains("State: run"); i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    Assert.Contains("State: run", log.Text);
                }
            }
            finally
            {
                Close(helper, device);
            }
        }

        [Fact]
        public void EmptyConsoleCommandSendsNothing()
        {
            HelperUdp helper = Loopback(out UdpClient device, out ProductDspd prod);
            try
            {
                using (FormConsole console = new FormConsole(prod))
                {
                    // A blank command makes Send return false with nothing sent, so Receive waits
                    // the shorter 300 ms and throws SocketException.
                    device.Client.ReceiveTimeout = 300;
                    Assert.False(console.Send(" "));
                    IPEndPoint from = null;
                    Assert.Throws<SocketException>(() => device.Receive(ref from));
                }
            }
            finally
            {
                Close(helper, device);
            }
        }
    }
}
