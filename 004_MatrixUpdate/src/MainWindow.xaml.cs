/*
 * Runs the main window of a firmware upgrade tool that finds devices over UDP, network or serial
 * links and routes their replies into the upgrade and readback windows. At start it checks the
 * runtime, asks for a network card, starts a device scan and subscribes to the shared network and
 * serial clients. Each scanned network address gets its own probe client and byte buffer, which
 * sends a fixed query and turns the device-info reply into the connection address. Bytes from the
 * shared clients go into one frame buffer through recByte, and each complete frame is parsed by
 * convertData. That parser either records device info or sends the next firmware segment and a
 * progress message for the command it received.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommLibrary;
using Microsoft.Win32;
namespace MatrixUpdate
{
    public partial class MainWindow
    {
        //define version
        public const string DefaultVer = "1.0.1";
        /// <summary>
        /// Chooses what the Connect button does. Scan events switch it to Lan for network devices
        /// and to Com for serial devices, and ConnectToDecideIP switches it to the scanned entry's
        /// style.
        /// </summary>
        public Device_AccesType connectionType = Device_AccesType.Device_Com;
        /// <summary>
        /// Frame buffer shared by the network and serial clients. Bytes from both links go into
        /// this one list.
        /// </summary>
        public List<byte> m_recCmd = new List<byte>();
        ObservableCollection<customer> comList = new ObservableCollection<customer>();
        /// <summary>
        /// Addresses found by the scan, stored at the same position as in
        /// deviceScaner.scanedIpList. Gaps are padded with empty strings.
        /// </summary>
        List<string> connevtIp = new List<string>();
        CDeviceInfo devInfo = new CDeviceInfo();
        /// <summary>
        /// Set only as the last step of the constructor, so GetInstance returns null until
        /// construction finishes.
        /// </summary>
        private static volatile MainWindow mainWindow;
        /// <summary>
        /// The first serial device reported by the scan. BeginRefresh does not reset it, so a later
        /// scan cannot replace it.
        /// </summary>
        private RouterInfo COMrouterInfo = null;
        private RouterInfo IProuterInfo = null;
        /// <summary>
        /// Port name taken from the scanned serial device. A serial connect needs it to be
        /// non-empty.
        /// </summary>
        string connevtCom;
        DeviceScaner deviceScaner;
        private static readonly object locker = new object();
        /// <summary>
        /// While true, a new connection sends the device-ID scan command instead of showing the
        /// connected state.
        /// </summary>
        bool IsSearching = false;
        /// <summary>
        /// One receive buffer per probe socket, indexed like verifyClient. Both arrays hold 256
        /// slots, so a scan index must stay below 256.
        /// </summary>
        private List<byte>[] m_recCmd2 = new List<byte>[256];
        OpenFileDialog openDlg = new OpenFileDialog();
        string[] ports;
        /// <summary>
        /// Probe clients, one per scan index. ConnectToDecideIP creates them on first use and
        /// reuses them afterwards.
        /// </summary>
        private NetCilent[] verifyClient = new NetCilent[256];

        /// <summary>
        /// The runtime check and InitializeComponent share one try. Any exception there shows the
        /// install message and ends the process.
        /// </summary>
        public MainWindow()
        {
            try
            {
                if (!UtilCover.Get45or451FromRegistry()) //check environment
                {
                    MessageBox.Show("Please install .Net Framework4.5 or above first.");
                    System.Environment.Exit(0);
                }
                this.InitializeComponent();
            }
            catch (TypeInitializationException e)
            {
                MessageBox.Show("Please install .Net Framework4.5 or above first.\t" + e.ToString());
                System.Environment.Exit(0);
            }
            catch (Exception e)
            {
                MessageBox.Show("Please install .Net Framework4.5 or above first.\t" + e.ToString());
                System.Environment.Exit(0);
            }
            if (this.m_recCmd == null) m_recCmd = new List<byte>();
            // These two objects run before the scanner is built. NIC_Select is modal, so
            // construction waits until that dialog closes.
            new Multiple_NIC(); //check if the same network segment exits
            new NIC_Select().ShowDialog();
            // The scanner reads the static IP at this point, so IP must already be set before this
            // line.
            this.deviceScaner = new DeviceScaner(IP);
            deviceScaner.isSupportUSB = true;
            XCoreData.shareData();
            this.deviceScaner.onUDPBeginScanEvent += new DeviceScaner.onDeviceBeginScan(this.onScanBegin);
            this.deviceScaner.onUDPStopScanEvent += new DeviceScaner.onDeviceStopScan(this.onScanStop);
            this.deviceScaner.onScanChangedEvent += new DeviceScaner.onDeviceScanChanged(this.onScanChanged);
            // The shared network client and the shared serial client must exist before their
            // events can be subscribed. Both pass received bytes into recByte.
            NetCilent.shareCilent(0);
            NetCilent.netCilent.ReceiveByteEvent += new Cilent.onByteReceive(this.OnReceiveByte);
            NetCilent.netCilent.onConnectedEvent += new Cilent.onConnected(this.NetCilent_onConnectedEvent);
            NetCilent.netCilent.onDisconnectEvent += new Cilent.onDisconnect(this.onCommuteDisconnected);
            ComCilent.shareCilent();
            ComCilent.comCilent.ReceiveByteEvent += new Cilent.onByteReceive(this.onCommuteReceiveByte);
            ComCilent.comCilent.onConnectedEvent += new Cilent.onConnected(this.onCommuteConnected);
            ComCilent.comCilent.onDisconnectEvent += new Cilent.onDisconnect(this.onCommuteDisconnected);
            // If the scanner could not load its socket, the application exits at once.
            if (!(this.deviceScaner.isLoadedFailure))
            {
                this.deviceScaner.startScan();
            }
            else
            {
                MessageBox.Show("Socket loaded failure!");
                System.Environment.Exit(0);
            }
            // BeginRefresh calls startScan again and disables the Connect button until the scan
            // reports a result.
            this.BeginRefresh();
            // Published last, so other code sees the instance only after all events are wired.
            mainWindow = this;
        }


        //before refresh
        public void BeginRefresh()
        {
            // Starts a new search. It drops the shared network link and ignores any error, sets
            // IsSearching, and clears only the network result. COMrouterInfo is left untouched, so
            // a serial device found earlier stays selected.
            try
            {
                NetCilent.netCilent.disConnect();
            }
            catch
            {
            }
            this.IsSearching = true;
            XCover.setLedStatus(XCover.LED_Status.led_default, this.StatusLed);
            this.IProuterInfo = null;
            this.conectBtn.IsEnabled = false;
            this.conectBtn.Content = "Connect";
            this.connectionInfo.Text = "";
            this.deviceScaner.startScan();
            this.ports = SerialPort.GetPortNames(); ;
        }

        /// <summary>
        /// Static address handed to DeviceScaner in the constructor. Nothing in this class assigns
        /// it.
        /// </summary>
        public static string IP
        {
            get; set;
        }

        /// <summary>
        /// Handler for the shared network client. It feeds every received byte into the recByte
        /// frame assembler.
        /// </summary>
        public void OnReceiveByte(int SocketIndex, string addr, byte[] m_rData, int dlen, System.EventArgs e)
        {
            for (int i = 0; i < dlen; ++i)
            {
                recByte(m_rData[i]);
            }
        }

        /// <summary>
        /// Reads lib\ipconfig.ini under the program folder. If the file is missing, it writes
        /// defaults first and reads them back, so both branches fill the core data, the firmware
        /// file name and the window title the same way.
        /// </summary>
        public string readIniFile()
        {

            string requiredDevIp = "";
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\lib\\ipconfig.ini";
            IOOperationINI INIHelper = new IOOperationINI(path);
            if (INIHelper.ExistINIFile())
            {
                requiredDevIp = INIHelper.IniReadValue("IP-Config", "DeviceIP");
                XCoreData.coreData.m_fileWareVer[0] = INIHelper.IniReadValue("Firmware-Config", "MCU_Ver");
                XCoreData.coreData.SoftwareName = INIHelper.IniReadValue("Firmware-Config", "Name");
                XCoreData.coreData.Ver = INIHelper.IniReadValue("Firmware-Config", "Ver");
                FinalConst.DLM808_MCU_Fimware_Name = INIHelper.IniReadValue("Firmware-Config", "MCU1_Fimware_Name");
                FinalConst.FIRMWARE_Files[0] = FinalConst.DLM808_MCU_Fimware_Name;
                Title = XCoreData.coreData.SoftwareName + " V" + XCoreData.coreData.Ver;
            }
            else
            {
                // The default values written here are read back at once by the lines that follow.
                INIHelper.IniWriteValue("IP-Config", "DeviceIP", "127.0.1");
                INIHelper.IniWriteValue("Firmware-Config", "MCU_Ver", DefaultVer);
                INIHelper.IniWriteValue("Firmware-Config", "Name", "FIRMWARE UPGRADE TOOL");
                INIHelper.IniWriteValue("Firmware-Config", "Ver", "1.0.5");
                INIHelper.IniWriteValue("Firmware-Config", "MCU1_Fimware_Name", FinalConst.DLM808_MCU_Fimware_Name);
                XCoreData.coreData.m_fileWareVer[0] = INIHelper.IniReadValue("Firmware-Config", "MCU_Ver");
                FinalConst.DLM808_MCU_Fimware_Name = INIHelper.IniReadValue("Firmware-Config", "MCU1_Fimware_Name");
                FinalConst.FIRMWARE_Files[0] = FinalConst.DLM808_MCU_Fimware_Name;
                XCoreData.coreData.SoftwareName = INIHelper.IniReadValue("Firmware-Config", "Name");
                XCoreData.coreData.Ver = INIHelper.IniReadValue("Firmware-Config", "Ver");
                Title = XCoreData.coreData.SoftwareName + " V" + XCoreData.coreData.Ver;
            }
            // Returns the configured DeviceIP, or an empty string when the file did not exist.
            // Window_Loaded discards the result.
            return requiredDevIp;
        }

        /// <summary>
        /// Moves the devInfo update onto the UI thread. SetDevInfo then runs there in the order it
        /// was queued.
        /// </summary>
        public void BeginInvokeDevInfo(CDeviceInfo dev)
        {
            var _workAction = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetDevInfo(dev);
            }));
        }

        /// <summary>
        /// Ignores null, so devInfo keeps the last device that was reported.
        /// </summary>
        public void SetDevInfo(CDeviceInfo mdevinfo)
        {
            if (mdevinfo != null)
            {
                devInfo = mdevinfo;
            }
        }

        /// <summary>
        /// Same logic as the other connected handlers, but it also clears IsSearching, so only the
        /// first connection during a search sends the ID scan.
        /// </summary>
        public void socketConnected(int SocketIndex, string conIP, System.EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("has connected to the ip "+ conIP);
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(delegate
                {
                    if (!IsSearching)
                    {
                        XCover.setLedStatus(XCover.LED_Status.led_green, this.StatusLed);
                        this.conectBtn.Content = "Disconnect";
                    }
                    else
                    {
                        CMDSender.sendCMD_scanDevicesID(); //获取设备id
                    }
                    IsSearching = false;
                }
            )
                );
        }


        /// <summary>
        /// Runs on the dispatcher. It shows green and Disconnect when not searching, and otherwise
        /// sends the device-ID scan. It does not change IsSearching.
        /// </summary>
        private void ComCilent_onConnectedEvent(int cilentindex, string comlist, System.EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
             new ThreadStart(delegate
            {
                if (!IsSearching)
                {
                    XCover.setLedStatus(XCover.LED_Status.led_green, this.StatusLed);
                    this.conectBtn.Content = "Disconnect";
                }
                else
                {
                    CMDSender.sendCMD_scanDevicesID(); //获取设备id
                }
            }
            )
                    );
        }

        /// <summary>
        /// The label text decides the action. "Disconnect" tears down the links, and any other text
        /// validates the input and connects by connectionType.
        /// </summary>
        private void conectBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first, so a connection opened by this click shows the connected state
            // instead of sending another scan.
            IsSearching = false;
            Button thisbutton = (Button)sender;
            try
            {
                NetCilent.netCilent.disConnect();
            }
            catch{

            }
            try
            {
                // The label is then set to "Connnect". Only the exact text "Disconnect" is
                // compared, so any other label still counts as connect.
                if (thisbutton.Content.ToString() == "Disconnect")
                {
                    thisbutton.Content = "Connnect";
                    NetCilent.netCilent.disConnect();
                    if (connectionType == Device_AccesType.Device_Com)
                        ComCilent.comCilent.disConnect();
                    XCover.setLedStatus(XCover.LED_Status.led_default, this.StatusLed);
                    System.Diagnostics.Debug.WriteLine("socket disconnnect now");
                }
                else
                {
                    string inputText = this.connectionInfo.Text.Trim();
                    ports = SerialPort.GetPortNames();
                    // Input is rejected only when no serial port exists. With at least one port,
                    // an empty or invalid address passes and the choice is left to connectionType.
                    if (string.IsNullOrEmpty(inputText) && ports.Length == 0)
                    {
                        MessageBox.Show("Ip cannot be empty or com can be used");
                        this.connectionInfo.Focus();
                        return;
                    }
                    else if (!UtilCover.IPCheck(inputText) && ports.Length == 0)
                    {
                        MessageBox.Show("Ip inputed is invalided or com can be used");
                        this.connectionInfo.Clear();
                        this.connectionInfo.Focus();
                        return;
                    }
                    if (connectionType == Device_AccesType.Device_Lan)
                    {
                        if (NetCilent.netCilent != null)
                        {
                            string connectAddress = this.connectionInfo.Text.Trim();
                            // The connection is attempted only if the address shares a subnet with
                            // the local address. Otherwise nothing happens and no message is
                            // shown.
                            if (IPProces.isInSameSubnet(IPProces.getIPAddress(), connectAddress))
                                NetCilent.netCilent.connect(connectAddress);
                        }

                    }
                    else if (connectionType == Device_AccesType.Device_Com)
                    {
                        if (thisbutton.Content.ToString() == "Disconnect")
                        {
                            thisbutton.Content = "Connnect";
                            ComCilent.comCilent.disConnect();
                            XCover.setLedStatus(XCover.LED_Status.led_default, this.StatusLed);
                            return;
                        }
                        // The port name comes only from the scan through onScanChanged, not from
                        // the text box.
                        if (string.IsNullOrEmpty(this.connevtCom))
                        {
                            MessageBox.Show("Com cannot be empty");
                            this.connectionInfo.Focus();
                            return;
                        }
                        if (ComCilent.comCilent != null)
                        {
                            try
                            {
                                // Set to 115200 before connecting. An exception from connect is
                                // swallowed, so a failed connect shows nothing.
                                ComCilent.comCilent.conPort = 115200;
                                ComCilent.comCilent.connect(this.connevtCom);


                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        // Any connectionType other than Lan or Com ends here, shows a message and
                        // drops the network link.
                        NetCilent.netCilent.disConnect();
                        MessageBox.Show("Detected multiple network cards !");
                        return;
                    }

                }
            }
            catch (Exception er)
            {
                //write log;
                System.Diagnostics.Debug.WriteLine(" proces error  {0}", er.ToString());
            }
        }

        private void conectBtn_Click_1(object sender, RoutedEventArgs e)
        {
           
        }
        

        /// <summary>
        /// Probes the device at one scan index with its own client. On first use it creates the
        /// client and buffer and wires their events. Later calls drop any live connection before
        /// reconnecting.
        /// </summary>
        private void ConnectToDecideIP(int index)
        {
            if (verifyClient[index] == null)
            {
                m_recCmd2[index] = new List<byte>();
                verifyClient[index] = new NetCilent(index);
                verifyClient[index].ReceiveByteEvent += new Cilent.onByteReceive(this.onVerifyReceiveByte2);
                verifyClient[index].onConnectedEvent += new Cilent.onConnected(this.onVerifyConnected2);
                verifyClient[index].onDisconnectEvent += new Cilent.onDisconnect(this.onVerifyDisconnected2);
            }
            else
            {
                if (verifyClient[index].isConnected())
                {
                    verifyClient[index].disConnect();
                }
            }
            // The index must fall inside scanedIpList. Otherwise the client exists but nothing
            // connects.
            if (index >= 0 && index < deviceScaner.scanedIpList.Count)
            {
                m_recCmd2[index].Clear();
                string tempdevIP = deviceScaner.scanedIpList[index].RouterAddr;
                try
                {
                    // Serial entries are skipped. Only network addresses with more than one
                    // character that share a subnet with the local address are probed.
                    if (!(deviceScaner.scanedIpList[index].RouterStyle == Device_AccesType.Device_Com))
                    {
                        string netIP = IPProces.getIPAddress();
                        if (tempdevIP.Length > 1 && IPProces.isInSameSubnet(tempdevIP, netIP))
                        {
                            try
                            {
                                verifyClient[index].disConnect();
                            }
                            catch
                            {

                            }
                            
                            System.Diagnostics.Debug.WriteLine("verifyClient:" + tempdevIP);
                            connectionType = deviceScaner.scanedIpList[index].RouterStyle;
                            // The probe uses port 5000. onVerifyConnected2 sends the query once
                            // this connection opens.
                            verifyClient[index].connectPort = 5000;
                            verifyClient[index].connect(tempdevIP);
                        }
                    }
                }
                catch (System.Net.Sockets.SocketException err)
                {
                    if (verifyClient[index] != null)
                        verifyClient[index].disConnect();
                    System.Diagnostics.Debug.WriteLine(err.ToString());
                }
                catch (Exception err)
                {
                    System.Diagnostics.Debug.WriteLine("\n");
                    System.Diagnostics.Debug.WriteLine(err.ToString());
                    System.Diagnostics.Debug.WriteLine("\n verfiscoket  connect failure with index tag {0}", index);
                }
            }
        }

        // 进行数据解析；
        void convertData(List<byte> Package)
        {   
            // Frames shorter than 12 bytes cannot hold the fields read next and are dropped. Field
            // pairs are big-endian: bytes 5–6 give the mode, 7–8 the target ID, and 9–10 the
            // command.
            if (Package.Count < 12)
            {
                return;
            }
            int operate_mod = Package[5] * 256 + Package[6];
            int dest_addr = Package[7] * 256 + Package[8]; //dest address; set also as target id.
            int cmd = Package[9] * 256 + Package[10];  // CMD
            //Debug
            System.Diagnostics.Debug.WriteLine("convertData:" + BitConverter.ToString(Package.ToArray()));
            System.Diagnostics.Debug.WriteLine("appID {0} deviceID {1} --------------------data:appid {2}  device id {3}-- cmd {4}   Package.Count{5}",
            operate_mod, dest_addr, XCoreData.coreData.APP_ID,
            XCoreData.coreData.Device_ID, cmd, Package.Count);


            // Mode 0xFFFF is a device-info reply. Anything else is a command reply and is handled
            // only when it targets the current Device_ID.
            if (operate_mod == 0xFFFF)
            {
                CDeviceInfo tempdevinfo = new CDeviceInfo();
                // Byte 31 is read for the version, so the frame needs at least 32 bytes.
                if (Package.Count > 31)
                {
                    System.Diagnostics.Debug.WriteLine("devinfo new is no NULL,so continue..below...pp length is {0}.  CMD is {1}.", Package.Count, cmd);
                    tempdevinfo.devProv.pMachineID = (ushort)((Package[11] << 8) + Package[12]);
                    tempdevinfo.devProv.pDeviceID = (ushort)((Package[13] << 8) + Package[14]);
                    // Replies whose machine ID is not 22 are ignored. For accepted replies the
                    // device ID is then forced to 0x1000, whatever bytes 13–14 held.
                    if (tempdevinfo.devProv.pMachineID != 22)
                    {
                        return;
                    }
                    tempdevinfo.devProv.pDeviceID = 0x1000;
                    tempdevinfo.AppID = tempdevinfo.devProv.pMachineID;
                    tempdevinfo.DeviceID = tempdevinfo.devProv.pDeviceID;
                    // Bytes 15 to 30 hold the 16 name bytes.
                    int index = 15;
                    for (int i = 0; i < 16; i++)
                        tempdevinfo.devProv.pDeviceName[i] = Package[index++];
                    tempdevinfo.strDevName = tempdevinfo.devProv.strDevName;
                    tempdevinfo.iFirmwareVersion = "Mcu: " + verCal(Package[31]);
                    tempdevinfo.iIsReady = true;
                    string th = tempdevinfo.getDevInfo();

                    // With no index, UpdateIPInfo uses -1. That lookup throws, the empty catch
                    // absorbs it, and only the Connect button is enabled.
                    Task.Factory.StartNew(() =>
                    {
                        BeginInvokeDevInfo(tempdevinfo);
                        var _workAction = this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateIPInfo();
                        }));
                    });
                }
            }
            else
            {
                if (XCoreData.coreData.Device_ID == dest_addr) ////如果 目标设备id 等于 返回的id
                {
  
                    switch (cmd)
                    {
                     // Reply to the DSP update request. A result byte 13 of 0 switches to DSP
                     // mode, announces the last segment index, waits 10 ms and sends segment 0.
                     case 242:
                            if (Package.Count < 14) break;
                            int resutl_245 = Package[13];
                            if(resutl_245 == 0) //ok
                            {
                                FinalConst.updateType = 2 ; //switch to DSP updatemode
                                int index = 0;
                                int dsp_index = XCoreData.coreData.firmware_segment[1] -1 ;
                                CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1026, 771, dsp_index);
                                Thread.Sleep(10);
                                CMDSender.sendCMD_DSP_FirmwareUpdate(index, XCoreData.coreData.getArayData(1, index), XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID); //触发 可以进入bootloader;
                            } 
                            break;

                        case 243:
                            if (Package.Count < 14) break;
                            // The segment index is byte 11 times 100 plus byte 12. For example,
                            // bytes 3 and 7 give 307, not 3×256+7.
                            int getIndex_255 = Package[11] * 100 + Package[12];
                            int getResult_255 = Package[13];
                            int iMaxSegment = XCoreData.coreData.firmware_segment[1];
                            System.Diagnostics.Debug.WriteLine("receve dsp do program  with {0} res is {1}   segmax is {2}", getIndex_255, getResult_255, iMaxSegment);
                            if (getResult_255 == 0)
                            {
                                if (getIndex_255 < iMaxSegment)
                                {
                                    CMDSender.sendCMD_DSP_FirmwareUpdate(getIndex_255, XCoreData.coreData.getArayData(1, getIndex_255), XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
                                    // Segments are still sent up to iMaxSegment−1, but the
                                    // progress message goes out only for indexes from 1 to
                                    // iMaxSegment−2. With 10 segments, that means 1 to 8.
                                    if (getIndex_255 > 0 && getIndex_255 < iMaxSegment - 1)
                                    {
                                        CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1026, 769, getIndex_255); //发送当前下载进度
                                    }
                                }
                            }
                            break;

                        case 245:
                            System.Diagnostics.Debug.WriteLine("Dsp update finish over................................");
                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1026, 0x0305, 0);

                            break;
                        case 238:
                            System.Diagnostics.Debug.WriteLine("receive mcu iap enter ..................");
                            break;

                        // Bytes 11 and 12 are combined as index = b11×100 + b12 and passed on as
                        // message 768.
                        case 239:
                            if (Package.Count < 13) break;
                            int resutlt = Package[11] *100 + Package[12];
                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1026, 768, resutlt);
                            System.Diagnostics.Debug.WriteLine("mcu__-reeady program...over. ................indexMax..{0} devID {1}", resutlt, dest_addr);
                            break;

                        case 240:
                            if (Package.Count < 13) break;
                            int index_223 = Package[11] * 100 + Package[12]; // mcu begin progress  
                            int segMaxMCU = 0;
                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1026, 769, index_223); //发送当前下载进度
                            // Selects the firmware array for getArayData: 2 when isMCU1763 is
                            // true, otherwise 0. The index the device asked for picks the segment
                            // sent back.
                            if (XCoreData.coreData.isMCU1763())
                            {
                                segMaxMCU = 2;
                            }else
                            {
                                segMaxMCU = 0;
                            }
                            System.Diagnostics.Debug.WriteLine("receive firmware......program..ing index :{0},flag:{1}", index_223, segMaxMCU);
                            CMDSender.sendCMD_MCU_FirmwareUpdate(index_223, XCoreData.coreData.getArayData(segMaxMCU, index_223), XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
                            System.Diagnostics.Debug.WriteLine("\nbegin send MCU firmware......program..flag {0}  index {1}....", segMaxMCU, index_223);
                            break;

                        case 241:
                            System.Diagnostics.Debug.WriteLine("finish update firmware now...");
                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1026, 770,0);
                            // Clears the shared frame buffer. recByte clears it again after this
                            // method returns.
                            m_recCmd.Clear();
                            break;

                        case 0x21: //33 return power on 
                            //power on ok;
                            break;

                        case 244:
                            if (Package.Count < 13) break;
                            int DSP_pindex_244 = Package[11] * 100 + Package[12]; // DSP 
                            XCoreData.coreData.iReciveDspFirmware_withPindex(DSP_pindex_244);
                            XCoreData.coreData.pushDspData_toExport(Package);
                            // The readback is reported finished only when index 399 arrives and
                            // isDsp_Recev_Finish also holds. Any other index is reported as
                            // progress.
                            if (DSP_pindex_244 == 399 && XCoreData.coreData.isDsp_Recev_Finish())
                            {
                                CMDSender.sendMsgWithoutData("DSPReadWindow", 1027, 775, 0);
                            }
                            else
                            {
                                CMDSender.sendMsgWithoutData("DSPReadWindow", 1027, 774, DSP_pindex_244);
                            }
                            break;

                        case 106:
                            int pindex = Package[11];
                            System.Diagnostics.Debug.WriteLine("receive return from memory import  {0}", pindex);
                            // Asks for the next memory package while the index is below 33, so the
                            // last request is for package 33.
                            if (pindex < 33)
                            {
                                CMDSender.sendCMD_ImportMemory(pindex + 1);
                                CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1029, 777, pindex);
                            }
                            break;

                        // Stores each memory package for export and reports its index byte 11.
                        case 102:
                            int cmic_index = Package[11];
                            System.Diagnostics.Debug.WriteLine("memory package receive :{0}", cmic_index);
                            XCoreData.coreData.pushMemoryData_toExport(Package);
                            CMDSender.sendMsgWithoutData("FirmwareUpdateWindow", 1029, 776,cmic_index);
                            break;

                        default:
                            break;
                    }
                    System.Diagnostics.Debug.WriteLine("\n--over receive...");
                }
            }
        }

        /// <summary>
        /// Handles frames from the probe sockets. It applies the same device-info checks as
        /// convertData but passes the socket index, so UpdateIPInfo can fill in that socket's
        /// address. Other modes are ignored.
        /// </summary>
        void verfiConvertData(int sockindex, List<byte> Package)
        {
            int operate_mod = Package[5] * 256 + Package[6];
            int dest_addr = Package[7] * 256 + Package[8]; //dest address; set also as target id.
            int cmd = Package[9] * 256 + Package[10];  // CMD
            //Debug
            System.Diagnostics.Debug.WriteLine("convertData:" + BitConverter.ToString(Package.ToArray()));
            System.Diagnostics.Debug.WriteLine("appID {0} deviceID {1} --------------------data:appid {2}  device id {3}-- cmd {4}   Package.Count{5}",
            operate_mod, dest_addr, XCoreData.coreData.APP_ID,
            XCoreData.coreData.Device_ID, cmd, Package.Count);


            if (operate_mod == 0xFFFF)
            {
                CDeviceInfo tempdevinfo = new CDeviceInfo();
                if (Package.Count > 31)
                {
                    System.Diagnostics.Debug.WriteLine("devinfo new is no NULL,so continue..below...pp length is {0}.  CMD is {1}.", Package.Count, cmd);
                    tempdevinfo.devProv.pMachineID = (ushort)((Package[11] << 8) + Package[12]);
                    tempdevinfo.devProv.pDeviceID = (ushort)((Package[13] << 8) + Package[14]);
                    if (tempdevinfo.devProv.pMachineID != 22)
                    {
                        return;
                    }
                    tempdevinfo.devProv.pDeviceID = 0x1000;
                    tempdevinfo.AppID = tempdevinfo.devProv.pMachineID;
                    tempdevinfo.DeviceID = tempdevinfo.devProv.pDeviceID;
                    int index = 15;
                    for (int i = 0; i < 16; i++)
                        tempdevinfo.devProv.pDeviceName[i] = Package[index++];
                    tempdevinfo.strDevName = tempdevinfo.devProv.strDevName;
                    tempdevinfo.iFirmwareVersion = "Mcu: " + verCal(Package[31]);
                    tempdevinfo.iIsReady = true;
                    string th = tempdevinfo.getDevInfo();

                    Task.Factory.StartNew(() =>
                    {
                        BeginInvokeDevInfo(tempdevinfo);
                        var _workAction = this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateIPInfo(sockindex);
                        }));
                    });
                }
            }
            
        }

        /// <summary>
        /// Builds frames per probe socket. The first three bytes must be 0x01, 0x20, 0x03, and a
        /// mismatch empties the buffer. A frame is complete when the count is above 12 and equals
        /// the length in bytes 3–4. No end byte is checked.
        /// </summary>
        void verifyReadByte(int sockindex, byte ch)
        {
            if (m_recCmd2[sockindex].Count() < 3)
            {
                // 不是接受数据包, 则清空队列
                if (m_recCmd2[sockindex].Count() == 0 && ch != 0x01)
                {
                    m_recCmd2[sockindex].Clear();
                    return;
                }
                else if (m_recCmd2[sockindex].Count() == 1 && ch != 0x20)
                {
                    m_recCmd2[sockindex].Clear();
                    return;
                }
                else if (m_recCmd2[sockindex].Count() == 2 && ch != 0x03)
                {
                    m_recCmd2[sockindex].Clear();
                    return;
                }
            }
            // Bytes that pass the header checks are always appended. Bytes after the first three
            // are appended without checks.
            m_recCmd2[sockindex].Add(ch);
            if (m_recCmd2[sockindex].Count() > 12)
            {
                int count1 = m_recCmd2[sockindex][3] * 256 + m_recCmd2[sockindex][4];
                if (m_recCmd2[sockindex].Count() == count1)
                {
                    // The buffer is copied before it is cleared, because the thread-pool parse
                    // runs after this method has reset the list.
                    var myList = m_recCmd2[sockindex].ToArray().ToList();                    
                    ThreadPool.QueueUserWorkItem(s =>
                    {
                        verfiConvertData(sockindex, myList);
                    });
                    m_recCmd2[sockindex].Clear();
                }
            }


        }

        /// <summary>
        /// Formats a version byte as two hex digits with a dot after the first. For example, 0x12
        /// gives "1.2" and 0xA3 gives "A.3". Zero gives an empty string.
        /// </summary>
        public string verCal(byte ver)
        {
            if (ver == 0)
                return "";

            string verstr = ver.ToString("X2");
            return verstr.Insert(1, ".");
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            new AboutWindow
            {
                Owner = this
            }.ShowDialog();
        }

        /// <summary>
        /// Runs on the dispatcher. When not searching it shows the connected state, otherwise it
        /// sends the device-ID scan command.
        /// </summary>
        private void NetCilent_onConnectedEvent(int cilentindex, string conIP, System.EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new ThreadStart(delegate
              {
                  if (!IsSearching)
                  {
                      XCover.setLedStatus(XCover.LED_Status.led_green, this.StatusLed);
                      this.conectBtn.Content = "Disconnect";
                  }
                  else
                  {
                      CMDSender.sendCMD_scanDevicesID(); //获取设备id
                  }
              }
             )
             );
        }

        /// <summary>
        /// Feeds bytes into the same shared buffer as the other receive handlers. It is not
        /// subscribed in the constructor.
        /// </summary>
        private void NetCilent_ReceiveByteEvent(int cilentindex,string a, byte[] m_rData, int dlen, System.EventArgs e)
        {
            for (int i = 0; i < dlen; ++i)
            {
                recByte(m_rData[i]);
            }
        }

        /// <summary>
        /// Subscribed to both shared clients' connected events in the constructor. It leaves
        /// IsSearching as it was.
        /// </summary>
        private void onCommuteConnected(int SocketIndex, string conIP, System.EventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new ThreadStart(delegate
              {
                  if (!IsSearching)
                  {
                      XCover.setLedStatus(XCover.LED_Status.led_green, this.StatusLed);
                      this.conectBtn.Content = "Disconnect";
                  }
                  else
                  {
                      CMDSender.sendCMD_scanDevicesID(); //获取设备id
                  }
              }
             )
             );
        }

        /// <summary>
        /// Subscribed to both shared clients' disconnect events. It leaves the LED and button
        /// unchanged.
        /// </summary>
        private void onCommuteDisconnected(int SocketIndex, string addr, System.EventArgs e)
        {
        }

        private void onCommuteReceiveByte(int SocketIndex, string addr, byte[] m_rData, int dlen, System.EventArgs e)
        {
            for (int i = 0; i < dlen; ++i)
            {
                recByte(m_rData[i]);
            }
        }

        /// <summary>
        /// A new scan drops the old address list, so indexes are rebuilt from scratch.
        /// </summary>
        private void onScanBegin(object sender, System.EventArgs e)
        {
            connevtIp.Clear();
        }

        /// <summary>
        /// Network results other than the local address start a probe at the position this address
        /// has in scanedIpList. Only the first serial result is kept, and it is connected at once.
        /// </summary>
        private void onScanChanged(object sender, RouterInfo rpinfo, System.EventArgs e)
        {
            if (rpinfo.RouterStyle != Device_AccesType.Device_Com && rpinfo.RouterAddr != IPProces.getIPAddress())
            {
                connectionType = Device_AccesType.Device_Lan;
                // If the address is not in scanedIpList, the current list length is used as the
                // index. ConnectToDecideIP then skips the connect whenever that index falls
                // outside scanedIpList.
                int scanIndex = connevtIp.Count;
                for (int i = 0; i < deviceScaner.scanedIpList.Count; i++)
                    if (deviceScaner.scanedIpList[i].RouterAddr == rpinfo.RouterAddr) { scanIndex = i; break; }
                // Pads the list so the index exists. For example, index 2 on an empty list adds
                // three empty strings, and the third is then replaced.
                while (connevtIp.Count <= scanIndex)
                    connevtIp.Add("");
                connevtIp[scanIndex] = rpinfo.RouterAddr;
                ConnectToDecideIP(scanIndex);
                IProuterInfo = rpinfo;
                return;
            }
            if (rpinfo.RouterStyle == Device_AccesType.Device_Com && this.COMrouterInfo == null)
            {
                this.COMrouterInfo = rpinfo;
                connevtCom = this.COMrouterInfo.RouterAddr;
                ComCilent.comCilent.connect(connevtCom);
            }
        }

        /// <summary>
        /// Network results are applied first. A serial result is applied second and overwrites the
        /// text box and connectionType, so serial wins when both were found.
        /// </summary>
        private void onScanStop(object sender, System.EventArgs e)
        {
            this.IsSearching = false;
            if (this.IProuterInfo != null)
            {
                this.connectionInfo.Text = this.IProuterInfo.RouterAddr;
                this.conectBtn.IsEnabled = true;
                this.connectionType = Device_AccesType.Device_Lan;
            }
            if (this.COMrouterInfo != null)
            {
                this.connectionInfo.Text = this.connevtCom;
                this.conectBtn.IsEnabled = true;
                connectionType = Device_AccesType.Device_Com;
            }
        }

        /// <summary>
        /// Clears the socket's buffer, then sends a fixed 13-byte query. It starts with the 0x01
        /// 0x20 0x03 header and a length of 13, followed by 0xFFFF in the mode and target fields
        /// and command 3.
        /// </summary>
        private void onVerifyConnected2(int SocketIndex, string conIP, System.EventArgs e)
        {
            m_recCmd2[SocketIndex].Clear();
            byte[] sendFrame = { 0x01, 0x20, 0x03, 0, 13, 0xFF, 0xFF, 0xFF, 0xFF, 00, 3, 0x6C, 0x40 };
            if (verifyClient[SocketIndex] != null && verifyClient[SocketIndex].isConnected())
                verifyClient[SocketIndex].sendByte(sendFrame);
        }

        private void onVerifyDisconnected2(int SocketIndex, string addr, System.EventArgs e)
        {

        }

        /// <summary>
        /// Passes each byte, with the socket index, to verifyReadByte so every probe keeps its own
        /// frame state.
        /// </summary>
        private void onVerifyReceiveByte2(int SocketIndex, string addr, byte[] m_rData, int dlen, System.EventArgs e)
        {
            for (int i = 0; i < dlen; ++i)
            {
                this.verifyReadByte(SocketIndex, m_rData[i]);
            }
        }

        /// <summary>
        /// Builds frames for the shared links. The header is 0xCC, 0x20, 0x03, and a mismatch at
        /// any of those positions empties the buffer and drops the byte.
        /// </summary>
        void recByte(byte ch)
        {
            if (m_recCmd.Count() == 0 && ch != 0xCC)
            {
                m_recCmd.Clear();
                return;
            }
            else if (m_recCmd.Count() == 1 && ch != 0x20)
            {
                m_recCmd.Clear();
                return;
            }
           else  if (m_recCmd.Count() == 2 && ch != 0x03)
            {
                m_recCmd.Clear();
                return;
            }
            else
            {
                m_recCmd.Add(ch);
                if (m_recCmd.Count() > 5)
                {
                    // Once six bytes are held, bytes 3–4 give the total frame length, big-endian.
                    // A length below 12 is treated as garbage.
                    int length = m_recCmd[3] *256 + m_recCmd[4];
                    if (length < 12)
                    {
                        m_recCmd.Clear();
                        return;
                    }
                    // A frame is complete only when the count reaches the stated length and its
                    // last byte is 0x55. If the last byte differs, the buffer is discarded once
                    // the count reaches the stated length.
                    if (m_recCmd.Count() == length && m_recCmd[length -1] == 0x55)
                    {
                        int cmd = m_recCmd[9] * 256 + m_recCmd[10];
                        System.Diagnostics.Debug.Write("cmd:"+cmd);
                        convertData(m_recCmd);
                        m_recCmd.Clear();
                    }
                    else if (m_recCmd.Count() >= length)
                    {
                        // The stated length was reached without the 0x55 end byte, so the frame is
                        // dropped. For example, with length 14, byte 13 must be 0x55.
                        m_recCmd.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while a scan is running, so a scan already in progress is not restarted.
        /// </summary>
        private void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsSearching)
            {
                this.BeginRefresh();
            }
        }

        private void saveIP_toInifile()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\lib\\ipconfig.ini";
            IOOperationINI INIHelper = new IOOperationINI(path);
            // Writes the text only when it is a valid IP, so a serial port name in the box is
            // never stored.
            if (UtilCover.IPCheck(this.connectionInfo.Text.Trim()))
            {
                string ipfromTextbox = this.connectionInfo.Text.Trim();
                INIHelper.IniWriteValue("IP-Config", "DeviceIP", ipfromTextbox);
            }
        }

        private void updateBtn_Click(object sender, RoutedEventArgs e)
        {
            CDeviceInfo scanDev = new CDeviceInfo();
            // Copies the IDs from the last reported device into the core data before the modal
            // update window opens. If no device has been reported, the values come from a fresh
            // CDeviceInfo.
            XCoreData.coreData.APP_ID = devInfo.devProv.pMachineID;
            XCoreData.coreData.Device_ID = devInfo.devProv.pDeviceID;
            scanDev = devInfo;
            XCoreData.coreData.backDevice_ID = XCoreData.coreData.Device_ID;
            XCoreData.coreData.setDevID1763(XCoreData.coreData.Device_ID);
            FirmwareProcess test = new FirmwareProcess();
            test.Owner = this;
            test.ShowDialog();
        }

        void UpdateIPInfo(int sockindex= -1)
        {
            // 对键位进行判断找到要连接的 返回ip的webSocket,如果有则进行断开操作
            try
            {
                // Shows this socket's scanned address, then closes both the probe client and the
                // shared network client. Any lookup or disconnect error is swallowed.
                connectionInfo.Text = connevtIp[sockindex];
                verifyClient[sockindex].disConnect();
                NetCilent.netCilent.disConnect();
            }
            catch
            { 
            }
            // Runs even when the try block failed, so the button is always enabled.
            conectBtn.IsEnabled = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            saveIP_toInifile();
            NetCilent.netCilent.clear();
            // Saves the address and clears the network client, then ends the process without
            // waiting for other windows.
            Environment.Exit(0);
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads the settings after the window appears, so the title and firmware settings come
        /// from the INI file.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            readIniFile();
        }

        /// <summary>
        /// Returns null until the constructor has finished.
        /// </summary>
        public static MainWindow  GetInstance()
        {
            return mainWindow;
        }
    }
}
