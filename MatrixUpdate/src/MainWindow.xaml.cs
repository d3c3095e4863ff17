/*
 * A WPF main window for a firmware upgrade tool that finds a device over LAN or a serial port,
 * lists the devices behind one of its four ports, and steps MCU and DSP firmware transfers and DSP
 * or memory read-back. The constructor shows NIC_Select, builds the scanner and hooks the shared
 * network and serial clients. Scan replies are probed one by one through verifyClient sockets, and
 * a valid probe reply puts that address into connectionInfo. Connect opens the shared client, and
 * its connected handler sends a device-ID scan; the answer (cmd 20) fills the twelve device rows.
 * An upgrade button stores APP_ID and Device_ID in XCoreData.coreData and opens FirmwareProcess,
 * after which convertData answers each device reply with the next segment and progress codes. The
 * static fields, XCoreData.coreData and the IsSearching flag are shared by all these handlers.
 */
using CommLibrary;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace MatrixUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly object locker = new object();
        /// <summary>
        /// Link type that conectBtn_Click and EnterIAPBtn_Click use to choose between the network
        /// and serial client. It starts as serial; onScanChanged, onScanStop and ConnectToDecideIP
        /// overwrite it, and any value other than LAN or COM takes the "multiple network cards"
        /// branch.
        /// </summary>
        public Device_AccesType connectionType = Device_AccesType.Device_Com;
        /// <summary>
        /// Frame assembly buffer for the main link. recByte appends to it one byte at a time and
        /// clears it after each complete or rejected frame. Network and serial receive handlers
        /// both feed this one buffer.
        /// </summary>
        public List<byte> m_recCmd = new List<byte>();
        private ObservableCollection<customer> comList = new ObservableCollection<customer>();
        /// <summary>
        /// Scanned LAN addresses, kept at the same index as the matching verifyClient socket and
        /// m_recCmd2 buffer. UpdateIPInfo reads it back by socket index. Unfilled positions hold
        /// empty strings.
        /// </summary>
        private List<string> connevtIp = new List<string>();
        /// <summary>
        /// Latest device description handed over by SetDevInfo. It keeps the previous value when
        /// null is passed.
        /// </summary>
        private CDeviceInfo devInfo = new CDeviceInfo();
        /// <summary>
        /// First serial-port scan result. BeginRefresh does not reset it, so once set, later scans
        /// do not switch to another COM port.
        /// </summary>
        private CommLibrary.RouterInfo COMrouterInfo;
        /// <summary>
        /// True from BeginRefresh until the scan stops or a connect happens. While true, connected
        /// events only send a scan request and do not switch the UI to the connected state.
        /// </summary>
        private bool IsSearching = false;
        /// <summary>
        /// Last LAN scan result not belonging to this machine. BeginRefresh clears it, and
        /// onScanStop copies its address into connectionInfo.
        /// </summary>
        private CommLibrary.RouterInfo IProuterInfo;
        /// <summary>
        /// Serial port name taken from the first COM scan result. conectBtn_Click and
        /// EnterIAPBtn_Click refuse a serial connect while it is null or empty.
        /// </summary>
        private string connevtCom;
        /// <summary>
        /// Per device row: 1 when the scan reply marks the device as running its boot loader, else
        /// 0. Only indexes 0 to 11 are written, by convertData.
        /// </summary>
        public static int[] LoadModeFlag = new int[16];
        /// <summary>
        /// Low nibble of each device's info byte in the scan reply. PageRefresh shows it through
        /// DevNameList, e.g. 3 becomes "v3.0".
        /// </summary>
        public static int[] FW_Version = new int[16];
        /// <summary>
        /// High nibble of each device's info byte. updateBtn_Click maps values 2 to 6 to an APP_ID,
        /// and any other value leaves the LA_AMP102 id.
        /// </summary>
        public static int[] DevAppId = new int[16];
        public static int[] OldPortTotalDevNum = new int[4];
        /// <summary>
        /// Device count per port A to D, copied from bytes 13 to 16 of the cmd 20 reply.
        /// </summary>
        public static int[] PortTotalDevNum = new int[4];
        /// <summary>
        /// Device ID chosen by the last upgrade button: 256 for the RDNet row, otherwise 0x0A00 +
        /// 0x0100 × port + row.
        /// </summary>
        public static int SelDeviceID = 256 + 1;
        public static int PageSelDeviceID = 0;
        public static int TotalDeviceID = 0;
        public static int UpdateTotalDeviceID = 0;
        public static int OldUpdateTotalDeviceID = 0;
        /// <summary>
        /// Number of devices on the selected port. PageRefresh enables that many rows, capped in
        /// effect at twelve. conectBtn_Click resets it to 0.
        /// </summary>
        public static int CurPortTotalDevNum = 0;
        public static byte RDPortIndex = 0;//0：表示portA 1: 表示portB  2:portC  3:portD
        public static byte RDNetModeFlag = 0x00; //0：表示CascadedMode 1：表示SharedMode

        /// <summary>
        /// One frame buffer per verify socket index, created together with its verifyClient in
        /// ConnectToDecideIP.
        /// </summary>
        private List<byte>[] m_recCmd2 = new List<byte>[256];
        private OpenFileDialog openDlg = new OpenFileDialog();
        /// <summary>
        /// Broadcast scanner built in the constructor from IP. Its begin, changed and stop events
        /// drive onScanBegin, onScanChanged and onScanStop.
        /// </summary>
        private DeviceScaner deviceScaner;
        /// <summary>
        /// Probe sockets, one per scan index and created on first use. They send the identify
        /// request and receive the reply parsed by verifyReadByte. The array size limits the index
        /// to 0 to 255.
        /// </summary>
        private NetCilent[] verifyClient = new NetCilent[256];
        /// <summary>
        /// MCU_Ver value written into a new ipconfig.ini.
        /// </summary>
        public const string DefaultVer = "1.0.1";
        /// <summary>
        /// Serial port names from the last SerialPort.GetPortNames call. An empty array makes the
        /// connect checks insist on a valid IP.
        /// </summary>
        private string[] ports;
        /// <summary>
        /// Set as the constructor's last step, so GetInstance returns null until construction has
        /// finished.
        /// </summary>
        private static volatile MainWindow mainWindow;
        /// <summary>
        /// Display text for device rows 1 to 12, built by convertData from each 16-byte name plus a
        /// version or boot-mode suffix.
        /// </summary>
        private string[] DevNameList = new string[16];

        /// <summary>
        /// Startup runs in a fixed order: framework check, controls, NIC choice, scanner, client
        /// events, then BeginRefresh. BeginRefresh touches controls and the scanner, so it must
        /// come after InitializeComponent and the DeviceScaner construction.
        /// </summary>
        public MainWindow()
        {

            try
            {
                // Ends the process at once when the registry check fails. Any exception during
                // this block or InitializeComponent also ends it, with the same message plus the
                // exception text.
                if (!UtilCover.Get45or451FromRegistry())
                {
                    MessageBox.Show("Please install .Net Framework4.5 or above first.");
                    Environment.Exit(0);
                }

                InitializeComponent();

            }
            catch (TypeInitializationException e)
            {
                MessageBox.Show("Please install .Net Framework4.5 or above first.\t" + e.ToString());
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                MessageBox.Show("Please install .Net Framework4.5 or above first.\t" + e.ToString());
                Environment.Exit(0);
            }
      
            


            if (m_recCmd == null)
                m_recCmd = new List<byte>();

            Multiple_NIC multiple_NIC = new Multiple_NIC();
            NIC_Select nIC = new NIC_Select();

            
           
            // Modal dialog. Construction pauses here until it closes, and IP is read only after
            // that, on the next line.
            nIC.ShowDialog();

            // IP is passed as a string value at this point, so a later change to the IP property
            // does not reach this scanner.
            deviceScaner = new DeviceScaner(IP);
            deviceScaner.isSupportUSB = true;

            // Sets up the shared XCoreData.coreData instance that the rest of the window reads and
            // writes.
            XCoreData.shareData();
            deviceScaner.onUDPBeginScanEvent += new DeviceScaner.onDeviceBeginScan(onScanBegin);
            deviceScaner.onUDPStopScanEvent += new DeviceScaner.onDeviceStopScan(onScanStop);
            deviceScaner.onScanChangedEvent += new DeviceScaner.onDeviceScanChanged(onScanChanged);

            // Sets up the shared network client. All three receive handlers pass bytes to recByte,
            // and disconnects from both links go to the same empty handler.
            NetCilent.shareCilent(0);
            NetCilent.netCilent.ReceiveByteEvent += new Cilent.onByteReceive(OnReceiveByte);
            NetCilent.netCilent.onConnectedEvent += new Cilent.onConnected(NetCilent_onConnectedEvent);
            NetCilent.netCilent.onDisconnectEvent += new Cilent.onDisconnect(onCommuteDisconnected);

            // The serial client gets its own connected handler but shares the byte parser and the
            // disconnect handler with the network client.
            ComCilent.shareCilent();
            ComCilent.comCilent.ReceiveByteEvent += new Cilent.onByteReceive(onCommuteReceiveByte);
            ComCilent.comCilent.onConnectedEvent += new Cilent.onConnected(onCommuteConnected);
            ComCilent.comCilent.onDisconnectEvent += new Cilent.onDisconnect(onCommuteDisconnected);

            
            // When the scanner reports a socket failure, the window shows a message and ends the
            // process instead of starting.
            if (!deviceScaner.isLoadedFailure)
            {
                deviceScaner.startScan();
            }
            else
            {
                MessageBox.Show("Socket loaded failure!");
                System.Environment.Exit(0);
            }

            // Resets the UI to its searching state and starts the scan again before the instance
            // is published through mainWindow.
            BeginRefresh();
            mainWindow = this;
        }

       

        /// <summary>
        /// ip
        /// </summary>
        public static string IP { get; set; }

        /// <summary>
        /// 实例
        /// </summary>
        public static MainWindow GetInstance()
        {

            // Returns null if called before the constructor has finished.
            return mainWindow;
        }

       
        /// <summary>
        /// 执行刷新
        /// </summary>
        public void BeginInvokeDevInfo(CDeviceInfo dev)
        {
            // Queues SetDevInfo on the window's dispatcher so the caller, here a background task,
            // does not run it on its own thread. The returned operation is not awaited.
            var task = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetDevInfo(dev);
            }));
        }

        /// <summary>
        /// Starts a fresh search. It drops the current network link, shows the disconnected state,
        /// clears the device rows and address box, restarts the scan and re-reads the serial port
        /// names. The Connect button stays disabled until onScanStop or UpdateIPInfo enables it
        /// again.
        /// </summary>
        public void BeginRefresh()
        {
            try
            {
                // Any exception from the disconnect is ignored, so a refresh also works when no
                // link is open.
                NetCilent.netCilent.disConnect();  //强制link 断开，在此将会重新启动listen
            }
            catch { }

           
            // Set before the scan starts so that connected events raised during the search are
            // treated as search traffic and only trigger a scan request.
            IsSearching = true;
            XCover.setLedStatus(XCover.LED_Status.led_default, StatusLed);
            // Cleared so that onScanStop fills the address box only from a LAN reply of this scan.
            IProuterInfo = null;
            conectBtn.IsEnabled = false;
            conectBtn.Content = "Connect";
            EnterIAPMode0.IsEnabled = false;
            // CurPortTotalDevNum is left as it is here, so rows from an earlier scan stay enabled
            // until a new cmd 20 reply or a Connect click resets it.
            PageRefresh();
            connectionInfo.Text = "";
            // Scan results arrive through onScanChanged, and onScanStop then fills connectionInfo
            // and enables Connect.
            deviceScaner.startScan();
            ports = SerialPort.GetPortNames();


        }
        /// <summary>
        /// Network byte handler. It feeds every received byte, in order, into the shared main-link
        /// frame parser.
        /// </summary>
        public void OnReceiveByte(int SocketIndex, string addr, byte[] m_rData, int dlen, EventArgs e)
        {
            for (int i = 0; i < dlen; i++)                    //一个byte一个byte地解析收到的数据
            {
                recByte(m_rData[i]);
            }
        }

        /// <summary>
        /// Loads the device IP and firmware settings from lib\ipconfig.ini under the program
        /// folder, creating the file with default values when it does not exist. Both branches fill
        /// the same eleven FIRMWARE_Files entries and set the window title to Name + " V" + Ver,
        /// e.g. "LA AMP FIRMWARE UPGRADE TOOL V1.0.5" for a new file. It returns the stored
        /// DeviceIP, or an empty string when the file had to be created.
        /// </summary>
        public string readIniFile()
        {
            string resu = "";

            string path = AppDomain.CurrentDomain.BaseDirectory +
                     @"\lib\" + "ipconfig.ini";

            IOOperationINI ini = new IOOperationINI(path);

            // Existing file: the values come straight from it, with no defaults applied to missing
            // keys.
            if (ini.ExistINIFile())
            {

                resu = ini.IniReadValue("IP-Config", "DeviceIP");

                // Slot 0 of m_fileWareVer takes the MCU version string from the file.
                XCoreData.coreData.m_fileWareVer[0] = ini.IniReadValue("Firmware-Config",
                    "MCU_Ver");
                XCoreData.coreData.SoftwareName = ini.IniReadValue("Firmware-Config",
                    "Name");
                XCoreData.coreData.Ver = ini.IniReadValue("Firmware-Config",
                    "Ver");

                // The FIRMWARE_Files order (RDNet first, then the amplifier variants) is fixed
                // here in the same way in both branches.
                FinalConst.FIRMWARE_Files[0] = FinalConst.RDNet_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[1] = FinalConst.LA_AMP_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[2] = FinalConst.LA_AMPS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[3] = FinalConst.AMP_104W_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[4] = FinalConst.AMP_104WS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[5] = FinalConst.AMP_204W_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[6] = FinalConst.AMP_204WS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[7] = FinalConst.AMP_104WLCD_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[8] = FinalConst.AMP_104WLCDS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[9] = FinalConst.AMP_204WLCD_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[10] = FinalConst.AMP_204WLCDS_MCU_Fimware_Name;

                this.Title = XCoreData.coreData.SoftwareName + " V" + XCoreData.coreData.Ver;

            }
            else
            {

                // First run: defaults are written first and then read back, so XCoreData receives
                // whatever the INI helper stored.
                ini.IniWriteValue("IP-Config", "DeviceIP", "127.0.1");
                ini.IniWriteValue("Firmware-Config",
                    "MCU_Ver", DefaultVer);
                ini.IniWriteValue("Firmware-Config",
                    "Name", "LA AMP FIRMWARE UPGRADE TOOL");
                ini.IniWriteValue("Firmware-Config",
                    "Ver", "1.0.5");

                XCoreData.coreData.m_fileWareVer[0] = ini.IniReadValue("Firmware-Config",
                    "MCU_Ver");

                FinalConst.FIRMWARE_Files[0] = FinalConst.RDNet_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[1] = FinalConst.LA_AMP_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[2] = FinalConst.LA_AMPS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[3] = FinalConst.AMP_104W_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[4] = FinalConst.AMP_104WS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[5] = FinalConst.AMP_204W_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[6] = FinalConst.AMP_204WS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[7] = FinalConst.AMP_104WLCD_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[8] = FinalConst.AMP_104WLCDS_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[9] = FinalConst.AMP_204WLCD_MCU_Fimware_Name;
                FinalConst.FIRMWARE_Files[10] = FinalConst.AMP_204WLCDS_MCU_Fimware_Name;


                XCoreData.coreData.SoftwareName = ini.IniReadValue("Firmware-Config",
                    "Name");
                XCoreData.coreData.Ver = ini.IniReadValue("Firmware-Config",
                    "Ver");
                this.Title = XCoreData.coreData.SoftwareName + " V" + XCoreData.coreData.Ver;
            }



            // Window_Loaded ignores this value. The stored IP is not put into connectionInfo.
            return resu;
        }



        /// <summary>
        /// 设置设备的信息
        /// </summary>
        /// <param name="mdevinfo"></param>
        public void SetDevInfo(CDeviceInfo mdevinfo)
        {
            // A null argument is ignored, so a failed lookup never clears the last known device.
            if (mdevinfo != null)
            {
                devInfo = mdevinfo;
            }
        }

        /// <summary>
        /// Connect handler that marshals onto the dispatcher. Outside a search it switches the UI
        /// to connected and enables DevUpgrade0 only when EnterIAPBtn_Click had set the IAP flag.
        /// During a search it sends a device-ID scan for the current port instead.
        /// </summary>
        public void socketConnected(int SocketIndex, string conIP, EventArgs e)
        {
            Debug.WriteLine("has connected to the ip " + conIP);

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new ThreadStart(() =>
                   {

                       
                       
                       // IsSearching is read inside the queued action, so it reflects its value
                       // when the dispatcher runs the action, not when the event fired.
                       if (IsSearching == false)
                       {
                           
                           // RDNetIAPModeFlag is consumed once. It is reset right after, so a
                           // second connect does not enable the RDNet upgrade button again.
                           if (XCoreData.coreData.RDNetIAPModeFlag == 1)
                               DevUpgrade0.IsEnabled = true;
                           XCoreData.coreData.RDNetIAPModeFlag = 0x00;
                          

                           EnterIAPMode0.IsEnabled = true;
                           XCover.setLedStatus(XCover.LED_Status.led_green, StatusLed);

                           conectBtn.Content = "Disconnect";
                      
                       }
                       else
                       {

                           CMDSender.sendCMD_scanDevicesID(RDPortIndex);
                           
                       }
                       // Unlike the other connect handlers, this one also ends the search state
                       // once the queued action has run.
                       IsSearching = false;
                   }));
        }

        /// <summary>
        /// 计算版本
        /// </summary>
        public string verCal(byte ver)
        {
            // Formats a version byte as two hex digits with a dot after the first, e.g. 0x15 gives
            // "1.5" and 0xA3 gives "A.3". A zero byte gives an empty string.
            if (ver == 0)
                return "";
            var vStr = ver.ToString("X2");
            return vStr.Insert(1, ".");
        }

        /// <summary>
        /// Serial-port variant of the connect handling in socketConnected, except that it leaves
        /// IsSearching unchanged.
        /// </summary>
        private void ComCilent_onConnectedEvent(int cilentindex, string comlist, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new ThreadStart(() =>
                   {

                       if (IsSearching == false)
                       {
                           if (XCoreData.coreData.RDNetIAPModeFlag == 1)
                               DevUpgrade0.IsEnabled = true;
                           XCoreData.coreData.RDNetIAPModeFlag = 0x00;
                          
                           EnterIAPMode0.IsEnabled = true;
                           XCover.setLedStatus(XCover.LED_Status.led_green, StatusLed);

                           conectBtn.Content = "Disconnect";
                       }
                       else
                       {

                           CMDSender.sendCMD_scanDevicesID(RDPortIndex);
                       }
                   }));
        }

        /// <summary>
        /// Connects on the chosen link. It first resets the device rows through PageRefresh, then
        /// validates the address box, then opens either the network client (same subnet only) or
        /// the serial client on connevtCom. Exceptions from the connect calls are caught and
        /// ignored, and only the LED reset shows that an attempt was made.
        /// </summary>
        private void conectBtn_Click(object sender, RoutedEventArgs e)
        {

            IsSearching = false;
            var btn = (Button)sender;
            // Zeroing the count before PageRefresh disables all twelve device rows until the next
            // cmd 20 reply.
            CurPortTotalDevNum = 0;
            PageRefresh();
            try
            {
                string cc = connectionInfo.Text.Trim();

                ports = SerialPort.GetPortNames();
                // The check only fails when the box is empty and no serial port exists, so an
                // empty box passes as long as any COM port is present.
                if (string.IsNullOrEmpty(cc) && ports.Length == 0)
                {
                    MessageBox.Show("Ip cannot be empty or com can be used");
                    connectionInfo.Focus();
                    return;
                }

                // Likewise, an invalid IP is rejected only when no serial port exists, because a
                // COM connection does not use the address text.
                if (!UtilCover.IPCheck(cc) && ports.Length == 0)
                {
                    MessageBox.Show("Ip inputed is invalided or com can be used");
                    connectionInfo.Clear();
                    connectionInfo.Focus();
                    return;
                }

                if (connectionType == Device_AccesType.Device_Lan)
                {
                    if ((NetCilent.netCilent) != null)
                    {
                        XCover.setLedStatus(XCover.LED_Status.led_default, StatusLed);
                        string ptmp1 = connectionInfo.Text.Trim();
                        try
                        {
                            // The connect is skipped without any message when the address is not
                            // in this machine's subnet.
                            if (IPProces.isInSameSubnet(IPProces.getIPAddress(), ptmp1))
                                NetCilent.netCilent.connect(ptmp1);
                        }
                        catch { }
                    }
                }
                else if (connectionType == Device_AccesType.Device_Com)
                {

                    // A serial connect needs the port name recorded from a COM scan result. A name
                    // typed into connectionInfo is not used.
                    if (string.IsNullOrEmpty(connevtCom))
                    {
                        MessageBox.Show("Com cannot be empty");
                        connectionInfo.Focus();
                        return;
                    }
                    if ((ComCilent.comCilent) != null)
                    {
                        XCover.setLedStatus(XCover.LED_Status.led_default, StatusLed);
                        try
                        {
                            // conPort is set to 115200 before each serial connect.
                            ComCilent.comCilent.conPort = 115200;
                            ComCilent.comCilent.connect(connevtCom);
                        }
                        catch { }
                    }
                }
                else
                {
                    // Reached for any connectionType other than LAN or COM. The network link is
                    // dropped and the user is told about multiple network cards.
                    NetCilent.netCilent.disConnect();
                    MessageBox.Show("Detected multiple network cards !");
                    return;


                }

            }
            catch (Exception e0)
            {
                Debug.WriteLine(" proces error  {0}", e0.ToString());
            }
        }

        private void conectBtn_Click_1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Prepares probe socket index and connects it to the scanned address at the same index in
        /// deviceScaner.scanedIpList, on port 5000. The connect happens only for a non-serial entry
        /// with an address longer than one character that is in the same subnet as this machine.
        /// onVerifyConnected2 then sends the identify request.
        /// </summary>
        private void ConnectToDecideIP(int index)
        {
            // On first use the socket, its frame buffer and its three event handlers are created
            // together. A later call for the same index reuses them and only drops an open
            // connection.
            if (verifyClient[index] == null)
            {
                m_recCmd2[index] = new List<byte>();
                verifyClient[index] = new NetCilent(index);
                verifyClient[index].ReceiveByteEvent += new Cilent.onByteReceive(onVerifyReceiveByte2);
                verifyClient[index].onConnectedEvent += new Cilent.onConnected(onVerifyConnected2);
                verifyClient[index].onDisconnectEvent += new Cilent.onDisconnect(onVerifyDisconnected2);





            }
            else
            {
                if (verifyClient[index].isConnected() == true)
                {
                    verifyClient[index].disConnect();
                }
            }

            // Indexes outside the scanner's list leave the socket created but unconnected.
            if (index >= 0 && index < deviceScaner.scanedIpList.Count)
            {
                // Discards partial frames left from an earlier probe before reconnecting.
                m_recCmd2[index].Clear();
                string scIp = deviceScaner.scanedIpList[index].RouterAddr;
                try
                {
                    if (deviceScaner.scanedIpList[index].RouterStyle != Device_AccesType.Device_Com)
                    {
                        string localhostip = IPProces.getIPAddress();

                        if (scIp.Length > 1 && IPProces.isInSameSubnet(scIp, localhostip))
                        {
                            try
                            {
                                // Disconnect errors are ignored, so a socket that was never
                                // connected can still go on to connect.
                                verifyClient[index].disConnect();
                            }
                            catch { }

                            Debug.WriteLine("verifyClient:" + scIp);
                            // Copies the scanned entry's link type, which here is never COM, into
                            // connectionType.
                            connectionType = (Device_AccesType)((deviceScaner.scanedIpList[index].RouterStyle));
                           
                            verifyClient[index].connectPort = 5000;
                            verifyClient[index].connect(scIp);

                            
                        }

                    }
                }
                catch (SocketException s)
                {
                    // Socket errors drop the probe connection. Other exceptions are only logged.
                    if (verifyClient[index] != null)
                        verifyClient[index].disConnect();
                    Debug.WriteLine(s.ToString());
                }
               catch (Exception e)
                {
                   
                    Debug.WriteLine("\n");
                    Debug.WriteLine(e.ToString());
                    Debug.WriteLine("\n verfiscoket  connect failure with index tag {0}", index);
                }
            }
        }

        /// <summary>
        /// Rebuilds the device panel from CurPortTotalDevNum and DevNameList. It first disables
        /// every row and then enables rows 1 to N. For example, with a count of 3, rows 1 to 3 show
        /// DevNameList[0] to [2] and rows 4 to 12 stay disabled. It touches controls, so background
        /// callers queue it on the dispatcher.
        /// </summary>
        public void PageRefresh()
        {
            // Keeps the port selector in step with RDPortIndex, which a cmd 20 reply may have
            // changed.
            RDPortSel.SelectedIndex = RDPortIndex;
            DevUpgrade0.IsEnabled = false;
            // Row 0 is always the RDNet router. Its upgrade button stays off here and is enabled
            // only by a connect after entering IAP mode.
            DevName0.Text = "RDNet";
            //set init 
            DevName1.IsEnabled = false;
            DevName2.IsEnabled = false;
            DevName3.IsEnabled = false;
            DevName4.IsEnabled = false;
            DevName5.IsEnabled = false;
            DevName6.IsEnabled = false;
            DevName7.IsEnabled = false;
            DevName8.IsEnabled = false;
            DevName9.IsEnabled = false;
            DevName10.IsEnabled = false;
            DevName11.IsEnabled = false;
            DevName12.IsEnabled = false;


            DevUpgrade1.IsEnabled = false;
            DevUpgrade2.IsEnabled = false;
            DevUpgrade3.IsEnabled = false;
            DevUpgrade4.IsEnabled = false;
            DevUpgrade5.IsEnabled = false;
            DevUpgrade6.IsEnabled = false;
            DevUpgrade7.IsEnabled = false;
            DevUpgrade8.IsEnabled = false;
            DevUpgrade9.IsEnabled = false;
            DevUpgrade10.IsEnabled = false;
            DevUpgrade11.IsEnabled = false;
            DevUpgrade12.IsEnabled = false;

            // Each check enables row k when the count is at least k. Counts above 12 enable all
            // twelve rows.
            if (!(CurPortTotalDevNum < 1))
            {
                DevUpgrade1.IsEnabled = true;
                DevName1.IsEnabled = true;
                DevName1.Text = DevNameList[0];

            }

            if (!(CurPortTotalDevNum < 2))
            {
                DevUpgrade2.IsEnabled = true;
                DevName2.IsEnabled = true;
                DevName2.Text = DevNameList[1];
            }


            if (!(CurPortTotalDevNum < 3))
            {
                DevUpgrade3.IsEnabled = true;
                DevName3.IsEnabled = true;
                DevName3.Text = DevNameList[2];
            }

            if (!(CurPortTotalDevNum < 4))
            {
                DevUpgrade4.IsEnabled = true;
                DevName4.IsEnabled = true;
                DevName4.Text = DevNameList[3];
            }


            if (!(CurPortTotalDevNum < 5))
            {
                DevUpgrade5.IsEnabled = true;
                DevName5.IsEnabled = true;
                DevName5.Text = DevNameList[4];
            }

            if (!(CurPortTotalDevNum < 6))
            {
                DevUpgrade6.IsEnabled = true;
                DevName6.IsEnabled = true;
                DevName6.Text = DevNameList[5];
            }


            if (!(CurPortTotalDevNum < 7))
            {
                DevUpgrade7.IsEnabled = true;
                DevName7.IsEnabled = true;
                DevName7.Text = DevNameList[6];
            }

            if (!(CurPortTotalDevNum < 8))
            {
                DevUpgrade8.IsEnabled = true;
                DevName8.IsEnabled = true;
                DevName8.Text = DevNameList[7];
            }

            if (!(CurPortTotalDevNum < 9))
            {
                DevUpgrade9.IsEnabled = true;
                DevName9.IsEnabled = true;
                DevName9.Text = DevNameList[8];
            }

            if (!(CurPortTotalDevNum < 10))
            {
                DevUpgrade10.IsEnabled = true;
                DevName10.IsEnabled = true;
                DevName10.Text = DevNameList[9];
            }

            if (!(CurPortTotalDevNum < 11))
            {
                DevUpgrade11.IsEnabled = true;
                DevName11.IsEnabled = true;
                DevName11.Text = DevNameList[10];
            }

            if (!(CurPortTotalDevNum < 12))
            {
                DevUpgrade12.IsEnabled = true;
                DevName12.IsEnabled = true;
                DevName12.Text = DevNameList[11];
            }





        }

        /// <summary>
        /// 转换并发送数据到界面
        /// </summary>
        private void convertData(List<byte> Package)
        {
            // Frame fields are big-endian byte pairs: app ID at bytes 5 and 6, device ID at 7 and
            // 8, command at 9 and 10. For example, bytes 0x00 0xF0 at 9 and 10 give cmd 240
            // (0xF0).
            int appId = Package[5] * 256 + Package[6];
            int devId = Package[7] * 256 + Package[8];
            int cmd = Package[9] * 256 + Package[10];
            System.Diagnostics.Debug.WriteLine("convertData:" + BitConverter.ToString(Package.ToArray()));

            System.Diagnostics.Debug.WriteLine("appID {0} deviceID {1} --------------------data:appid {2}  device id {3}-- cmd {4}   Package.Count{5}"
, appId, devId,
XCoreData.coreData.APP_ID,
XCoreData.coreData.Device_ID, cmd, Package.Count);
          

            // Device-ID scan reply. It must be at least 246 bytes because the per-device info
            // bytes end at index 245.
            if (cmd == 20 && Package.Count > 245)
            {
                byte[] dev_name = new byte[16];
                // Takes the port index from the reply, and a value above 3 falls back to port A.
                RDPortIndex = Package[11];

                if (RDPortIndex > 3)
                    RDPortIndex = 0;
                RDNetModeFlag = Package[12];

                int tempSwitch;
                string devStr, jmpStr;

                // Bytes 13 to 16 hold the device counts for ports A to D. Only the count for the
                // reported port drives the panel.
                for (int pIndex = 0; pIndex < 4; pIndex++)
                {
                    PortTotalDevNum[pIndex] = Package[13 + pIndex];
                }
                CurPortTotalDevNum = PortTotalDevNum[RDPortIndex];


                // Bytes 30 to 41 give one status byte per device, and bit 0x40 marks boot mode.
                int k = 30;
                for (int pIndex2 = 0; pIndex2 < 12; pIndex2++)
                {
                    tempSwitch = Package[k++];
                    if ((tempSwitch & (0x40)) == 0x40)
                        LoadModeFlag[pIndex2] = 1;
                    else
                        LoadModeFlag[pIndex2] = 0;
                }

                jmpStr = "[boot mode]";

                // Bytes 234 to 245 (38 + 4 + 12 + 180) give one info byte per device, split into
                // app ID (high nibble) and firmware version (low nibble). For example, 0x35 gives
                // app ID 3 and version 5.
                k = 38 + 4 + 12 + 180;
                for (int pIndex3 = 0; pIndex3 < 12; pIndex3++)
                {
                    tempSwitch = Package[k++];
                    DevAppId[pIndex3] = (tempSwitch & 0xF0) >> 4;
                    FW_Version[pIndex3] = (tempSwitch & 0x0F);
                }

                // Bytes 42 to 233 hold twelve 16-byte device names, ending right where the info
                // bytes begin.
                k = 42;
                for (int i = 0; i < 12; i++)
                {
                    Array.Clear(dev_name, 0, 16);

                    for (int z = 0; z < 16; z++)
                    {

                        dev_name[z] = Package[k++];
                    }
                    devStr = UtilCover.bytesToString(dev_name, 16);


                    // For example, name "AMP" with version nibble 2 shows "AMPv2.0", while a
                    // device in boot mode shows "AMP[boot mode]" without a version.
                    if (LoadModeFlag[i] == 0)
                        DevNameList[i] = devStr + "v" + FW_Version[i].ToString() + ".0";
                    else
                        DevNameList[i] = devStr + jmpStr;
                    //set name
                }

                // The parse runs on the receive path, so the panel update is queued on the
                // dispatcher.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                      new ThreadStart(() =>
                      {
                          PageRefresh();
                      }));


            }

           

            // App ID 0xFFFF marks an identify reply. It is handled independently of the cmd 20
            // block above, which does not return.
            if (appId == 0xFFFF)
            {
                CDeviceInfo tempdevinfo = new CDeviceInfo();
                // Replies of 30 bytes or fewer are ignored, so bytes 11 to 30 are present for the
                // reads below.
                if (Package.Count > 30)
                {
                    System.Diagnostics.Debug.WriteLine("devinfo new is no NULL,so continue..below...pp length is {0}.  CMD is {1}.", Package.Count,
                            cmd);
                    tempdevinfo.devProv.pMachineID = (UInt16)((Package[11] << 8) + Package[12]);
                    tempdevinfo.devProv.pDeviceID = (UInt16)((Package[13] << 8) + Package[14]);

                    // Only a machine ID of 22 is accepted. Any other value ends the parse with no
                    // device info stored.
                    if (tempdevinfo.devProv.pMachineID != 22)
                    {

                        return;
                    }

                    // The reported device ID is read but then replaced with 4096 before being
                    // copied into the device info.
                    tempdevinfo.devProv.pDeviceID = 4096;

                    tempdevinfo.AppID = tempdevinfo.devProv.pMachineID;
                    tempdevinfo.DeviceID = tempdevinfo.devProv.pDeviceID;

                    int jj = 15;
                    for (int ii = 0; ii < 16; ii++)
                        tempdevinfo.devProv.pDeviceName[ii] = Package[jj++];

                    tempdevinfo.strDevName = tempdevinfo.devProv.strDevName;

                    // Byte 31 holds the MCU version, so a 31-byte reply stops here without being
                    // stored.
                    if (Package.Count < 32)
                        return;

                    tempdevinfo.iFirmwareVersion =
                        "Mcu: " + verCal(Package[31]);

                    tempdevinfo.iIsReady = true;

                    var reStr = tempdevinfo.getDevInfo();

                    // Hands the device info to the UI. UpdateIPInfo is called without an index, so
                    // its default of -1 fails the connevtIp lookup inside its try, and the only
                    // effect is enabling Connect.
                    Task.Factory.StartNew(() =>
                    {
                        BeginInvokeDevInfo(tempdevinfo);
                        var task = this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateIPInfo();

                        }));


                    });
                }

            }
            else if (XCoreData.coreData.Device_ID == devId)
            {
                // Device-specific commands are handled only when the frame's device ID matches the
                // one chosen by updateBtn_Click. FW_FileIndex selects which loaded firmware file
                // the segments come from.
                int flag = 1;

                flag = XCoreData.coreData.FW_FileIndex;

                switch (cmd)
                {

                    // DSP update start. When byte 13 is zero, the code posts the last segment
                    // index (segment count minus 1) as 771 and sends segment 0.
                    case  0xF2: //dsp
                        if (Package.Count < 14)
                            break;
                        int indexDsp = Package[13];
                        if (indexDsp == 0)
                        {
                            FinalConst.updateType = 2;//dsp
                            int indexFir = 0;
                            // For example, a 400-segment image gives 399 as the highest index.
                            int pMaxSeg = XCoreData.coreData.firmware_segment[flag] - 1;
                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                    1026,
                                       771, pMaxSeg);

                            // Short pause between posting the progress message and sending the
                            // first segment.
                            Thread.Sleep(10);

                            CMDSender.sendCMD_DSP_FirmwareUpdate(indexFir,
                        XCoreData.coreData.getArayData(flag, indexFir),
                        XCoreData.coreData.APP_ID,
                        XCoreData.coreData.Device_ID);



                        }

                        break;
                    case 0xF3:// rece dsp  progreames
                        if (Package.Count < 14)
                            break;

                        // Segment numbers are sent as two base-100 digits, not as a 16-bit value.
                        // For example, bytes 3 and 45 give index 345.
                        int indexRecvDsp = Package[11] * 100 + Package[12];
                        int result = Package[13];

                        int pMax = XCoreData.coreData.firmware_segment[flag];
                        System.Diagnostics.Debug.WriteLine("receve dsp do program  with {0} res is {1}   segmax is {2}"
                            , indexRecvDsp, result, pMax);

                        // A result byte of zero means the device accepted the segment, and the
                        // device's index chooses the segment sent next. Any non-zero result leaves
                        // the transfer waiting.
                        if (result == 0)
                        {
                            if (indexRecvDsp < pMax)
                            {
                                CMDSender.sendCMD_DSP_FirmwareUpdate(indexRecvDsp,
                                    XCoreData.coreData.getArayData(flag, indexRecvDsp),
                                    XCoreData.coreData.APP_ID,
                                    XCoreData.coreData.Device_ID);
                                // Progress 769 is posted only for indexes strictly between 0 and
                                // the segment count minus 1, so the first and last steps report
                                // nothing.
                                if (indexRecvDsp > 0 && indexRecvDsp < pMax - 1)
                                {
                                    CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                        1026,
                                           769, indexRecvDsp);
                                }

                            }
                        }

                        break;
                    case 0xF5:// readback  dsp read

                        Debug.WriteLine("Dsp update finish over................................");

                        // DSP update finished. Code 773 is posted with no segment data.
                        CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                    1026,
                                       773, 0);

                        break;
                    case 0xEE: //mcu

                        Debug.WriteLine("receive mcu iap enter ..................");

                        break;
                    case 0xEF:
                        if (Package.Count < 13)
                            break;

                        // MCU update ready. The device reports its segment count as two base-100
                        // digits, which is posted as 768 so the progress range can be set.
                        int indexFirMax = Package[11] * 100 + Package[12];

                        CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                  1026,
                                 768, indexFirMax);

                        // Blocks the parser for 100 ms before the rest of the received bytes are
                        // processed.
                        Thread.Sleep(100);

                        Debug.WriteLine("mcu__-reeady program...over. ................indexMax..{0} devID {1}", indexFirMax, devId);

                        break;
                    case 0xF0:// select feedback
                        if (Package.Count < 13)
                            break;
                        // The device asks for MCU segment N (base-100 digits). The code posts it
                        // as progress 769 and replies with that segment from the selected file.
                        int indexFir2 = Package[11] * 100 + Package[12];

                        CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                  1026,
                                 769, indexFir2);
                        Debug.WriteLine("receive firmware......program..ing index :{0},flag:{1}", indexFir2, flag);
                        CMDSender.sendCMD_MCU_FirmwareUpdate(indexFir2,
                            XCoreData.coreData.getArayData(flag, indexFir2),
                            XCoreData.coreData.APP_ID,
                            XCoreData.coreData.Device_ID);
                        Debug.WriteLine("\nbegin send MCU firmware......program..flag {0}  index {1}....", flag, indexFir2);
                        // A further 100 ms pause, during which no more received bytes are parsed.
                        System.Threading.Thread.Sleep(100);
                        break;
                    case 0xF1:

                        Debug.WriteLine("finish update firmware now...");

                        CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                  1026,
                                     770, 0);
                        // MCU update finished. This clears the shared buffer that holds this very
                        // frame, and recByte clears it again after returning.
                        m_recCmd.Clear();

                        break;
                    case 0x21://Light Control
                        break;


                    case 0xF4://DSP READ
                        if (Package.Count < 13)
                            break;
                        // DSP read-back segment. Its index is recorded and the whole frame is
                        // passed to the export data.
                        int indexDsp2 = Package[11] * 100 + Package[12];

                        XCoreData.coreData.iReciveDspFirmware_withPindex(indexDsp2);

                        XCoreData.coreData.pushDspData_toExport(Package);

                        // Completion (775) is posted only when segment 399 arrives and XCoreData
                        // reports every segment received. Otherwise the index is posted as
                        // progress 774.
                        if (indexDsp2 == 399 && XCoreData.coreData.isDsp_Recev_Finish())
                        {

                            CMDSender.sendMsgWithoutData("DSPReadWindow",
                                     1027,
                                        775, 0);
                        }
                        else
                        {
                            CMDSender.sendMsgWithoutData("DSPReadWindow",
                                 1027,
                                    774, indexDsp2);
                        }

                        break;

                    case 0x6a:
                        {
                            if (Package.Count < 12)
                                break;
                            int index = Package[11];
                            Debug.WriteLine("receive return from memory import  {0}", index);

                            // Memory import acknowledgment. For indexes 0 to 32 the next index is
                            // requested and progress 777 is posted, so the import stops after the
                            // reply for 33 arrives.
                            if (index < 33)
                            {
                                CMDSender.sendCMD_ImportMemory(index + 1);

                                CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                1029,
                                   777, index);
                            }
                            break;
                        }
                    case 0x66:
                        {
                            if (Package.Count < 12)
                                break;
                            int index = Package[11];
                            Debug.WriteLine("memory package receive :{0}", index);
                            // Memory export frame. It is stored with pushMemoryData_toExport and
                            // its index is posted as 776.
                            XCoreData.coreData.pushMemoryData_toExport(Package);

                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow",
                                1029,
                                   776, index);
                            break;
                        }
                    default:
                        break;
                }
                Debug.WriteLine("\n--over receive...");
            }
        }



        /// <summary>
        /// Opens the About window modally, owned by this window.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow window1 = new AboutWindow();
            window1.Owner = this;
            window1.ShowDialog();
        }


        /// <summary>
        /// Connect handler for the shared network client. It does the same as socketConnected,
        /// except that it leaves IsSearching unchanged and also sends a device-ID scan for the
        /// current port after switching the UI to connected.
        /// </summary>
        private void NetCilent_onConnectedEvent(int cilentindex, string conIP, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    if (!IsSearching)
                    {

                        if (XCoreData.coreData.RDNetIAPModeFlag == 1)
                            DevUpgrade0.IsEnabled = true;
                        XCoreData.coreData.RDNetIAPModeFlag = 0x00;
                   
                        EnterIAPMode0.IsEnabled = true;
                        XCover.setLedStatus(XCover.LED_Status.led_green, StatusLed);

                        conectBtn.Content = "Disconnect";

                        // The scan reply (cmd 20) then fills the device rows through convertData.
                        CMDSender.sendCMD_scanDevicesID(RDPortIndex);
                    }
                    else
                    {
                        CMDSender.sendCMD_scanDevicesID(RDPortIndex);

                    }
                }));
        }


        /// <summary>
        /// Passes each received network byte, in order, to the main frame parser.
        /// </summary>
        private void NetCilent_ReceiveByteEvent(int cilentindex, string a, byte[] m_rData, int dlen, EventArgs e)
        {
            for (int i = 0; i < dlen; i++)                    //一个byte一个byte地解析收到的数据
            {

                recByte(m_rData[i]);
            }
        }


        /// <summary>
        /// Serial connect handler. It matches NetCilent_onConnectedEvent: it sets the UI to
        /// connected when not searching and sends a device-ID scan in both cases.
        /// </summary>
        private void onCommuteConnected(int SocketIndex, string conIP, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new ThreadStart(() =>
              {
                  if (!IsSearching)
                  {

                      if (XCoreData.coreData.RDNetIAPModeFlag == 1)
                          DevUpgrade0.IsEnabled = true;
                      XCoreData.coreData.RDNetIAPModeFlag = 0x00;
                     
                      EnterIAPMode0.IsEnabled = true;
                      XCover.setLedStatus(XCover.LED_Status.led_green, StatusLed);
                      conectBtn.Content = "Disconnect";
                      CMDSender.sendCMD_scanDevicesID(RDPortIndex);
                  }
                  else
                  {
                      CMDSender.sendCMD_scanDevicesID(RDPortIndex);
                  }
              }));
        }

        /// <summary>
        /// Shared disconnect handler for both links. It leaves the LED, button text and rows
        /// unchanged.
        /// </summary>
        private void onCommuteDisconnected(int SocketIndex, string addr, EventArgs e)
        {
        }

        /// <summary>
        /// Passes each received serial byte to the same parser as the network link.
        /// </summary>
        private void onCommuteReceiveByte(int SocketIndex, string addr, byte[] m_rData, int dlen, EventArgs e)
        {
            for (int i = 0; i < dlen; i++)                    //一个byte一个byte地解析收到的数据
            {

                recByte(m_rData[i]);
            }
        }

        /// <summary>
        /// Drops the address list of the previous scan. Probe sockets and their buffers are kept
        /// for reuse.
        /// </summary>
        private void onScanBegin(object sender, EventArgs e)
        {
            connevtIp.Clear();
        }

        /// <summary>
        /// Called for each scan reply. It sends LAN entries to a probe connection and takes the
        /// first serial entry as the COM link, connecting to it right away.
        /// </summary>
        private void onScanChanged(object sender, RouterInfo rpinfo, EventArgs e)
        {
            // Every LAN reply except this machine's own address gets a probe, indexed by its
            // position in the scanner's list; connevtIp holds its address at the same index.
            if (rpinfo.RouterStyle != Device_AccesType.Device_Com && rpinfo.RouterAddr != IPProces.getIPAddress())
            {
                connectionType = Device_AccesType.Device_Lan;
                // When the address is not in scanedIpList, the next free slot after the recorded
                // addresses is used.
                int scanIndex = connevtIp.Count;
                for (int i = 0; i < deviceScaner.scanedIpList.Count; i++)
                    if (deviceScaner.scanedIpList[i].RouterAddr == rpinfo.RouterAddr) { scanIndex = i; break; }
                // Pads with empty strings, so that for example index 2 on an empty list gives ["",
                // "", addr].
                while (connevtIp.Count <= scanIndex)
                    connevtIp.Add("");
                connevtIp[scanIndex] = rpinfo.RouterAddr;
                ConnectToDecideIP(scanIndex);
                IProuterInfo = rpinfo;
            }
            else if (rpinfo.RouterStyle == Device_AccesType.Device_Com && COMrouterInfo == null)
            {

                // COMrouterInfo is non-null from here on, so later COM replies are ignored, even
                // across refreshes.
                COMrouterInfo = rpinfo;
                connevtCom = COMrouterInfo.RouterAddr;
                ComCilent.comCilent.connect(connevtCom);
            }

        }

        /// <summary>
        /// Ends the search and shows the result. When both a LAN and a COM entry were found, the
        /// COM block runs second, so its port name and link type win.
        /// </summary>
        private void onScanStop(object sender, EventArgs e)
        {
            IsSearching = false;
            if (IProuterInfo != null)
            {
                connectionInfo.Text = IProuterInfo.RouterAddr;
                conectBtn.IsEnabled = true;
                connectionType = Device_AccesType.Device_Lan;
            }

            // A serial result fills connectionInfo with the port name. saveIP_toInifile does not
            // store it because it is not an IP.
            if (COMrouterInfo != null)
            {
                connectionInfo.Text = connevtCom;
                conectBtn.IsEnabled = true;
                connectionType = Device_AccesType.Device_Com;
            }
        }

        /// <summary>
        /// The probe socket has connected. The handler clears its buffer and sends the fixed
        /// 13-byte identify request, whose reply is parsed by verifyReadByte.
        /// </summary>
        private void onVerifyConnected2(int SocketIndex, string conIP, EventArgs e)
        {
            m_recCmd2[SocketIndex].Clear();
            // The header bytes 1, 32, 3 match what verifyReadByte expects. The length 0x000D
            // equals the array size, and the app and device IDs are both 0xFFFF.
            byte[] tempPackage = {1,32,3,
0x00,0x0D,//lenght
 255,255,255,255,//AppId, DeviceId
 0x00,0x03,//cmd reset
0x6c,0x40
                   // checksum
                   

            };

            
            // The request is sent only while the socket still reports as connected.
            if (verifyClient[SocketIndex] != null && verifyClient[SocketIndex].isConnected())
                verifyClient[SocketIndex].sendByte(tempPackage);
        }

        private void onVerifyDisconnected2(int SocketIndex, string addr, EventArgs e)
        {
        }

        /// <summary>
        /// Feeds each probe-socket byte into that socket's own frame buffer.
        /// </summary>
        private void onVerifyReceiveByte2(int SocketIndex, string addr, byte[] m_rData, int dlen, EventArgs e)
        {
            for (int i = 0; i < dlen; i++)                    //一个byte一个byte地解析收到的数据
            {
                verifyReadByte(SocketIndex, m_rData[i]);
            }
        }

        /// <summary>
        /// Builds main-link frames one byte at a time. Bytes 0 to 2 must be 0xCC, 0x20, 0x03, bytes
        /// 3 and 4 give the total frame length, and the last byte must be 0x55. For example, with
        /// length bytes 0x00 0x0D, the frame is complete at 13 bytes and byte 12 is checked.
        /// </summary>
        private void recByte(byte ch)
        {
            // A wrong header byte resets the buffer and drops that byte, so parsing resynchronises
            // on the next 0xCC.
            if (m_recCmd.Count() == 0 && ch != 0xCC)//将一条完整的命令放入list中
            {
                m_recCmd.Clear();
                return;
            }
            if (m_recCmd.Count() == 1 && ch != 0x20)//将一条完整的命令放入list中
            {
                m_recCmd.Clear();
                return;
            }
            if (m_recCmd.Count() == 2 && ch != 0x03)//将一条完整的命令放入list中
            {
                m_recCmd.Clear();
                return;
            }
            // Only header-checked bytes reach this point, so the buffer always starts with the
            // three-byte header.
            m_recCmd.Add(ch);
            // The length can be read once both length bytes are present, which is first checked on
            // the sixth byte.
            if (m_recCmd.Count() > 5)
            {

                // The length is big-endian and counts the whole frame, e.g. 0x01 0x00 gives 256
                // bytes.
                int dataLen = (int)m_recCmd[3] * 256 + (int)m_recCmd[4];

                // Lengths below 11 cannot hold the command field at bytes 9 and 10, so the frame
                // is dropped.
                if (dataLen < 11)
                {
                    m_recCmd.Clear();
                    return;
                }

                // Bytes arrive one at a time, so this first holds when the count equals the
                // length.
                if (m_recCmd.Count() >= dataLen)
                {

                    // A frame with the wrong last byte is discarded without any further action.
                    if (m_recCmd[dataLen - 1] == 0x55)
                    {

                        int cmd = (int)m_recCmd[9] * 256 + (int)m_recCmd[10];
                        Debug.Write("cmd:" + cmd);
                        convertData(m_recCmd);


                    }

                    // The buffer is cleared after each full-length frame, whether or not it was
                    // accepted.
                    m_recCmd.Clear();
                }
            }
        }


        /// <summary>
        /// Ignored while a search is running, so a second refresh cannot restart the scan.
        /// </summary>
        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsSearching == false)
            {
                BeginRefresh();
            }
        }

        /// <summary>
        /// Writes the address box to DeviceIP in lib\ipconfig.ini, but only when it passes the IP
        /// check. A COM port name or invalid text leaves the stored value unchanged.
        /// </summary>
        private void saveIP_toInifile()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory +
                     @"\lib\" + "ipconfig.ini";

            IOOperationINI ini = new IOOperationINI(path);

            if (UtilCover.IPCheck(connectionInfo.Text.Trim()))
            {
                string valStr;

                valStr = connectionInfo.Text.Trim();
                ini.IniWriteValue("IP-Config", "DeviceIP", valStr);
            }
        }

        /// <summary>
        /// Picks the target device from the clicked upgrade button, stores its app and device IDs
        /// in XCoreData.coreData, and opens FirmwareProcess modally. The device replies later
        /// matched in convertData depend on the Device_ID set here.
        /// </summary>
        private void updateBtn_Click(object sender, RoutedEventArgs e)
        {
            CDeviceInfo devinfo = new CDeviceInfo();
            Button btn = sender as Button;

            // The port is taken from the selector at click time, not from the last scan reply.
            RDPortIndex = (byte)(RDPortSel.SelectedIndex);
            // Device IDs for port rows start at 0x0A00 + 0x0100 per port. For example, port B (1),
            // row 3 gives 0x0B03 = 2819.
            int startIndex = 0x0A00 + 0x0100 * RDPortIndex;

            // Row 0 is the RDNet router, with fixed device ID 256 and the RDNet app ID.
            if (btn.Name == "DevUpgrade0")
            {
                SelDeviceID = 256;
                XCoreData.coreData.APP_ID = FinalConst.RD_NET_APP_ID;

                XCoreData.coreData.Device_ID = (ushort)SelDeviceID;
            }
            else
            {
                // Default app ID for device rows. It stays in place when the row's DevAppId nibble
                // is not one of 2 to 6.
                XCoreData.coreData.APP_ID = FinalConst.LA_AMP102_APP_ID; //resev



                // Each row n reads DevAppId[n - 1]: 2 → LA_AMP104, 3 → LA_AMP204, 4 →
                // LA_AMP102LCD, 5 → LA_AMP104LCD, 6 → LA_AMP204LCD.
                if (btn.Name == "DevUpgrade1")
                {
                    SelDeviceID = startIndex + 1;
                    if (DevAppId[0] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[0] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[0] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[0] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[0] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade2")
                {
                    SelDeviceID = startIndex + 2;
                    if (DevAppId[1] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[1] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[1] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[1] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[1] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade3")
                {
                    SelDeviceID = startIndex + 3;
                    if (DevAppId[2] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[2] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[2] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[2] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[2] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade4")
                {
                    SelDeviceID = startIndex + 4;
                    if (DevAppId[3] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[3] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[3] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[3] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[3] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade5")
                {
                    SelDeviceID = startIndex + 5;
                    if (DevAppId[4] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[4] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[4] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[4] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[4] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade6")
                {
                    SelDeviceID = startIndex + 6;
                    if (DevAppId[5] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[5] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[5] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[5] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[5] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade7")
                {
                    SelDeviceID = startIndex + 7;
                    if (DevAppId[6] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[6] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[6] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[6] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[6] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade8")
                {
                    SelDeviceID = startIndex + 8;
                    if (DevAppId[7] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[7] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[7] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[7] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[7] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade9")
                {
                    SelDeviceID = startIndex + 9;
                    if (DevAppId[8] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[8] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[8] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[8] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[8] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade10")
                {
                    SelDeviceID = startIndex + 10;
                    if (DevAppId[9] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[9] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[9] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[9] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[9] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade11")
                {
                    SelDeviceID = startIndex + 11;
                    if (DevAppId[10] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[10] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[10] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[10] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[10] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }

                if (btn.Name == "DevUpgrade12")
                {
                    SelDeviceID = startIndex + 12;
                    if (DevAppId[11] == 2)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104_APP_ID;
                    if (DevAppId[11] == 3)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204_APP_ID;
                    if (DevAppId[11] == 4)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP102LCD_APP_ID;
                    if (DevAppId[11] == 5)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP104LCD_APP_ID;
                    if (DevAppId[11] == 6)
                        XCoreData.coreData.APP_ID = FinalConst.LA_AMP204LCD_APP_ID;
                }



                // The ID is narrowed to ushort. The largest value produced here, 0x0D0C for port
                // D, row 12, fits.
                XCoreData.coreData.Device_ID = (ushort)SelDeviceID;


                // LA_AMP102LCD has no image of its own in FIRMWARE_Files; it keeps the LA_AMP102 id.
                if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP102LCD_APP_ID)
                    XCoreData.coreData.APP_ID = FinalConst.LA_AMP102_APP_ID;

            }

            devinfo = devInfo;
            // Keeps a copy of the chosen device ID next to Device_ID in XCoreData.
            XCoreData.coreData.backDevice_ID = XCoreData.coreData.Device_ID;

            // The chosen ID is also passed to setDevID1763 before the firmware window opens.
            XCoreData.coreData.setDevID1763(XCoreData.coreData.Device_ID);




            // Blocks until the firmware window is closed. Segment traffic meanwhile keeps arriving
            // through convertData.
            FirmwareProcess pw = new FirmwareProcess();

            pw.Owner = this;
            pw.ShowDialog();
        }

        /// <summary>
        /// Puts the probed address for a socket into connectionInfo, closes that probe socket and
        /// the shared network client, and enables Connect. Any failure inside, including the
        /// default index -1, skips the rest of the try, but Connect is still enabled.
        /// </summary>
        private void UpdateIPInfo(int sockindex = -1)
        {
            try
            {
                // connevtIp uses the same index as the probe socket, set in onScanChanged.
                connectionInfo.Text = connevtIp[sockindex];
                verifyClient[sockindex].disConnect();
                // The shared client is also dropped, so the next Connect starts from a closed
                // link.
                NetCilent.netCilent.disConnect();
            }
            catch { }
            conectBtn.IsEnabled = true;
        }



        /// <summary>
        /// Parses an identify reply from probe socket sockindex on a thread-pool thread. It does
        /// the same as convertData's 0xFFFF branch and then calls UpdateIPInfo with that socket's
        /// index, so the probed address lands in connectionInfo.
        /// </summary>
        private void verfiConvertData( int sockindex,List<byte> Package)
        {
            // A length of 32 or more covers every byte read below, up to the version at index 31.
            if (Package.Count < 32)
                return;
            int appId = Package[5] * 256 + Package[6];
            int devId = Package[7] * 256 + Package[8];
            int cmd = Package[9] * 256 + Package[10];
            System.Diagnostics.Debug.WriteLine("convertData:" + BitConverter.ToString(Package.ToArray()));

            System.Diagnostics.Debug.WriteLine("appID {0} deviceID {1} --------------------data:appid {2}  device id {3}-- cmd {4}   Package.Count{5}"
        , appId, devId,
        XCoreData.coreData.APP_ID,
        XCoreData.coreData.Device_ID, cmd, Package.Count);



            if (appId == 0xFFFF)
            {
                CDeviceInfo tempdevinfo = new CDeviceInfo();
                if (Package.Count > 30)
                {
                    System.Diagnostics.Debug.WriteLine("devinfo new is no NULL,so continue..below...pp length is {0}.  CMD is {1}.", Package.Count,
                            cmd);
                    tempdevinfo.devProv.pMachineID = (UInt16)((Package[11] << 8) + Package[12]);
                    tempdevinfo.devProv.pDeviceID = (UInt16)((Package[13] << 8) + Package[14]);

                    // A machine ID other than 22 ends the parse, leaving the address box untouched
                    // for this socket.
                    if (tempdevinfo.devProv.pMachineID != 22)
                    {

                        return;
                    }

                    tempdevinfo.devProv.pDeviceID = 4096;

                    tempdevinfo.AppID = tempdevinfo.devProv.pMachineID;
                    tempdevinfo.DeviceID = tempdevinfo.devProv.pDeviceID;

                    int jj = 15;
                    for (int ii = 0; ii < 16; ii++)
                        tempdevinfo.devProv.pDeviceName[ii] = Package[jj++];

                    tempdevinfo.strDevName = tempdevinfo.devProv.strDevName;

                    tempdevinfo.iFirmwareVersion =
                        "Mcu: " + verCal(Package[31]);

                    tempdevinfo.iIsReady = true;

                    var reStr = tempdevinfo.getDevInfo();

                    // The device info and the address update both reach the UI through the
                    // dispatcher, because this runs on a thread-pool thread.
                    Task.Factory.StartNew(() =>
                    {
                        BeginInvokeDevInfo(tempdevinfo);
                        var task = this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateIPInfo(sockindex);

                        }));


                    });


                }

            }

        
        
        }


        /// <summary>
        /// Frame assembly for one probe socket. The header must be 0x01, 0x20, 0x03, and a frame is
        /// complete when the byte count equals the big-endian length at bytes 3 and 4. No trailing
        /// byte is checked here.
        /// </summary>
        private void verifyReadByte(int sockindex,byte ch)
        {
            // The header checks apply only to the first three bytes. A mismatch resets this
            // socket's buffer and drops the byte.
            if (m_recCmd2[sockindex].Count() < 3)
            {
                //将一条完整的命令放入list中
                if (m_recCmd2[sockindex].Count() == 0 && ch != 0x01)
                {
                    m_recCmd2[sockindex].Clear();
                    return;
                }
               //将一条完整的命令放入list中
                if (m_recCmd2[sockindex].Count() == 1 && ch != 0x20)
                {
                    m_recCmd2[sockindex].Clear();
                    return;
                }
                //将一条完整的命令放入list中
                if (m_recCmd2[sockindex].Count() == 2 && ch != 0x03)
                {
                    m_recCmd2[sockindex].Clear();
                    return;
                }
            }


            m_recCmd2[sockindex].Add(ch);
            // A frame is only checked once it has more than 12 bytes, so the length field is
            // compared from the thirteenth byte on.
            if (m_recCmd2[sockindex].Count() > 12)
            {
                if (m_recCmd2[sockindex].Count() == ((int)m_recCmd2[sockindex][3] * 256 + (int)m_recCmd2[sockindex][4]))
                {
                    // A copy is passed to the worker, so clearing the buffer right after does not
                    // affect the queued parse.
                    List<byte> data = m_recCmd2[sockindex].ToArray().ToList();
                    ThreadPool.QueueUserWorkItem((s) =>
                    {
                        verfiConvertData(sockindex, data);
                    }
                    );
                  
                    // Cleared only after a complete frame. Bytes that do not complete a frame stay
                    // in the buffer.
                    m_recCmd2[sockindex].Clear();

                }

              
                   
            }



           
        }

        /// <summary>
        /// On close, saves the address, clears the shared network client and ends the process with
        /// Environment.Exit, so nothing after this handler runs.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            

            saveIP_toInifile();
            NetCilent.netCilent.clear();
            Environment.Exit(0);
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the newly selected port and asks the device for that port's device list. The
        /// reply (cmd 20) refreshes the rows. A SelectedIndex of -1 would cast to 255.
        /// </summary>
        private void Event_PortSelChange(object sender, SelectionChangedEventArgs e)
        {
            RDPortIndex = (byte)(RDPortSel.SelectedIndex);
            CMDSender.sendCMD_scanDevicesID(RDPortIndex);
        }

        /// <summary>
        /// Puts the RDNet router (device 256) into IAP mode and reconnects. It sends the reset
        /// command twice, 100 ms apart, blocks the UI thread for 5 seconds, then sets the flag that
        /// the next connected event uses to enable DevUpgrade0. The reconnect then follows the same
        /// checks and link choice as conectBtn_Click.
        /// </summary>
        private void EnterIAPBtn_Click(object sender, RoutedEventArgs e)
        {

            // Uses whatever APP_ID is currently stored, which may be left from an earlier upgrade
            // selection.
            ushort tempAppid = XCoreData.coreData.APP_ID;
            ushort tempDevId = 256; // RDNet 

         
            CMDSender.sendCMD_MCU_GotoRest(tempAppid, tempDevId);
            Thread.Sleep(100);
            CMDSender.sendCMD_MCU_GotoRest(tempAppid, tempDevId);
            // The window does not respond during this 5-second wait.
            Thread.Sleep(5000);

            // Consumed by the connected handlers: when not searching, they enable DevUpgrade0 and
            // reset the flag to 0.
            XCoreData.coreData.RDNetIAPModeFlag = 1;

            // Unlike conectBtn_Click, this path does not reset IsSearching or the device rows
            // before reconnecting.
            try
            {
                string cc = connectionInfo.Text.Trim();

                ports = SerialPort.GetPortNames();
                if (string.IsNullOrEmpty(cc) && ports.Length == 0)
                {
                    MessageBox.Show("Ip cannot be empty or com can be used");
                    connectionInfo.Focus();
                    return;
                }

                if (!UtilCover.IPCheck(cc) && ports.Length == 0)
                {
                    MessageBox.Show("Ip inputed is invalided or com can be used");
                    connectionInfo.Clear();
                    connectionInfo.Focus();
                    return;
                }

                if (connectionType == Device_AccesType.Device_Lan)
                {
                    if ((NetCilent.netCilent) != null)
                    {
                        XCover.setLedStatus(XCover.LED_Status.led_default, StatusLed);
                        string ptmp1 = connectionInfo.Text.Trim();
                        try
                        {
                            if (IPProces.isInSameSubnet(IPProces.getIPAddress(), ptmp1))
                                NetCilent.netCilent.connect(ptmp1);
                        }
                        catch { }
                    }
                }
                else if (connectionType == Device_AccesType.Device_Com)
                {

                    if (string.IsNullOrEmpty(connevtCom))
                    {
                        MessageBox.Show("Com cannot be empty");
                        connectionInfo.Focus();
                        return;
                    }
                    if ((ComCilent.comCilent) != null)
                    {
                        XCover.setLedStatus(XCover.LED_Status.led_default, StatusLed);
                        try
                        {
                            ComCilent.comCilent.conPort = 115200;
                            ComCilent.comCilent.connect(connevtCom);
                        }
                        catch { }
                    }
                }
                else
                {
                    NetCilent.netCilent.disConnect();
                    MessageBox.Show("Detected multiple network cards !");
                    return;


                }

            }
            catch (Exception e0)
            {
                Debug.WriteLine(" proces error  {0}", e0.ToString());
            }




        }

        /// <summary>
        /// Reads the INI settings (which also set the window title) and fills the port selector
        /// with four entries, whose positions match RDPortIndex values 0 to 3.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            readIniFile();
            RDPortSel.Items.Add("PORT A");
            RDPortSel.Items.Add("PORT B");
            RDPortSel.Items.Add("PORT C");
            RDPortSel.Items.Add("PORT D");
            
        }
    }
}
