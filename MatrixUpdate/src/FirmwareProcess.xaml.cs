/*
 * Runs a device firmware update from a WPF window. On load it reads eleven firmware images from
 * the lib folder into the shared XCoreData.coreData, transforming each byte as it goes. An update
 * button picks one image by APP_ID and button name, sends a reset command and then starts a resend
 * timer. That timer keeps sending enter-ready until the device answers with window messages, which
 * MessageReceiver passes to WindowMsg_recevierWndProc. Those messages stop the timer, drive the
 * progress bar and LEDs, and use m_updateFlag to chain the MCU, second MCU and DSP stages. The
 * receiver and countdown clock are static, so the constructor subscribes to them and
 * Window_Closing must unsubscribe.
 */
using CommLibrary;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MatrixUpdate
{
    /// <summary>
    /// FirmwareProcess.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareProcess : Window
    {
        public static CommLibrary.CDeviceInfo devtest = new CommLibrary.CDeviceInfo();

        /// <summary>
        /// Static, so one receiver outlives every instance of this window; the handler added in the
        /// constructor is removed in Window_Closing so a closed window gets no more messages.
        /// </summary>
        private static MessageReceiver m_MsgRecver = new MessageReceiver("FirmwareUpdateWindow", "FirmwareUpdateWindow");

        /// <summary>
        /// Also static; DelayWaitTime can be used in this static initializer because it is a const
        /// fixed at compile time. Its countdown and end events reach this window through
        /// clockCountDown and clockOverProces.
        /// </summary>
        private static ReverClock rclock = new ReverClock(DelayWaitTime);
        /// <summary>
        /// Milliseconds: the pause after the reset command before the resend timer starts, and the
        /// pause on the UI thread after an update stage finishes.
        /// </summary>
        private const int DELAYS = 3000;
        private const int DelayWaitTime = 16;
        /// <summary>
        /// Ticks once a second while an update waits for the device; started by updateBtn_Click and
        /// stopped when message code 768 or 769 arrives.
        /// </summary>
        public System.Timers.Timer ResendEFTimer;

        /// <summary>
        /// Setting Enabled starts the timer, so the final Stop leaves it created, hooked up and
        /// idle; the empty catch ignores a failing Stop.
        /// </summary>
        public void initialCanResendEFTimer()
        {
            ResendEFTimer = new System.Timers.Timer(1000);
            ResendEFTimer.AutoReset = true;
            ResendEFTimer.Enabled = true;
            ResendEFTimer.Elapsed += new System.Timers.ElapsedEventHandler(ResendEFTimer_elapsed);
            try
            {
                ResendEFTimer.Stop();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread. Each tick counts up, and once
        /// LoopSendCount passes 6 it resets and resends, so starting from zero the seventh tick,
        /// about seven seconds in, sends enter-ready.
        /// </summary>
        private void ResendEFTimer_elapsed(object sender, ElapsedEventArgs e)
        {
            XCoreData.coreData.LoopSendCount++;
            if (XCoreData.coreData.LoopSendCount > 6)
            {
                XCoreData.coreData.LoopSendCount = 0;
                sendLoop_MCU_EnterReady();
            }
        }

        private OpenFileDialog openDlg = new OpenFileDialog();
        private double ResetElaps = 1000;
        private SaveFileDialog saveDlg = new SaveFileDialog();

        public int FW_FILE_Index = 1;

        public FirmwareProcess()
        {
            InitializeComponent();
            initialCanResendEFTimer();
            XCoreData.shareData();
            m_MsgRecver.WndProc += new EventHandler<MessageEventArgs>(WindowMsg_recevierWndProc);
            rclock.countDownEvent += new CommLibrary.ReverClock.clockCountDown(clockCountDown);
            rclock.clockOverEvent += new CommLibrary.ReverClock.clockOver(clockOverProces);

            // Shows m_fileWareVer[0] as it stands now, before Window_Loaded reads the firmware
            // files.
            lab0.Text += XCoreData.coreData.m_fileWareVer[0];
            // The device-type checks are separate ifs, so an APP_ID that matches none keeps the
            // label text from the XAML.
            if (XCoreData.coreData.APP_ID == FinalConst.RD_NET_APP_ID)//RDNet
            {
                labM.Text = "DEVICE TYPE: RDNet";
            }
            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP102_APP_ID)//DSP380
            {
                labM.Text = "DEVICE TYPE: DSP380/DSP380S";
            }
            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP104_APP_ID)
            {
                labM.Text = "DEVICE TYPE: DSP390";
            }
            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP204_APP_ID)//DSP240
            {
                labM.Text = "DEVICE TYPE: DSP240";
            }
            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP104LCD_APP_ID)//HQ390
            {
                labM.Text = "DEVICE TYPE: HQ390";
            }
            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP204LCD_APP_ID)//DSP240LCD
            {
                labM.Text = "DEVICE TYPE: DSP240LCD";
            }
            
        }
        /// <summary>
        /// Stops and disposes the resend timer when the window closes, then forces a full garbage
        /// collection.
        /// </summary>
        public void clearTimer()
        {
            ResendEFTimer.Stop();
            ResendEFTimer.Close();
            GC.Collect();
        }

        /// <summary>
        /// The clock may raise this off the UI thread, so the label update is queued on the
        /// Dispatcher; cDown is the number of seconds left.
        /// </summary>
        public void clockCountDown(int cDown, System.EventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                UpdateInfo("The Device is Rebooting . Please wait " + cDown + " seconds");
            }));
        }

        /// <summary>
        /// When the countdown ends, the second-MCU reset is sent from the UI thread, where
        /// sendcmd_MCU1763 can show its message box.
        /// </summary>
        public void clockOverProces(System.EventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                sendcmd_MCU1763();
            }));
        }

        /// <summary>
        /// Arguments are placed out of order: {1} takes index 0 and {0} takes index 1, so versions
        /// A, B, C give "Dsp Ver: A Mcu Ver: B McuII Ver: C".
        /// </summary>
        public string getFirmwareVerStr()
        {
            return String.Format("\nDsp Ver: {1} Mcu Ver: {0}  McuII Ver: {2}",
                    XCoreData.coreData.m_fileWareVer[1],
                    XCoreData.coreData.m_fileWareVer[0],
                    XCoreData.coreData.m_fileWareVer[2]
                    );
        }


        /// <summary>
        /// Counts the loaded flags of all eleven slots, but the count is not returned; the result
        /// is always an empty string, which loadFirmwares writes to the status line.
        /// </summary>
        public string gNumFiles()
        {
            int num = 0;
            for (int i = 0; i < 11; i++)
            {
                if (XCoreData.coreData.firmware_loaded[i])
                {
                    num++;
                }
            }
            return "";
        }


        /// <summary>
        /// flag indexes both FIRMWARE_Files and STRFirmares and picks which of the eleven image
        /// slots to fill. The loaded flag is cleared first, so a missing or failed file leaves the
        /// slot marked unloaded.
        /// </summary>
        public void load_fimwareFile(int flag)
        {
            string BinFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\lib\\" + FinalConst.FIRMWARE_Files[flag];
            bool loaded;
            XCoreData.coreData.firmware_loaded[flag] = false;
            Debug.WriteLine("file name is : " + BinFilePath);
            if (File.Exists(BinFilePath))
            {
                Debug.WriteLine("file is exist ");
                loaded = readFileFromLocal(BinFilePath, flag);
                XCoreData.coreData.firmware_loaded[flag] = loaded;
            }
            else
            {
                Debug.WriteLine("file is not exist ");
                loaded = XCoreData.coreData.firmware_loaded[flag] = false;
            }
            string strSuccLoad = String.Format("{0} loaded sucessfull ,"
                                               + "firmware version: {1}",
                                               FinalConst.STRFirmares[flag],
                                               XCoreData.coreData.m_fileWareVer[flag]);
            string strFailLoad = String.Format("{0} firmware file does not exists or loaded failure ", FinalConst.STRFirmares[flag]);
            UpdateInfo(loaded ? strSuccLoad : strFailLoad);
            // Any missing or unreadable image shows a message box and closes the window.
            if (loaded == false)
            {
                System.Windows.MessageBox.Show(strFailLoad);
                Close();
            }
        }
        /// <summary>
        /// Loads slots 0 to 10, the same range updateBtn_Click chooses from, then calls
        /// resetUpdateFalg before any update begins.
        /// </summary>
        public void loadFirmwares()
        {
            for (int i = 0; i < 11; i++)
            {
                load_fimwareFile(i);
            }
            UpdateInfo(gNumFiles());
            XCoreData.coreData.resetUpdateFalg();
        }
        /// <summary>
        /// Only a file that readMemoryFileFromLocal accepts is imported, and the import command is
        /// sent only when the network client is connected, not the serial one.
        /// </summary>
        public void loadMemory_fromLocal()
        {
            Debug.WriteLine("load memory from local");
            openDlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            openDlg.Filter = "Memory File|*.Memy";
            openDlg.CheckFileExists = true;

            var result = openDlg.ShowDialog();

            if (result == true)
            {
                String path = openDlg.FileName;
                if (readMemoryFileFromLocal(path))
                {
                    if (NetCilent.netCilent.isConnected())
                        CMDSender.sendCMD_ImportMemory(0);
                }
            }
        }

        /// <summary>
        /// Writes m_meoryRead as it stands to the chosen path; answering No or cancelling the save
        /// dialog writes nothing.
        /// </summary>
        public void popupDialogForChoose()
        {
            if (System.Windows.MessageBox.Show("Do you want to save to file ?", "Confirmation",
                                               System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Debug.WriteLine("you choose yes item to save");
                saveDlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
                saveDlg.Filter = "Memory File|*.Memy";
                saveDlg.OverwritePrompt = true;

                var result = saveDlg.ShowDialog();

                if (result == true)
                {
                    String path = saveDlg.FileName;
                    //save memory file
                    IOBinaryOperation.WriteBinaryToFile(path, XCoreData.coreData.m_meoryRead);
                }
            }
        }
        /// <summary>
        /// Swaps the two nibbles, so 0x12 becomes 0x21; applying it twice gives back the input.
        /// </summary>
        public byte ReverseByte(byte Temp)
        {
            byte C1;
            byte C2;
            C1 = (byte)((Temp >> 4) & 0x0F);
            C2 = (byte)(Temp & 0x0F);
            Temp = (byte)((C2 << 4 & 0xf0) + C1);
            return Temp;
        }
        /// <summary>
        /// Swaps nibbles, rotates left by n bits, then swaps back. For 0x12 with n = 1: the swap
        /// gives 0x21, the rotation gives 0x42 and the swap back gives 0x24. Rotating by 8 is a
        /// full turn, so only n mod 8 changes the result.
        /// </summary>
        public byte GO_ShiftByte(byte Temp, byte n)
        {
            byte C1;
            byte C2;
            byte i = 0;
            C1 = (byte)((Temp >> 4) & 0x0F);
            C2 = (byte)(Temp & 0x0F);
            Temp = (byte)((C2 << 4 & 0xff) + C1);
            for (i = 0; i < n; i++)
            {
                // The top bit is carried round to bit 0, so each pass is a rotation, not a shift.
                if ((Temp & 0x80) == 0x80)
                    C1 = 1;
                else
                    C1 = 0;
                C2 = (byte)(Temp << 1);
                Temp = (byte)((C2 & 0xfe) + C1);
            }
            C1 = (byte)((Temp >> 4) & 0x0F);
            C2 = (byte)(Temp & 0x0F);
            Temp = (byte)((C2 << 4) + C1);
            return Temp;
        }

        /// <summary>
        /// Mirror of GO_ShiftByte with a right rotation, so the same n undoes it: 0x24 with n = 1
        /// gives 0x42, then 0x21, then 0x12.
        /// </summary>
        public byte BACK_ShiftByte(byte Temp, byte n)
        {
            byte C1;
            byte C2;
            int i = 0;
            C1 = (byte)((Temp >> 4) & 0x0F);
            C2 = (byte)(Temp & 0x0F);
            Temp = (byte)((C2 << 4 & 0xff) + C1);
            for (i = 0; i < n; i++)
            {
                // The low bit wraps round to bit 7.
                if ((Temp & 0x01) == 1)
                    C1 = 0x80;
                else
                    C1 = 0;
                C2 = (byte)(Temp >> 1);
                Temp = (byte)((C2 & 0x7f) + C1);
            }
            C1 = (byte)((Temp >> 4) & 0x0F);
            C2 = (byte)(Temp & 0x0F);
            Temp = (byte)((C2 << 4) + C1);
            return Temp;
        }
        /// <summary>
        /// Stores each file byte b as ReverseByte(BACK_ShiftByte(b, 5)). The outer nibble swaps
        /// cancel, so the net effect is a nibble swap followed by a right rotation by five: 0x12
        /// becomes 0x21, then 0x09. An empty file returns false without touching the slot.
        /// </summary>
        public bool readFileFromLocal(String filepath, int flag)
        {
            XCoreData.shareData();
            bool readed = false;
            int filelen = (int)IOBinaryOperation.FileLength(filepath);
            Debug.WriteLine("read file length is : {0}   flag is :{1}", filelen, flag);
            if (filelen > 0)
            {
                // The segment count is kept per slot; the enter-ready resend, the DSP reset and
                // the progress bar all read it later.
                int seg = XCoreData.coreData.firmware_segment[flag] = IOBinaryOperation.CalcDataSegments_fromFileLen(filelen);
                Debug.WriteLine("read file with seg flag {0} segment {1}", flag, seg);
                // Must run before the copy below, which writes into m_fileWare[flag].
                XCoreData.coreData.initFirmwareData(filelen, flag);
                byte[] tmpArray = new byte[filelen];

                if (File.Exists(filepath))
                {
                    tmpArray = IOBinaryOperation.ReadBinaryFile(filepath, filelen);
                    for (int i = 0; i < filelen; i++)
                    {
                        XCoreData.coreData.m_fileWare[flag][i] = ReverseByte(BACK_ShiftByte(tmpArray[i], 5));
                    }
                    readed = true;
                    int arrLen = XCoreData.coreData.m_fileWare[flag].Length;
                    Debug.WriteLine("file mcu length is : {0}  tmp length is : {1} ", arrLen, tmpArray.Length);
                }


                // Dumps each 1024-byte segment to the debug output. Array.Copy throws unless
                // m_fileWare[flag] holds at least the segment count times 1024 bytes, and this
                // loop runs even when the second existence check fails.
                for (int i = 0; i < XCoreData.coreData.firmware_segment[flag]; i++)
                {
                    byte[] buf = new byte[1024];
                    Array.Copy(sourceArray: XCoreData.coreData.m_fileWare[flag], sourceIndex: i * 1024,
                        destinationArray: buf,
                        destinationIndex: 0, length: 1024);
                    Debug.WriteLine(BitConverter.ToString(buf));
                }
            }
            return readed;
        }

        /// <summary>
        /// Accepts only a file of exactly 99627 bytes. The buffer is cleared as soon as the file is
        /// non-empty, so a file of the wrong size leaves m_meoryRead cleared and returns false.
        /// </summary>
        public bool readMemoryFileFromLocal(String filepath)
        {
            XCoreData.shareData();
            bool readed = false;
            int filelen = (int)IOBinaryOperation.FileLength(filepath);
            Debug.WriteLine("read file length is : {0}", filelen);
            if (filelen > 0)
            {
                XCoreData.coreData.clearMemoryRead();
                if (File.Exists(filepath) && filelen == 99627)
                {
                    XCoreData.coreData.m_meoryRead = IOBinaryOperation.ReadBinaryFile(filepath, filelen);
                    readed = true;
                }
            }
            return readed;
        }

        /// <summary>
        /// Needs image slot 2; without it only a message box is shown. Otherwise Device_ID is
        /// switched to devid1763 before the reset, so later enter-ready resends from the timer go
        /// to that id.
        /// </summary>
        public void sendcmd_MCU1763()
        {
            if (!XCoreData.coreData.firmware_loaded[2])
            {
                System.Windows.MessageBox.Show("Firmware MCUII is not exists or has been damaged.");
            }
            else
            {
                Debug.WriteLine("XCoreData.coreData.devid1763:" + XCoreData.coreData.devid1763);
                XCoreData.coreData.Device_ID = XCoreData.coreData.devid1763;
                UInt16 appid = XCoreData.coreData.APP_ID;
                UInt16 devid = XCoreData.coreData.devid1763;
                CMDSender.sendCMD_MCU_GotoRest(appid, devid);
                Debug.WriteLine("send mcu1763 update now.............");
                UpdateInfo("Begin update MCU2 now...");
            }
        }

        /// <summary>
        /// Called from the resend timer's thread. It reads APP_ID, Device_ID and the segment count
        /// of the FW_FileIndex image at call time, so changes made by the message handler apply to
        /// the next resend.
        /// </summary>
        public void sendLoop_MCU_EnterReady()
        {
            Debug.WriteLine("sendLoop_MCU_EnterReady XCoreData.coreData.Device_ID:" + XCoreData.coreData.Device_ID);
            UInt16 appid = XCoreData.coreData.APP_ID;
            UInt16 devid = XCoreData.coreData.Device_ID;
            int firmware_index = 0;
            firmware_index = XCoreData.coreData.FW_FileIndex;
            int seg = 0;
            seg = XCoreData.coreData.firmware_segment[firmware_index];
            CMDSender.sendCMD_MCU_EnterReady(appid, devid, seg);
        }

        /// <summary>
        /// Exceptions from Stop are written to the debug output and not rethrown.
        /// </summary>
        public void stopTimer()
        {
            try
            {
                ResendEFTimer.Stop();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
        }

        public void UpdateInfo(string str)
        {
            lbprecent.Text = str;
        }
        /// <summary>
        /// Percent against a fixed total of 33 frames, truncated and not capped: index 16 gives
        /// 17/33, shown as 51%, and index 40 gives 124%.
        /// </summary>
        public void updatePrecent(int index, System.Windows.Controls.TextBlock lb)
        {
            int total = 33;
            double precent = (double)(index + 1) / (double)total;
            int Precent100 = (int)(precent * 100);
            lb.Text = String.Format("{0}%", Precent100);
        }

        /// <summary>
        /// Percent against the progress bar's Maximum, truncated and capped at 100. With Maximum
        /// 99, index 49 gives 50/99, shown as 50%, and index 99 gives 101, shown as 100%.
        /// </summary>
        public void updatePrecent(int index)
        {
            int handle100 = (int)pbar.Maximum;
            double precent = (double)(index + 1) / (double)handle100;
            int Precent100 = (int)(precent * 100);
            if (Precent100 > 100)
                Precent100 = 100;
            lbprecent.Text = String.Format("{0}% ", Precent100);
        }

        private void exportBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CMDSender.readExportAllMemory_toFile(XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
        }

        private void imptMemoryBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            loadMemory_fromLocal();
        }

        private void logbox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // sender is cast with as, so this handler expects to be wired only to a TextBox.
            TextBox tb = sender as TextBox;
            tb.Clear();
        }

        private void updateBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button btn = sender as Button;
            FinalConst.updateType = 0;
            // RDNet uses slot 0; every other device type uses an odd slot for CommonUpdateBtn and
            // the next even slot for SubUpdateBtn, so DSP240 with SubUpdateBtn gives 6. A type or
            // button that matches none keeps 0.
            int firmware_set_index = 0;
            if (XCoreData.coreData.APP_ID == FinalConst.RD_NET_APP_ID)
                firmware_set_index = 0;
            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP102_APP_ID)
            {
                if (btn.Name == "CommonUpdateBtn")
                    firmware_set_index = 1;
                if (btn.Name == "SubUpdateBtn")
                    firmware_set_index = 2;
            }
               

           if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP104_APP_ID)
            {
                if (btn.Name == "CommonUpdateBtn")
                    firmware_set_index = 3;
                if (btn.Name == "SubUpdateBtn")
                    firmware_set_index = 4;
            }

           if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP204_APP_ID)
            {
                if (btn.Name == "CommonUpdateBtn")
                    firmware_set_index = 5;
                if (btn.Name == "SubUpdateBtn")
                    firmware_set_index = 6;
            }
            //hq390  index here
           if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP104LCD_APP_ID)//HQ390
            {
                if (btn.Name == "CommonUpdateBtn")
                    firmware_set_index = 7;
                if (btn.Name == "SubUpdateBtn")
                    firmware_set_index = 8;
            }

            if (XCoreData.coreData.APP_ID == FinalConst.LA_AMP204LCD_APP_ID)
            {
                if (btn.Name == "CommonUpdateBtn")
                    firmware_set_index = 9;
                if (btn.Name == "SubUpdateBtn")
                    firmware_set_index = 10;
            }
            // Stored in the shared data, where the resend timer, the message handler and the DSP
            // stage read it.
            XCoreData.coreData.FW_FileIndex = firmware_set_index;
            if (!XCoreData.coreData.isMCUCommFileExist())
            {
                System.Windows.MessageBox.Show("Neither mcu nor dsp firemware exist or files lost.");
            }
            else
            {
                lbprecent.Text = "";
                // These run only when the file check passes, and before the connection check.
                XCoreData.coreData.setDevID1763(XCoreData.coreData.Device_ID);
                XCoreData.coreData.resetUpdateFalg();
                // Either the network link or the serial link counts as connected.
                if (NetCilent.netCilent.isConnected() || ComCilent.comCilent.isConnected())
                {
                    // This handler never enables the button again.
                    btn.IsEnabled = false;
                    UInt16 appID = XCoreData.coreData.APP_ID;
                    UInt16 devid = XCoreData.coreData.Device_ID;
                    int seg = XCoreData.coreData.firmware_segment[firmware_set_index];
                    // The reset and the 3-second wait run on a worker thread so the UI stays
                    // responsive. The timer starts only after the wait and then resends
                    // enter-ready until message code 768 or 769 stops it.
                    Task.Factory.StartNew(() =>
{
    CMDSender.sendCMD_MCU_GotoRest(appID, devid);
    Thread.Sleep(DELAYS);
})
.ContinueWith(_ => ResendEFTimer.Start());
                }


                else
                {
                    System.Windows.MessageBox.Show("Please connect the remote device first!", " ", MessageBoxButton.OK);
                }
            }
        }
        /// <summary>
        /// index must be 0 to 3; any other value finds no Border, and the assignment throws.
        /// </summary>
        private void UpdateIndexLed(int index)
        {
            conLed0.Background = System.Windows.Media.Brushes.Gray;
            conLed1.Background = System.Windows.Media.Brushes.Gray;
            conLed2.Background = System.Windows.Media.Brushes.Gray;
            conLed3.Background = System.Windows.Media.Brushes.Gray;
            Border bd = this.FindName("conLed" + index) as Border;
            bd.Background = System.Windows.Media.Brushes.Lime;
        }

        /// <summary>
        /// The Tag is parsed only for debug output; the radio choice changes no update state.
        /// </summary>
        private void updateRadioType1_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton rdobtn = (System.Windows.Controls.RadioButton)e.OriginalSource;
            string str = (string)rdobtn.Tag;
            int intTag = 0;
            if (Int32.TryParse(str, out intTag))
            {
                Debug.WriteLine("tag print is : {0} ", intTag);
            }
        }

        /// <summary>
        /// Unsubscribes from the static receiver and clock so they stop calling a closed window.
        /// The new delegates match the ones added earlier because removal compares target and
        /// method. Setting DialogResult is only allowed on a window opened with ShowDialog.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_MsgRecver.WndProc -= WindowMsg_recevierWndProc;
            rclock.countDownEvent -= new CommLibrary.ReverClock.clockCountDown(clockCountDown);
            rclock.clockOverEvent -= new CommLibrary.ReverClock.clockOver(clockOverProces);
            clearTimer();
            DialogResult = true;
        }

        /// <summary>
        /// Images are read once the window has loaded, so the status text and the Close on failure
        /// act on live controls.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            loadFirmwares();
        }
        /// <summary>
        /// Touches controls directly, so it relies on the receiver raising WndProc on the UI
        /// thread. Message 1026 carries the update-stage code in preWph and its value in preWpl;
        /// message 1029 carries frame progress.
        /// </summary>
        private void WindowMsg_recevierWndProc(object sender, MessageEventArgs e)
        {
            if (e.Message == 1026)
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                // lParam must point to a COPYDATASTRUCT laid out as the marshaller expects.
                cds = (COPYDATASTRUCT)Marshal.PtrToStructure(e.lParam, cds.GetType());
                int tmp = 0;
                switch (cds.preWph)
                {
                    case 785://MCU2 IAP
                        UpdateInfo("MCU2 IAP...");
                        UpdateIndexLed(1);
                        break;
                    case 768://MCU update start
                        // The device has answered, so the enter-ready resends stop.
                        ResendEFTimer.Stop();
                        tmp = (int)cds.preWpl;
                        // For the MCU stage, the bar's range comes from the device's own value in
                        // preWpl.
                        pbar.Maximum = tmp;
                        pbar.Value = 0;
                        lbprecent.Text = "0";
                        UpdateInfo("Begin update MCU firmware,wait...");
                        UpdateIndexLed(FinalConst.updateType);
                        break;
                    case 771://DSP update start
                        int firmwareIndex = 0;
                        firmwareIndex = XCoreData.coreData.FW_FileIndex;
                        // For the DSP stage, the range is the image's segment count minus one, the
                        // same count sent with the DSP reset.
                        int dspseg = XCoreData.coreData.firmware_segment[firmwareIndex] - 1;
                        pbar.Maximum = dspseg;
                        pbar.Value = 0;
                        lbprecent.Text = "0";
                        UpdateInfo("Begin update DSP firmware,wait....");
                        UpdateIndexLed(FinalConst.updateType);
                        break;
                    case 769://下一帧
                        int index = (int)cds.preWpl;
                        ResendEFTimer.Stop();
                        firmwareIndex = 0;
                        firmwareIndex = XCoreData.coreData.FW_FileIndex;
                        int seg = XCoreData.coreData.firmware_segment[firmwareIndex] - 1;
                        pbar.Maximum = seg;
                        // Clamping keeps Value inside the bar's range: with 100 segments Maximum
                        // is 99, so a frame index of 120 shows as 99 and 100%.
                        if (index > seg)
                            index = seg;
                        pbar.Value = index;
                        updatePrecent(index);
                        break;
                    case 770://MCU update finish

                        // Both update buttons are disabled whichever stage has finished.
                        CommonUpdateBtn.IsEnabled = false;
                        SubUpdateBtn.IsEnabled = false;
                        pbar.Value = 0;
                        lbprecent.Text = "MCU firmware updating successfully....";
                        UpdateInfo("MCU firmware updating successfully....");
                        Debug.WriteLine("MCU firmware updating successfully....");

                        Debug.WriteLine("XCoreData.coreData.isMCU1763():" + XCoreData.coreData.isMCU1763());
                        Debug.WriteLine(" XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI]:" +
                                        XCoreData.coreData.m_updateFlag[0]);

                            // The device has no second MCU and the first-stage flag is still 0, so
                            // the update is done. The flag is set, the main window refreshes, the
                            // flags are reset, and the window closes after a 3-second Sleep that
                            // blocks the UI thread.
                            if (XCoreData.coreData.isMCU1763() == false && XCoreData.coreData.m_updateFlag[0] == 0)
                            {
                                XCoreData.coreData.m_updateFlag[0] = 1;
                                lbprecent.Text = "MCU firmware updating successfully....";
                                UpdateInfo("Update completed...");
                                MainWindow.GetInstance().BeginRefresh();
                                XCoreData.coreData.resetUpdateFalg();
                                System.Threading.Thread.Sleep(DELAYS);
                                System.Windows.MessageBox.Show("Update finished", "Tips");
                                Close();
                                return;
                            }
                        // The first stage is already marked and the device has the second MCU, so
                        // that stage is marked done and, if the chosen image is loaded, the DSP
                        // stage starts. A device with the second MCU whose first flag is still 0
                        // falls through both branches and only gets the status text above.
                        if (XCoreData.coreData.m_updateFlag[0] == 1 //MCU update step
                                    && XCoreData.coreData.isMCU1763() == true //check 1763
                                    && XCoreData.coreData.m_updateFlag[1] == 0 //not finish
                                   )
                        {
                            FinalConst.updateType = 2;
                            Debug.WriteLine
                            ("update  mcu1763 finish here.. updateflag is .{0}", XCoreData.coreData.m_updateFlag[2]);
                            if (XCoreData.coreData.m_updateFlag[1] == 0)
                            {
                                XCoreData.coreData.m_updateFlag[1] = 1;
                                lbprecent.Text = "MCU2 firmware updating successfully....";
                                UpdateInfo("MCU2 firmware updating successfully....");

                                Debug.WriteLine("at the finally the device id is  {0}", XCoreData.coreData.Device_ID);
                                if (XCoreData.coreData.firmware_loaded[XCoreData.coreData.FW_FileIndex])
                                {

                                    // The DSP reset goes to the id saved in backDevice_ID rather
                                    // than devid1763, which sendcmd_MCU1763 may have put in
                                    // Device_ID.
                                    XCoreData.coreData.Device_ID = XCoreData.coreData.backDevice_ID;
                                    int appid = (int)XCoreData.coreData.APP_ID;
                                    int devid = (int)XCoreData.coreData.Device_ID;
                                    // The DSP reset sends the segment count of the image chosen
                                    // by FW_FileIndex, minus one.
                                    int dspSegments = XCoreData.coreData.firmware_segment[XCoreData.coreData.FW_FileIndex] - 1;
                                    CMDSender.sendCMD_DSP_GotoRest(appid, devid, dspSegments);
                                    lbprecent.Text = "";
                                    UpdateInfo("Begin update DSP firmware now...");
                                }
                            }
                        }
                        break;

                    case 773://DSP update finish
                        // Unlike the MCU-only path, this does not close the window; the 3-second
                        // Sleep blocks the UI thread.
                        pbar.Value = 0;
                        lbprecent.Text = String.Format("DSP firmware updating successfully....");
                        UpdateInfo(String.Format("Update completed..."));
                        MainWindow.GetInstance().BeginRefresh();

                        XCoreData.coreData.resetUpdateFalg();
                        System.Threading.Thread.Sleep(DELAYS);
                        break;

                    // ACK and NAK codes are accepted but change nothing.
                    case 784://ACK
                        break;

                    case 772://NAK
                        break;

                    default:
                        break;
                }
                return;
            }
            if (e.Message == 1029)
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds = (COPYDATASTRUCT)Marshal.PtrToStructure(e.lParam, cds.GetType());
                int wp = cds.preWph;
                switch (wp)
                {
                    case 776://下一帧
                        int index = (int)cds.preWpl;
                        // Frame progress here uses the fixed 33-frame overload, so the percent is
                        // not capped at 100.
                        updatePrecent(index, lbprecent);
                        break;
                    default:
                        break;
                }
                return;
            }
        }
    }
}
