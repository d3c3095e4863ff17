/*
 * Window that starts a DSP code read from the device and follows it through window messages. The
 * read button prepares the core data buffer and sends the read command, then disables itself.
 * Progress and completion arrive as USER_MSG_DSP_FirmwareRead messages, whose COPYDATASTRUCT
 * carries the event type in preWph and the package index in preWpl. On finish it offers to save
 * XCoreData.coreData.m_dspRead as a .bin file and re-enables the button. The handler is attached
 * to the static message receiver in the constructor and detached again when the window closes.
 */
using CommLibrary;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace MatrixUpdate
{
    /// <summary>
    /// DSPReadForm.xaml 的交互逻辑
    /// </summary>
    public partial class DSPReadForm : System.Windows.Window
    {
        public DSPReadForm()
        {
            InitializeComponent();
            XCoreData.shareData();
            m_MsgRecver.WndProc += new EventHandler<MessageEventArgs>(WindowMsg_recevierWndProc);
        }

        private void WindowMsg_recevierWndProc(object sender, MessageEventArgs e)
        {
            if (e.Message == FinalConst.USER_MSG_DSP_FirmwareRead)
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                Type mType = cds.GetType();
                // lParam points to the COPYDATASTRUCT filled by the sender, as in
                // CMDSender.sendMsgWithData.
                cds = (COPYDATASTRUCT)Marshal.PtrToStructure(e.lParam, mType);
                switch (cds.preWph)
                {
                    case FinalConst.MSG_DSP_Reading:
                        {
                            int index = cds.preWpl;
                            pbar.Value = index;
                            updatePrecent(index);
                        }
                        break;

                    case FinalConst.MSG_DSP_ReadFinish:
                        // 400 equals FinalConst.MAX_DSP_Package.
                        pbar.Value = 400;
                        rdspLb.Content = "100%";
                        popupDialogForChoose();
                        break;
                }
            }
        }

        public void popupDialogForChoose()
        {
            MessageBoxResult result = System.Windows.MessageBox.Show("Do you want to save to file ?", "Confirmation", System.Windows.MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                Debug.WriteLine("you choose yes item to save");
                // The dialog opens in the application's base directory and asks before overwriting
                // an existing file.
                saveDlg.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                saveDlg.Filter = "Bin File|*.bin";
                saveDlg.OverwritePrompt = true;
                if (saveDlg.ShowDialog() == true)
                {
                    string fName = saveDlg.FileName;
                    IOBinaryOperation.WriteBinaryToFile(fName, XCoreData.coreData.m_dspRead);
                }
            }
            // The read button is re-enabled whatever is chosen, whether or not a file was
            // saved.
            readDSPBtn.IsEnabled = true;
        }

        public void updateDeviceInfo(CDeviceInfo dev)
        {
            devinfoLb.Content = dev.getDevInfo();
        }

        public void updatePrecent(int index)
        {
            // Percent is (index + 1) / Maximum, truncated, e.g. Maximum 400 and index 199 give 200
            // / 400 = 50%, while index 0 gives 0%.
            int total = (int)pbar.Maximum;
            double decim = (double)(index + 1) / total;
            int result = (int)(decim * 100.0f);
            string str_result = String.Format("{0}%", result);
            rdspLb.Content = str_result;
        }

        private void readDSPBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // Only the net connection is checked here, though sendCMD_DSP_FirmwareRead writes to
            // both clients.
            if (NetCilent.netCilent.isConnected())
            {
                // cxhDSP_readData runs before the command goes out.
                XCoreData.coreData.cxhDSP_readData();
                CMDSender.sendCMD_DSP_FirmwareRead(XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
                // The button stays disabled until popupDialogForChoose re-enables it.
                btn.IsEnabled = false;
            }
            else
            {
                System.Windows.MessageBox.Show("No net work connected ,please recheck ");
                btn.IsEnabled = true;
            }
        }

        public void updateLed(bool sts)
        {
            if (sts)
            {
                XCover.setLedStatus(XCover.LED_Status.led_green, conLed);
            }
            else
            {
                XCover.setLedStatus(XCover.LED_Status.led_default, conLed);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void manualExportBtn_Click(object sender, RoutedEventArgs e)
        {
            popupDialogForChoose();
        }

        /// <summary>
        /// Static, so one receiver is shared by every instance of this form; its name matches
        /// FinalConst.DspReadFormClass.
        /// </summary>
        private static MessageReceiver m_MsgRecver = new MessageReceiver("DSPReadWindow", "ReadDsp from Device Form");

        private SaveFileDialog saveDlg = new SaveFileDialog();
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Removal matches the handler added in the constructor, because delegates with the
            // same target and method compare equal.
            m_MsgRecver.WndProc -= new EventHandler<MessageEventArgs>(WindowMsg_recevierWndProc);
            // Setting DialogResult is only valid when the form was opened with ShowDialog, and it
            // closes that dialog.
            DialogResult = true;
        }
    }
}
