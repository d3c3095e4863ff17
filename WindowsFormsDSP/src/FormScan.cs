/*
 * Shows scanned devices as buttons in a scrolling flow panel and passes user actions on them to
 * the rest of the program through MessageEvent. Scanning starts one HelperScan for each opened
 * communication helper. A background thread waits for the network-adapter scans to finish, then
 * checks each scanned product's address against its helper's subnet mask. Products come in through
 * MessageProcess (PROD_NEW) and become buttons kept in listBtn. A click selects a button, a double
 * click adds its product to the workspace, and a right click opens a menu whose handlers act on
 * menuBtn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;
using System.Threading;
using SyveTro;
using WindowsFormsDSP.Communication;


namespace WindowsFormsDSP
{
    public partial class FormScan : Form
    {
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MOVE = 0xF012;

        protected override void WndProc(ref Message m)
        {
            // Returning without calling the base handler drops this system command, so the window
            // cannot be moved through it and stays where it was placed.
            if (m.Msg == WM_SYSCOMMAND && (int)m.WParam == SC_MOVE)
            {
                return;
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// Holds one button per added product, and is the list searched by product in
        /// MessageProcess and EntityRemove. After an identity update its order matches the panel's
        /// child order.
        /// </summary>
        public List<ButtonDeviceTwo> listBtn = new List<ButtonDeviceTwo>();
        public UserBaseMsgEvent MessageEvent;
        private Object lock_init = new Object();
        /// <summary>
        /// Guards scans between the HelperScanEnd callback, which removes entries, and the polling
        /// loop in ScanEndCheckDeviceIP, which reads them.
        /// </summary>
        private Object lock_ends = new Object();
        private List<HelperScan> scans = new List<HelperScan>();
        private Thread threadCheckDeviceIP;
        public ShowProdForm showProdForm;
        /// <summary>
        /// Set on every mouse press on a device button, before the right-button check, and read by
        /// the context-menu handlers.
        /// </summary>
        private ButtonDeviceTwo menuBtn;

        public FormScan()
        {
            InitializeComponent();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // Turns off the debug check on control access from other threads, so code such as
            // ProductAddInit updating label1 off the UI thread does not throw under the debugger.
            CheckForIllegalCrossThreadCalls = false;
            flowLayoutPanel.Click += Panel_Click;
            // The sample button only exists for the designer layout, so the panel starts empty and
            // the label reads "Online: 0/0".
            flowLayoutPanel.Controls.Remove(btnDeviceSample);
            label1.Text = string.Format("Online: {0}/{1}", listBtn.Count, listBtn.Count);

            ChangeLanguage();
        }
        private void Panel_Click(object sender, EventArgs e)
        {
            // Clicking empty panel space deselects everything; DeviceSelect sends a message only
            // for buttons whose state actually changes.
            foreach (var item in listBtn)
            {
                DeviceSelect(item, false);
            }
        }
        private void BtnScan_Click(object sender, EventArgs e)
        {
            List<HelperBase> helpBases = new List<HelperBase>();
            foreach (var item in PublicVar.devices.list)
            {
                if (item.IsOpened())
                {
                    helpBases.Add(item);
                }
            }
            // An empty list means no communication device is open. Choosing OK sends the same
            // OptionOpen request as the Manage button.
            if (helpBases == null || helpBases.Count == 0)
            {
                Form form = this.TopLevelControl as Form;
                Rectangle rect = new Rectangle(form.Location, form.Size);
                string err = Resource.CommDeviceUnable + "\n" + Resource.CommDeviceEnable;
                if (MessageBoxEx.Show(rect, err, Resource.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    OneValueMessage<bool> msg = new OneValueMessage<bool>(true);
                    MessageEvent?.Invoke(null, MSG_TYPE.OptionOpen, msg);
                }
                return;
            }
            // Runs before the new scans are added, so it receives only scans from earlier clicks.
            HelperScan.StopScan(scans);
            foreach (var item in helpBases)
            {
                // HelperScanEnd is the completion callback, which removes this scan from scans;
                // the check thread waits on that removal.
                HelperScan scan = new HelperScan(item, HelperScanEnd);
                scans.Add(scan);
            }
            // Each click starts a fresh thread and overwrites the field.
            threadCheckDeviceIP = new Thread(ScanEndCheckDeviceIP);
            threadCheckDeviceIP.Name = "ScanEndCheckDeviceIP";
            threadCheckDeviceIP.Start();


        }
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            // Products that are already working, have an unknown mode or fail CheckSuport are
            // skipped inside the double-click handler.
            foreach (var btn in listBtn)
            {
                btnProd_DoubleClick(btn, null);
            }
        }
        private void BtnClear_Click(object sender, EventArgs e)
        {
            List<ProductBase> prods = PublicVar.products.FindAllScan();
            // Works from the last product to the first; EntityRemove also removes each matching
            // button from the panel and listBtn.
            while (prods != null && prods.Count > 0)
            {
                EntityRemove(prods[prods.Count - 1]);
                prods.RemoveAt(prods.Count - 1);
            }
            label1.Text = string.Format("Online: {0}/{1}", listBtn.Count, listBtn.Count);
        }
        private void btnManage_Click(object sender, EventArgs e)
        {
            OneValueMessage<bool> msg = new OneValueMessage<bool>(true);
            MessageEvent?.Invoke(null, MSG_TYPE.OptionOpen, msg);
        }
        private void ChangeLanguage()
        {
            Text = Resource.Scan;
            btnStartScan.Text = Resource.StartScan;
            btnAddAll.Text = Resource.AddAll;
            btnClearAll.Text = Resource.ClearAll;
            btnManage.Text = Resource.Manager;
        }
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // Returns 0 whatever the command, and ignores commands it does not list.
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.SCAN_START:
                    BtnScan_Click(this.btnStartScan, null);
                    break;
                case MSG_TYPE.PROD_NEW:

                    if (msg is OneValueMessage<ProductBase> msgprod)
                    {
                        ProductAddInit(msgprod.value);
                    }
                    break;

                case MSG_TYPE.M_PRODUCT_IDENT:
                    if (msg is OneValueMessage<ProductBase> msgProd)
                    {
                        ButtonDeviceTwo button = listBtn.Find((a) => a.product.Equals(msgProd.value));
                        if (button != null)
                        {
                            button.Text = msgProd.value.TextTwo;
                            button.Refresh();
                            // Sorts by Alias first, with sn only breaking ties. When CompareTo
                            // gives -1, 0 or 1 with 5 buttons, a different alias (-1) and a
                            // different sn (+1) give -5 + 1 = -4, so the alias decides.
                            listBtn.Sort((a, b) => a.product.Alias.CompareTo(b.product.Alias) * listBtn.Count + a.product.sn.CompareTo(b.product.sn));
                            for (int i = 0; i < listBtn.Count; i++)
                            {
                                ButtonDeviceTwo item = listBtn[i];
                                // Moves each control to its sorted position, so the panel displays
                                // buttons in listBtn order.
                                flowLayoutPanel.Controls.SetChildIndex(listBtn[i], i);
                            }
                        }
                    }
                    break;
                case MSG_TYPE.PROD_LINE:

                    {
                        // Unlike the cases above, this is a direct cast, so a PROD_LINE message
                        // must carry a OneValueMessage<ProductBase>.
                        ProductBase prod = ((OneValueMessage<ProductBase>)msg).value;
                        ButtonDeviceTwo button = listBtn.Find((a) => a.product.Equals(prod));
                        if (button != null)
                        {
                            // A product that has left (offline) is drawn dim gray; an online one
                            // is drawn black.
                            if (prod.Leave)
                            {
                                button.ImgColor = System.Drawing.Color.DimGray;
                            }
                            else
                            {
                                button.ImgColor = System.Drawing.Color.Black;
                            }
                            button.Refresh();

                            // Counts buttons whose product has not left; FindAll returns an empty
                            // list, not null, when none match.
                            List<ButtonDeviceTwo> btns = listBtn.FindAll((a) => a.product.Leave.Equals(false));
                            int count = btns == null ? 0 : btns.Count;
                            label1.Text = string.Format("Online: {0}/{1}", count, listBtn.Count);
                        }
                    }
                    break;


            }
            return 0;

        }
        private void HelperScanEnd(HelperScan scan)
        {
            // The lock pairs with the polling loop, which reads scans on another thread.
            lock (lock_ends)
            {
                this.scans.Remove(scan);
            }
        }
        private void ScanEndCheckDeviceIP()
        {
            int count;
            // Polls every 250 ms until no network-adapter scan remains in scans; scans of other
            // hardware types do not hold the check back.
            do
            {
                count = 0;
                Thread.Sleep(250);
                lock (lock_ends)
                {
                    foreach (var item in scans)
                    {
                        if (item.Type == HardwareEnum.Win32_NetworkAdapter)
                        {
                            count++;
                        }
                    }
                }
            } while (count > 0);
            Thread.Sleep(250);
            // Resource strings are looked up by CurrentUICulture, so this new thread is given the
            // chosen language before building the report.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(PublicVar.Language);
            List<ProductBase> ProdScans = PublicVar.products.FindAllScan();
            if (ProdScans == null) return;

            StringBuilder suBuilder = new StringBuilder();
            suBuilder.Append(Resource.SubMaskError + "\n");
            suBuilder.Append(string.Format(Resource.SubMaskErrorHeader + "\n", Resource.LocalIP, Resource.DeviceIP, Resource.Device));
            // Remembers the header length; if nothing is appended, the length is unchanged and no
            // report is sent.
            int sLen = suBuilder.Length;
            for (int i = 0; i < ProdScans.Count; i++)
            {
                ProductBase item = ProdScans[i];
                // Skips products whose io has no dot, which therefore cannot be dotted addresses.
                if (item.io.Contains('.') == false) continue;

                string ip_io = item.io;
                // ip is expected to hold an address and port joined by a colon; only the part
                // before the colon is compared.
                string ip_remote = item.ip.Substring(0, item.ip.IndexOf(':'));

                uint uip_io = IVP4.GetAddress(ip_io);
                uint uip_remote = IVP4.GetAddress(ip_remote);

                HelperUdp helper = (HelperUdp)PublicVar.devices.Find(item.io);
                if (helper == null) continue;
                uint submask = IVP4.GetAddress(helper.SubMask);
                if (((uip_io & submask) != (uip_remote & submask)))
                {
                    // Pads the columns to 15, 15 and 32 characters so each row lines up under the
                    // header.
                    suBuilder.Append(string.Format("{0,-15} {1,-15} {2,-32}\n", ip_io, ip_remote, item.TextTwo));

                }
            }
            if (suBuilder.Length == sLen) return;
            P2P p2p = new P2P(MsgSource.Scan);
            OneValueMessage<string> msgSub = new OneValueMessage<string>(suBuilder.ToString());
            MessageEvent?.Invoke(p2p, MSG_TYPE.M_SCAN_ENDS, msgSub);
            // Cleared only when a report was sent; the early returns above leave the field set.
            threadCheckDeviceIP = null;
        }
        private void ProductAddInit(ProductBase prod)
        {
            lock (lock_init)
            {
                btnAdd(ref prod);
            }
            // Shows count/count, so every listed button is counted as online until a PROD_LINE
            // message recalculates the figure.
            label1.Text = string.Format("Online: {0}/{1}", listBtn.Count, listBtn.Count);
        }
        bool SameIpGroup(string ip1, string ip2)
        {
            if (ip1.Contains('.') == false) return true;
            if (ip2.Contains('.') == false) return true;

            string[] sip1 = ip1.Split('.');
            string[] sip2 = ip2.Split('.');
            if (sip1.Length < 4 || sip1.Length != sip2.Length) return true;

            if (sip1[0] != sip2[0]) return false;
            if (sip1[1] != sip2[1]) return false;
            return true;
        }
        /// <summary>
        /// The name uses the count before this button is added, so the third button becomes
        /// "button2". Adding goes through Add, which moves the work to the UI thread.
        /// </summary>
        public ButtonDeviceTwo btnAdd(ref ProductBase pd)
        {
            ButtonDeviceTwo btn = new ButtonDeviceTwo();
            btn.product = pd;
            btn.Name = "button" + listBtn.Count;
            btn.Text = pd.TextTwo;
            btn.Click += new EventHandler(btnProd_Click);
            btn.DoubleClick += new EventHandler(btnProd_DoubleClick);
            btn.MouseDown += new MouseEventHandler(btnDevice_MouseDown);
            Add(btn);
            return btn;
        }
        delegate void addDelegate(ButtonDeviceTwo btn);
        public void Add(ButtonDeviceTwo btn)
        {
            // Invoke blocks the calling thread until the UI thread has added the button, so
            // listBtn is changed only on the UI thread.
            if (InvokeRequired)
            {
                addDelegate d1 = new addDelegate(Add);
                this.Invoke(d1, new object[] { btn });
                return;
            }
            listBtn.Add(btn);
            this.flowLayoutPanel.Controls.Add(btn);
        }


        private void btnProd_Click(object sender, EventArgs e)
        {
            ButtonDeviceTwo btn = (ButtonDeviceTwo)sender;
            // Clicking a selected button deselects only that button. Otherwise it becomes the only
            // selected button and every other button is deselected.
            if (btn.Selected == true)
            {
                DeviceSelect(btn, false);
            }
            else
            {
                foreach (var item in listBtn)
                {
                    DeviceSelect(item, item == btn);
                }
            }
        }
        private void btnProd_DoubleClick(object sender, EventArgs e)///add to work
        {
            ButtonDeviceTwo btn = (ButtonDeviceTwo)sender;
            if (btn.product is ProductDspBase prod)
            {
                // Work is set to true before anything is sent, so a second double click or Add All
                // skips a product already added. CheckSuport's message is shown even when it
                // returns true. The product gets PROD_INIT before listeners get M_WORK_ADD.
                if (prod.Work == true) return;
                if (prod.AmpMode == "UnKnown") return;
                if (prod.DspMode == "UnKnown") return;
                string err;
                bool bret = prod.CheckSuport(out err);
                if (string.IsNullOrEmpty(err) == false)
                {
                    MessageBoxEx.Show(err);
                }
                if (bret == false) return;
                prod.Work = true;
                P2P p2p = new P2P(MsgSource.Scan);
                OneValueMessage<ProductDspBase> msg = new OneValueMessage<ProductDspBase>(prod);
                prod.MessageProcess(p2p, MSG_TYPE.PROD_INIT, msg);
                MessageEvent?.Invoke(p2p, MSG_TYPE.M_WORK_ADD, msg);
            }
        }
        private void btnDevice_MouseDown(object sender, MouseEventArgs e)//menu
        {
            menuBtn = (ButtonDeviceTwo)sender;
            if (e.Button != System.Windows.Forms.MouseButtons.Right) return;
            RightMenu rm = new RightMenu();
            rm.Add(Resource.Identify, new EventHandler(DeviceIdentify));
            rm.Add(Resource.Setting, new EventHandler(DeviceSetting));
            rm.Add(Resource.Add, new EventHandler(DeviceAddWorkSpace));
            rm.Add(Resource.Delete, new EventHandler(DeviceRemove));
            if (PublicVar.FactoryMode || PublicVar.EnConsole)
            {
                rm.Add("Console", new EventHandler(DeviceConsole));
            }
            // The button's Location is relative to the flow panel at (0,0), so adding it turns the
            // click point into form coordinates.
            rm.Show(this, new Point(e.X + this.menuBtn.Location.X, e.Y + this.menuBtn.Location.Y));
        }
        private void DeviceIdentify(object sender, EventArgs e)
        {
            ((ProductInterface)menuBtn.product).Identify();
        }
        private void DeviceSetting(object sender, EventArgs e)
        {
            ProductBase prod = menuBtn.product;
            P2P p2p = new P2P(MsgSource.Scan);
            OneValueMessage<ProductBase> msg = new OneValueMessage<ProductBase>(prod);
            MessageEvent?.Invoke(p2p, MSG_TYPE.M_SCAN_SETTING, msg);
        }
        private void DeviceAddWorkSpace(object sender, EventArgs e)
        {

            if (menuBtn != null)
                btnProd_DoubleClick(menuBtn, null);
        }
        private void DeviceRemove(object sender, EventArgs e)
        {
            if (menuBtn == null) return;
            EntityRemove(menuBtn.product);

        }
        private void DeviceConsole(object sender, EventArgs e)
        {
            if (menuBtn == null) return;

            P2P p2p = new P2P(MsgSource.Scan);
            OneValueMessage<ProductBase> msgProd = new OneValueMessage<ProductBase>(menuBtn.product);
            MessageEvent?.Invoke(p2p, MSG_TYPE.M_SCAN_CONSOLE, msgProd);
        }
        private void EntityRemove(ProductBase prod)
        {
            P2P p2p = new P2P(MsgSource.Scan);
            OneValueMessage<ProductBase> msgProd = new OneValueMessage<ProductBase>(prod);
            // Listeners get M_SCAN_DELING while the state is RemoteToVirtual. A working product is
            // turned virtual and announced with M_SCAN_DELTED. Any other product is set to None
            // and released with DecScan. The button is then removed.
            prod.EntityState = EntityState.RemoteToVirtual;
            MessageEvent?.Invoke(p2p, MSG_TYPE.M_SCAN_DELING, msgProd);

            if (prod.Work == true)
            {
                ((ProductInterface)prod).RemoteToVirtual();
                prod.EntityState = EntityState.Virtual;
                MessageEvent?.Invoke(p2p, MSG_TYPE.M_SCAN_DELTED, msgProd);
            }
            else
            {
                prod.EntityState = EntityState.None;
                PublicVar.products.DecScan(prod);
            }
            ButtonDeviceTwo btn = listBtn.Find((a) => a.product == prod);
            flowLayoutPanel.Controls.Remove(btn);
            listBtn.Remove(btn);
            label1.Text = string.Format("Online: {0}/{1}", listBtn.Count, listBtn.Count);
        }
        private void DeviceSelect(object sender, bool select)
        {
            ButtonDeviceTwo btn = (ButtonDeviceTwo)sender;
            // Returns early when nothing changes, so M_PRODUCT_SELECT is sent only on a real
            // change.
            if (btn.Selected == select) return;
            btn.Selected = select;
            P2P p2p = new P2P(MsgSource.Scan);
            TwoValueMessage<ProductBase, bool> msg = new TwoValueMessage<ProductBase, bool>(btn.product, select);
            MessageEvent?.Invoke(p2p, MSG_TYPE.M_PRODUCT_SELECT, msg);
        }
    }
}
