/*
 * Drives a device firmware update from a WPF window. When the window loads, it reads the firmware
 * image from the lib folder, unscrambles each byte and stores the image and its segment count in
 * the shared XCoreData.coreData. The update button sends a go-to-reset command on a background
 * task, waits DELAYS, then starts ResendEFTimer, which resends the enter-ready command every
 * DELAYS ms until a MSG_ENTER_EF_SEC status message arrives. Progress and completion come in as
 * window messages through the static MessageReceiver. Its handler moves the progress bar and
 * chains the second MCU and DSP stages by switching Device_ID and checking the m_updateFlag
 * entries. A static ReverClock shows a countdown and, when it ends, starts the second MCU stage;
 * because the receiver and clock are shared, each window attaches its handlers in the constructor
 * and detaches them when closing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using CommLibrary;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace MatrixUpdate
{
	/// <summary>
	///firmwareprocess.xaml
	/// </summary>
	public partial class FirmwareProcess : Window
	{

		/// <summary>
		/// Milliseconds, used three ways: as the resend timer's interval, as the pause after the
		/// go-to-reset command, and as the pause in the success handlers before the window reacts.
		/// </summary>
		private const int DELAYS = 3000;

        /// <summary>
        /// Passed to the static ReverClock when it is created; its countdown ticks are shown to the
        /// user as seconds remaining.
        /// </summary>
        const int DelayWaitTime = 16;

        public static CDeviceInfo devtest = new CDeviceInfo();

        /// <summary>
        /// Static, so every FirmwareProcess shares this receiver, and its WndProc event is how
        /// device status arrives. Each window subscribes in the constructor and unsubscribes in
        /// Window_Closing; otherwise a closed window would keep handling messages.
        /// </summary>
        static MessageReceiver m_MsgRecver = new MessageReceiver("FirmwareUpdateWindow", "FirmwareUpdateWindow");
        /// <summary>
        /// Static countdown clock: countDownEvent feeds clockCountDown, and clockOverEvent starts
        /// the second MCU stage through clockOverProces.
        /// </summary>
        static ReverClock rclock = new ReverClock(DelayWaitTime);

		#region  --Private fields
		OpenFileDialog openDlg = new OpenFileDialog();
        SaveFileDialog saveDlg = new SaveFileDialog();
		#endregion

        #region --application define param
        /// <summary>
        /// Resend timer for the enter-ready command. It is created idle and runs only from the
        /// update button's continuation until MSG_ENTER_EF_SEC arrives or stopTimer or clearTimer
        /// is called.
        /// </summary>
        public System.Timers.Timer ResendEFTimer;
        /// <summary>
        /// Builds the timer with a DELAYS interval and AutoReset so Elapsed repeats, attaches the
        /// handler, then stops it, leaving it ready for updateBtn_Click's continuation to call
        /// Start.
        /// </summary>
        public void initialCanResendEFTimer()
        {
            ResendEFTimer = new System.Timers.Timer(DELAYS);
            ResendEFTimer.AutoReset = true;  //response the timer event more than one time
            ResendEFTimer.Enabled = true;
            ResendEFTimer.Elapsed += new System.Timers.ElapsedEventHandler(ResendEFTimer_elapsed);
            try
            {
                // Enabled was set to true above, so without this Stop the timer would start
                // sending enter-ready commands as soon as the window is constructed.
                ResendEFTimer.Stop();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every DELAYS ms while the timer runs; it only calls
        /// sendLoop_MCU_EnterReady, which touches no window controls.
        /// </summary>
        private void ResendEFTimer_elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            sendLoop_MCU_EnterReady();
        }
        
        
		double ResetElaps = 1000;//1 second
		#endregion

        
		#region  --Constructors (1)

		public FirmwareProcess()
		{
			InitializeComponent();
            initialCanResendEFTimer();
            XCoreData.shareData();

            // These handlers go on static events, so Window_Closing must detach them; otherwise
            // the shared receiver and clock keep calling into this closed window.
            m_MsgRecver.WndProc += new EventHandler<MessageEventArgs>(WindowMsg_recevierWndProc);
            rclock.countDownEvent += new ReverClock.clockCountDown(clockCountDown);
            rclock.clockOverEvent += new ReverClock.clockOver(clockOverProces);
            // Appends the version string held at index 0 of m_fileWareVer to the label's existing
            // text.
            lab0.Text += XCoreData.coreData.m_fileWareVer[0];
            

        }
		#endregion
	


		#region  --Public Methods (11)

        /// <summary>
        /// Stops and closes the resend timer. Close releases it, so this is for teardown and is
        /// called from Window_Closing, not between update runs.
        /// </summary>
        public void clearTimer()
        {
            ResendEFTimer.Stop();
            ResendEFTimer.Close();
            GC.Collect();
        }

		private void exportBtn_Click(object sender, RoutedEventArgs e)
		{
			// Reads all device memory to a file, addressed with the current APP_ID and Device_ID.
			CMDSender.readExportAllMemory_toFile(XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
		}


        public void clockCountDown(int cDown, EventArgs e)
        {
            // BeginInvoke queues the label update on this window's dispatcher and returns without
            // waiting, so the clock is not held up by the UI and the label is only touched on its
            // own thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
            delegate
            {
                UpdateInfo("The Device is Rebooting . Please wait " + cDown.ToString() + " seconds");
            }
            ));
        }


        public void clockOverProces(EventArgs e)
        {
            // The second MCU stage is started on the dispatcher thread because sendcmd_MCU1763 may
            // show a MessageBox and writes to the status label.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
            delegate
            {
				sendcmd_MCU1763();
            }
            ));
        }

		public string getFirmwareVerStr()
		{
			// The arguments are out of order: index 1 fills {0} and is labelled Mcu Ver, index 0
			// fills {1} as Dsp Ver, and index 2 is McuII Ver.
			return String.Format("\nDsp Ver: {1} Mcu Ver: {0}  McuII Ver: {2}", XCoreData.coreData.m_fileWareVer[1], XCoreData.coreData.m_fileWareVer[0],XCoreData.coreData.m_fileWareVer[2]);
		}
		public string gNumFiles()
		{
			int num=0;
            for (int i = 0; i < 1; i++)
			{
                if (XCoreData.coreData.firmware_loaded[i] == true)
				{
					num++;
				}
			}

			return "";
		}

		/// <summary>
		/// loading firmwave file to the local memory 
		/// </summary>
		/// <param name="flag">index to shown the firmware file witch will be loaded</param>
        public void load_fimwareFile(int flag)
        {
            // Firmware files are looked up in the lib folder under the application base directory,
            // using the name at FinalConst.FIRMWARE_Files[flag].
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\lib\\" + FinalConst.FIRMWARE_Files[flag];
            bool isLoaded = false;
            // Cleared first, so the flag reads false if the file is missing or the read fails.
            XCoreData.coreData.firmware_loaded[flag] = false;
            Debug.WriteLine("file name is : " + filePath);
            if (File.Exists(filePath) == true)
            {
                Debug.WriteLine("file is exist ");
                isLoaded = readFileFromLocal(filePath, flag);
                XCoreData.coreData.firmware_loaded[flag] = isLoaded;
            }
            else
            {
                Debug.WriteLine("file is not exist ");
                isLoaded = XCoreData.coreData.firmware_loaded[flag] = false;
            }

            string strLoadSucess = String.Format("{0} loaded sucessfull ,firmware version: {1}", FinalConst.STRFirmares[flag], XCoreData.coreData.m_fileWareVer[flag]);
            string strLoadFailure = String.Format("{0} firmware file does not exists or loaded failure ", FinalConst.STRFirmares[flag]);

            UpdateInfo(isLoaded ? strLoadSucess : strLoadFailure);

            // A failed load ends this window: the user is told and the window closes. In the usual
            // path this runs from Window_Loaded.
            if (isLoaded == false)
            {
                MessageBox.Show(strLoadFailure);
                this.Close();
            }
        }
		/// <summary>
		/// Loading firmwave files from local directory
		/// </summary>
		public void loadFirmwares()
		{
            // Only index 0 is loaded here; the other firmware_loaded entries are not touched by
            // this loop.
            for (int i = 0; i < 1; i++)
			{
				load_fimwareFile(i);
			}
			UpdateInfo(gNumFiles());
			XCoreData.coreData.resetUpdateFalg();
		}

        /// <summary>
        /// loading memory from local file 
        /// </summary>
		public void loadMemory_fromLocal()
		{
			Debug.WriteLine("load memory from local");
			// Opens the picker in the application folder for *.Memy files; CheckFileExists makes
			// the dialog refuse names of files that don't exist.
			openDlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
			openDlg.Filter = "Memory File|*.Memy";
			openDlg.CheckFileExists = true;
			Nullable<Boolean> ret = openDlg.ShowDialog();
			System.Boolean trueValue = true;
			// ShowDialog returns null or false when cancelled; only an explicit true goes on.
			if (ret == trueValue)
			{
				string path = openDlg.FileName;
				if (readMemoryFileFromLocal(path))
				{
					// The import command is sent only through the network client. Without a
					// network connection the file is read into memory but nothing is sent.
					if (NetCilent.netCilent.isConnected())
						CMDSender.sendCMD_ImportMemory(0);
				}
			}
		}
		public void popupDialogForChoose()
		{
			// m_meoryRead is written only after a yes answer and a confirmed save dialog;
			// OverwritePrompt makes the dialog ask before replacing an existing file.
			if (MessageBox.Show("Do you want to save to file ?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				Debug.WriteLine("you choose yes item to save");
				saveDlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
				saveDlg.Filter = "Memory File|*.Memy";
				saveDlg.OverwritePrompt = true;
				Nullable<Boolean> ret = saveDlg.ShowDialog();
				System.Boolean trueValue = true;
				if (ret == trueValue)
				{
					string path = saveDlg.FileName;
					CommLibrary.IOBinaryOperation.WriteBinaryToFile(path, XCoreData.coreData.m_meoryRead);
				}
			}
		}

        /// <summary>
        /// Swaps the two nibbles, e.g. 0x12 becomes 0x21; applying it twice gives back the input.
        /// </summary>
        public byte ReverseByte(byte Temp)
        {
            Byte Temp_High, Temp_Low;
            Temp_High = (byte)(((Temp >> 4)) & 0x0f);
            Temp_Low = (byte)(Temp & 0x0f);
            Temp = (byte)(((Temp_Low << 4) & 0xF0) + Temp_High);

            return Temp;
        }
        /// <summary>
        /// Swaps nibbles, rotates the byte left n times with the top bit wrapping to bit 0, then
        /// swaps the nibbles back. With the same n it undoes BACK_ShiftByte.
        /// </summary>
        public byte GO_ShiftByte(byte Temp, byte n)
        {
            byte Temp_High, Temp_Low;
            Temp_High = (byte)(((Temp >> 4)) & 0x0f);
            Temp_Low = (byte)(Temp & 0x0f);
            Temp = (byte)(((Temp_Low << 4) & 0xff) + Temp_High);
            for (byte i = 0; i < n; i++)
            {
                // Captures the bit leaving at the top so the shift is a rotation and no bit is
                // lost.
                if ((Temp & 0x80) == 0x80)
                    Temp_High = 0x01;
                else Temp_High = 0x00;
                Temp_Low = (byte)(Temp << 1);
                Temp = (byte)((Temp_Low & 0xfe) + Temp_High);
            }
            Temp_High = (byte)(((Temp >> 4)) & 0x0f);
            Temp_Low = (byte)(Temp & 0x0f);
            Temp = (byte)((Temp_Low << 4) + Temp_High);
            return Temp;
        }
        /// <summary>
        /// Mirror of GO_ShiftByte: swap nibbles, rotate right n times with bit 0 wrapping to bit 7,
        /// swap back. A rotation by 8 changes nothing, so an n of 5 equals a left rotation by 3.
        /// </summary>
        public byte BACK_ShiftByte(byte Temp, byte n)
        {
            byte Temp_High, Temp_Low;
            Temp_High = (byte)(((Temp >> 4)) & 0x0f);
            Temp_Low = (byte)(Temp & 0x0f);
            Temp = (byte)(((Temp_Low << 4) & 0xff) + Temp_High);
            for (byte i = 0; i < n; i++)
            {
                if ((Temp & 0x01) == 0x01)
                    Temp_High = 0x80;
                else Temp_High = 0x00;
                Temp_Low = (byte)(Temp >> 1);
                Temp = (byte)((Temp_Low & 0x7f) + Temp_High);
            }
            Temp_High = (byte)(((Temp >> 4)) & 0x0f);
            Temp_Low = (byte)(Temp & 0x0f);
            Temp = (byte)((Temp_Low << 4) + Temp_High);
            return Temp;
        }

		/// <summary>
		/// load the file from local 
		/// </summary>
        /// <param name="filepath">the file path </param>
        /// <param name="flag">temp flag</param>
        /// <returns>if file is not exists return false</returns>
        public Boolean readFileFromLocal(string filepath, int flag)
		{
			XCoreData.shareData();
			bool suc = false;
            // The segment count, buffer size and byte loop all rest on this length; a zero length
            // skips all of them and the method returns false.
            int fileLen = (int)IOBinaryOperation.FileLength(filepath);
            Debug.WriteLine("read file length is : {0}   flag is :{1}", fileLen, flag);
			if (fileLen > 0)
			{
                // The segment count is stored per firmware index. sendLoop_MCU_EnterReady,
                // updateBtn_Click and the DSP stage read it later.
                int seg = XCoreData.coreData.firmware_segment[flag] = IOBinaryOperation.CalcDataSegments_fromFileLen(fileLen);
                Debug.WriteLine("read file with seg flag {0} segment {1}", flag, seg);

                // m_fileWare[flag] is prepared from the file length before the byte loop below
                // writes into it.
                XCoreData.coreData.initFirmwareData(fileLen, flag); //init memory space to the protected function 
                
                byte[] tmp = new byte[fileLen];
				if (File.Exists(filepath))
				{
					tmp = IOBinaryOperation.ReadBinaryFile(filepath, fileLen);
					{
						suc = true;
						// Each stored byte is ReverseByte(BACK_ShiftByte(b, 5)), which is b with
						// its nibbles swapped and then rotated left by 3: 0x12 becomes 0x21, then
						// 0x09.
						for (int i = 0; i < fileLen; i++)
							XCoreData.coreData.m_fileWare[flag][i] = ReverseByte(BACK_ShiftByte(tmp[i], 5));
                        
                        int fileWareLength =  XCoreData.coreData.m_fileWare[flag].Length;
                        Debug.WriteLine("file mcu length is : {0}  tmp length is : {1} ",fileWareLength,tmp.Length);
					}
				}

                // For index 1 only, each 1024-byte segment is written to debug output; Array.Copy
                // throws if m_fileWare[1] holds fewer than segment count × 1024 bytes.
                if (flag == 1)
                {
                    for (int pck = 0; pck < XCoreData.coreData.firmware_segment[flag]; pck++)
                    {
                        byte[] onePacket = new byte[1024];
                        Array.Copy(XCoreData.coreData.m_fileWare[flag], pck * 1024, onePacket, 0, 1024);
                        Debug.WriteLine(BitConverter.ToString(onePacket));
                    }
                }

			}
			// True only when the length was positive and the file was read; the result is not
			// checked against the segment count.
			return suc;

		}

        /// <summary>
		/// Read Memory from local
		/// </summary>
		/// <param name="filepath">filepath</param>
		/// <returns>return the is reference if the file has been reading is sucess</returns>
        public Boolean readMemoryFileFromLocal(string filepath)
		{
			XCoreData.shareData();
			bool suc = false;
			int fileLen = (int)IOBinaryOperation.FileLength(filepath);
			Debug.WriteLine("read file length is : {0}", fileLen);
			if (fileLen > 0)
			{
				XCoreData.coreData.clearMemoryRead();
				// Only a file of exactly 17160+82467 = 99627 bytes is accepted. clearMemoryRead
				// has already run for any non-empty file, including one rejected here.
				if (File.Exists(filepath) && fileLen == (17160+82467))
				{
					XCoreData.coreData.m_meoryRead = IOBinaryOperation.ReadBinaryFile(filepath, fileLen);
					suc = true;
				}
			}
			return suc;

		}

		public void sendcmd_MCU1763()
		{
			// The second stage needs the MCUII image marked loaded; otherwise the user is told and
			// no command is sent.
			if (XCoreData.coreData.firmware_loaded[FinalConst.FVM_MCUII] == false)//mcu for 1763
			{
				MessageBox.Show("Firmware MCUII is not exists or has been damaged.");
				return;
			}

			Debug.WriteLine("XCoreData.coreData.devid1763:" + XCoreData.coreData.devid1763);
            // Later commands built from Device_ID, such as sendLoop_MCU_EnterReady, now address
            // the 1763 device. The DSP stage restores Device_ID from backDevice_ID.
            XCoreData.coreData.Device_ID = XCoreData.coreData.devid1763;    //change back the device id to 1763
			ushort appid = XCoreData.coreData.APP_ID;
			ushort devid = XCoreData.coreData.devid1763;
            CMDSender.sendCMD_MCU_GotoRest(appid, devid);
			Debug.WriteLine("send mcu1763 update now.............");
			UpdateInfo("Begin update MCU2 now...");
		}


        /// <summary>
        /// sends the "enter ready" command with the segment count of the MCU firmware
        /// </summary>
		public void sendLoop_MCU_EnterReady()
		{//0x31  -->rest :49

			Debug.WriteLine("sendLoop_MCU_EnterReady XCoreData.coreData.Device_ID:" + XCoreData.coreData.Device_ID);
			// The app id here is the constant cmdParam_57_0x31, not coreData.APP_ID as in the
			// other commands.
			ushort appid = FinalConst.cmdParam_57_0x31;
			ushort devid = XCoreData.coreData.Device_ID;
			int fileLength = 0;
			// The segment count of the MCUI image is sent even when Device_ID has been switched to
			// the second MCU.
			fileLength = XCoreData.coreData.firmware_segment[FinalConst.FVM_MCUI];
            CMDSender.sendCMD_MCU_EnterReady(appid, devid, fileLength);
        }



		/// <summary>
		/// Unlike clearTimer, this only stops the timer, so it can be started again; any exception
		/// goes to debug output.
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
		/// <summary>
		/// Writes straight to a control, so it must run on the UI thread; that is why the countdown
		/// and clock-over handlers marshal through the dispatcher.
		/// </summary>
		public void UpdateInfo(string str)
		{
			lbprecent.Text = str;
		}

		/// <summary>
		/// 01 update the progress according to the StatusFileWare.cs indexes
		/// </summary>
		/// <param name="index"></param>
		/// <param name="lb"></param>
		public void updatePrecent(int index, TextBlock lb)
		{
            // Fixed scale of 33 steps: index 0 gives (1/33)*100, truncated to 3%, and index 32
            // gives 100%.
            int max = 33;
            double progressValue = (double)(index + 1) / max;

            int hundRed = (int)(progressValue * 100);

			lb.Text = string.Format("{0}%", hundRed);
		}

		/// <summary>
		/// 02 using the progressBar to display the events
		/// </summary>
		/// <param name="index">the index of running packet</param>
		public void updatePrecent(int index)
		{
            // The scale comes from pbar.Maximum, set by the message that starts each stage. With a
            // Maximum of 200, index 99 shows 50% and index 0 shows 0% after truncation.
            int max = (int)(pbar.Maximum);
            double progressValue = (double)(index+1) / max;

            int hundRed = (int)(progressValue * 100);

			lbprecent.Text = string.Format("{0}% ", hundRed);
		}

		private void imptMemoryBtn_Click(object sender, RoutedEventArgs e)
		{
			loadMemory_fromLocal();
		}
		private void logbox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			TextBox logTB = (TextBox)sender;
			logTB.Clear();
		}
		/// <summary>
		/// update button handle function
		/// </summary>
		/// <param name="sender">Button</param>
		/// <param name="e">Click</param>

		private void updateBtn_Click(object sender, RoutedEventArgs e)
		{
			// Marks the first MCU as the stage in progress; UpdateIndexLed uses this value when
			// the update section begins.
			FinalConst.updateType = FinalConst.FVM_MCUI;
			if (!XCoreData.coreData.isMCUCommFileExist())
			{
				MessageBox.Show("Neither mcu nor dsp firemware exist or files lost.");
				return;
			}

			lbprecent.Text = "";
			// The current Device_ID is handed to setDevID1763 before the flags are reset, so
			// sendcmd_MCU1763 can later switch to it.
			XCoreData.coreData.setDevID1763(XCoreData.coreData.Device_ID);
			XCoreData.coreData.resetUpdateFalg();
            if (NetCilent.netCilent.isConnected() || ComCilent.comCilent.isConnected())
			{
                // Disabling the button stops a second click from starting a parallel sequence.
                Button startBt = (Button)sender;
                startBt.IsEnabled = false;
                // The ids are read on the UI thread before the task starts, so the background work
                // uses these copies.
                ushort appID = XCoreData.coreData.APP_ID;
                ushort devid = XCoreData.coreData.Device_ID;
                int fileLength = XCoreData.coreData.firmware_segment[FinalConst.FVM_MCUI];

                /*1. Enter bootloader Mode*/
                /*2. Investigate if the MCU boot into BootLoader Mode*/

                Task.Factory.StartNew(() =>
                {
                    // Runs off the UI thread so waiting DELAYS ms after the reset command doesn't
                    // freeze the window. The continuation then starts ResendEFTimer whether or not
                    // this step threw, since ContinueWith is given no options.
                    CMDSender.sendCMD_MCU_GotoRest(appID, devid);
                    System.Threading.Thread.Sleep(DELAYS);

                }).ContinueWith(_ =>
                {
                    
                    /*3. Sendout "Device has entered bootloader mode and ready for firmware update" signal*/
                    ResendEFTimer.Start();
                });
                
            }
			else
			{
                MessageBox.Show("Please connect the remote device first!", "CS PRO", MessageBoxButton.OK);
			}
		}

		private void UpdateIndexLed(int index)
		{
			// All four LEDs are reset to gray, then only the one named conLed plus index turns
			// lime. FindName returns null for an index outside 0 to 3, and the next line would
			// then throw.
			conLed0.Background = Brushes.Gray;
			conLed1.Background = Brushes.Gray;
			conLed2.Background = Brushes.Gray;
			conLed3.Background = Brushes.Gray;

			Border b = this.FindName("conLed" + index) as Border;
			b.Background = Brushes.Lime;
		}

		private void updateRadioType1_Checked(object sender, RoutedEventArgs e)
		{
			// The tag is only parsed and logged; a non-numeric tag is ignored.
			RadioButton radTemp = (RadioButton)e.OriginalSource;
			string index = (string)radTemp.Tag;
			int i = 0;
			if (Int32.TryParse(index, out i))
			{
				Debug.WriteLine("tag print is : {0} ", i);
			}
		}
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Detaching with new delegate instances still works, because delegates compare equal
			// by target and method.
			m_MsgRecver.WndProc -= new EventHandler<MessageEventArgs>(WindowMsg_recevierWndProc);
			rclock.countDownEvent -= new ReverClock.clockCountDown(clockCountDown);
			rclock.clockOverEvent -= new ReverClock.clockOver(clockOverProces);

            clearTimer(); //Clear Download Timer

			// Setting DialogResult requires the window to have been opened with ShowDialog.
			this.DialogResult = true;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If loading fails, load_fimwareFile closes the window from inside this Loaded
			// handler.
			loadFirmwares();
		}
		private void WindowMsg_recevierWndProc(object sender, MessageEventArgs e)
		{
			// Status messages carry a COPYDATASTRUCT at lParam: preWph picks the step and preWpl
			// carries a count or a packet index.
			if (e.Message == BroadCast.MSG_MCUUI_STATUS)
			{
				COPYDATASTRUCT m_Param = new COPYDATASTRUCT();
				Type type = m_Param.GetType();
				m_Param = (COPYDATASTRUCT)Marshal.PtrToStructure(e.lParam, type);

				switch (m_Param.preWph)
				{
					case FinalConst.MSG_JMP_IAP:
						UpdateInfo("MCU2 IAP...");
						UpdateIndexLed(1);
						break;

                    case FinalConst.MSG_ENTER_EF_SEC:
                        //Stop Re-trycommand sender Timer .
                        ResendEFTimer.Stop();
                        
                        
                        // The device has entered the update section, so retries have stopped.
                        // preWpl becomes the progress bar's Maximum, which updatePrecent(int)
                        // divides by.
                        int maxProgressBarValue = m_Param.preWpl;
                        pbar.Maximum = maxProgressBarValue;
                        pbar.Value = 0;
                        lbprecent.Text = "0";
                        
                        
                        UpdateInfo("Begin update MCU firmware,wait...");
                        UpdateIndexLed(FinalConst.updateType);

                        break;

					// Same setup for the DSP stage; the LED shown is still the one at updateType.
					case FinalConst.MSG_ENTER_DSPUPDATA_SEC:
						int pkg_dspNums = m_Param.preWpl;
                        Debug.WriteLine("recevie msg will set the proegess max is :{0}", pkg_dspNums);
                        pbar.Maximum = pkg_dspNums;
						pbar.Value = 0;
						lbprecent.Text = "0";
						UpdateInfo("Begin update DSP firmware,wait....");
						UpdateIndexLed(FinalConst.updateType);
						break;
					case FinalConst.MSG_MCUUPDATA_RESULT_OK:
						// preWpl is the index just completed; with a Maximum of 200, index 99
						// shows 50%.
						int nextindex = m_Param.preWpl;
						pbar.Value = nextindex;
						updatePrecent(nextindex);       //progress value display
						break;
					case FinalConst.MSG_MCU_FIRWAREUPDATE_SUCESS:
                        updateBtn.IsEnabled = false;
                        pbar.Value = 0;
						lbprecent.Text = "MCU firmware updating successfully....";
						UpdateInfo("MCU firmware updating successfully....");
                        Debug.WriteLine("MCU firmware updating successfully....");
                        Debug.WriteLine("XCoreData.coreData.isMCU1763():" + XCoreData.coreData.isMCU1763());

                        Debug.WriteLine(" XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI]:" + XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI]);

                        // First branch, for a target that isn't the second MCU: it sets the MCUI
                        // flag, refreshes the main window, sleeps DELAYS on this handler's thread
                        // and closes the window. The break inside the if leaves the switch.
                        if (!XCoreData.coreData.isMCU1763() && XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] == 0 )
                        {
                            XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] = 1;
                            lbprecent.Text = "MCU firmware updating successfully....";
                            UpdateInfo("Update completed...");

                            MainWindow.GetInstance().BeginRefresh();
                            XCoreData.coreData.resetUpdateFalg();
							System.Threading.Thread.Sleep(DELAYS);
                            MessageBox.Show("Update finished", "Tips");
                            this.Close();
                            break;
                        }

						// Second branch runs when the MCUI flag is 1, isMCU1763() is true and the
						// MCUII flag is 0. It sets the MCUII flag and, if the DSP image is loaded,
						// restores Device_ID and starts the DSP stage. If neither branch matches,
						// the message only updates the labels above.
						if (XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUI] == 1 &&
							XCoreData.coreData.isMCU1763() && XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUII] == 0)
						{
							FinalConst.updateType = FinalConst.FVM_MCUII;
							System.Diagnostics.Debug.WriteLine("update  mcu1763 finish here.. updateflag is .{0}", XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUII]);
							if (XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUII] == 0)
							{
								XCoreData.coreData.m_updateFlag[FinalConst.FVM_MCUII] = 1;
								lbprecent.Text = "MCU2 firmware updating successfully....";
								UpdateInfo("MCU2 firmware updating successfully....");
                                System.Diagnostics.Debug.WriteLine("at the finally the device id is  {0}", XCoreData.coreData.Device_ID);
                                /*begin update the DSP Firmware*/
                                if (XCoreData.coreData.firmware_loaded[FinalConst.FVM_FIRMWARE_DSP])
                                {
                                    XCoreData.coreData.Device_ID = XCoreData.coreData.backDevice_ID;
                                    int appid = XCoreData.coreData.APP_ID;
                                    int devid = XCoreData.coreData.Device_ID;
                                    // The last segment index is sent, so an image of 40 segments
                                    // sends 39.
                                    int totalSeg = XCoreData.coreData.firmware_segment[FinalConst.FVM_FIRMWARE_DSP] - 1;
                                    CMDSender.sendCMD_DSP_GotoRest(appid, devid, totalSeg);

                                    lbprecent.Text = "";
                                    UpdateInfo("Begin update DSP firmware now...");
                                }                                
							}
						}
						break;
					// DSP completion refreshes the main window and resets the flags but leaves
					// this window open.
					case FinalConst.MSG_DSP_FIRWAREUPDATE_SUCESS:
						pbar.Value = 0;
						lbprecent.Text = "DSP firmware updating successfully....";
						UpdateInfo("Update completed...");
						MainWindow.GetInstance().BeginRefresh();
						XCoreData.coreData.resetUpdateFalg();
						System.Threading.Thread.Sleep(DELAYS);
						break;
				}
			}
			else if (e.Message == BroadCast.MSG_MCUUI_DIALOG)
			{
				COPYDATASTRUCT m_Param = new COPYDATASTRUCT();
				Type type = m_Param.GetType();
				m_Param = (COPYDATASTRUCT)Marshal.PtrToStructure(e.lParam, type);

				int indexFlag = m_Param.preWph;

				// Dialog messages are handled only when preWph equals FV_WINDOW_PERESENT.
				if (indexFlag != FinalConst.FV_WINDOW_PERESENT)
				{ return; }

				int nextindex = m_Param.preWpl;

				// Uses the fixed 33-step scale, not pbar.Maximum.
				updatePrecent(nextindex, lbprecent);
			}
		}
		#endregion
	}
}
