/*
 * Window that reads DSP code from the device and offers to save it as a .bin file. The read button
 * sends the read command only when the network link is connected, then stays disabled. Progress
 * arrives as window messages through a static MessageReceiver registered under the class name
 * DSPReadWindow: preWph chooses reading or finished, and preWpl carries the package index. On the
 * finish message the bar is filled and the save prompt is shown, and that prompt re-enables the
 * button.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MatrixUpdate
{
    /// <summary>
    /// DSPReadForm.xaml 的互動邏輯
    /// </summary>
    public partial class DSPReadForm : Window
    {
        #region Variable
        private Microsoft.Win32.SaveFileDialog saveDlg = new Microsoft.Win32.SaveFileDialog();
        /// <summary>
        /// Static, so one receiver serves every instance of this form. Each instance adds its
        /// handler in the constructor and removes it on closing; without the removal, a closed form
        /// would keep getting messages.
        /// </summary>
        private static CommLibrary.MessageReceiver m_MsgRecver = new CommLibrary.MessageReceiver("DSPReadWindow", "ReadDsp from Device Form");
        #endregion
        public DSPReadForm()
        {
            InitializeComponent();
            XCoreData.shareData();

            m_MsgRecver.WndProc += new EventHandler<CommLibrary.MessageEventArgs>(WindowMsg_recevierWndProc);
        }

        private void WindowMsg_recevierWndProc(object sender, CommLibrary.MessageEventArgs e)
        {
            if (e.Message == (uint)FinalConst.USER_MSG_DSP_FirmwareRead)
            {
                //---this is recevier's procerss--------------------------------------
                CommLibrary.COPYDATASTRUCT tdata = new CommLibrary.COPYDATASTRUCT();
                Type t1 = tdata.GetType();
                // lParam points to a COPYDATASTRUCT, which is copied into a managed struct before
                // its fields are read.
                tdata = (CommLibrary.COPYDATASTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(e.lParam, t1);//copy switch
                switch (tdata.preWph)
                {
                    case (int)FinalConst.MSG_DSP_Reading:
                        int index = (int)tdata.preWpl;
                        this.pbar.Value = index;
                        updatePrecent(index);
                        break;
                    case (int)FinalConst.MSG_DSP_ReadFinish:
                        this.pbar.Value = FinalConst.MAX_DSP_Package;           
                        rdspLb.Content = "100%";
                        popupDialogForChoose();
                        break;
                }
            }
        }
        public void popupDialogForChoose()
        {
            if (System.Windows.MessageBox.Show("Do you want to save to file ?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                System.Diagnostics.Debug.WriteLine("you choose yes item to save");
                string pathnow = System.AppDomain.CurrentDomain.BaseDirectory;
                saveDlg.InitialDirectory = pathnow;
                saveDlg.Filter = "Bin File|*.bin";
                saveDlg.OverwritePrompt = true;
                if (saveDlg.ShowDialog() == true)
                {
                    string fileName = saveDlg.FileName;
                    CommLibrary.IOBinaryOperation.WriteBinaryToFile(fileName, XCoreData.coreData.m_dspRead);
                }
            }
            // The button is re-enabled whichever answer the user gives.
            readDSPBtn.IsEnabled = true;
        }

        public void updateDeviceInfo(CommLibrary.CDeviceInfo dev)
        {

            this.devinfoLb.Content = dev.getDevInfo();
        }
        /// <summary>
        /// The percent is (index + 1) over the bar maximum, truncated: with a maximum of 400, index
        /// 199 shows 50% and index 398 shows 99%.
        /// </summary>
        public void updatePrecent(int index)
        {
            int max = (int)pbar.Maximum;
            double f = (index + 1) / (double)max;
            int ret_precent = (int)(f * 100);
            rdspLb.Content = string.Format("{0}%", ret_precent);
        }
        private void readDSPBtn_Click(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            if (CommLibrary.NetCilent.netCilent.isConnected())
            {   //only  connected net in this mode
                // Runs before the read command goes out, so it has finished before any reply to
                // that command can come back.
                XCoreData.coreData.cxhDSP_readData();
                CMDSender.sendCMD_DSP_FirmwareRead(XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
                b.IsEnabled = false;
            }
            else
            {
                System.Windows.MessageBox.Show("No net work connected ,please recheck ");
                b.IsEnabled = true;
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_MsgRecver.WndProc -= WindowMsg_recevierWndProc;
            // Setting DialogResult also reports true to a caller of ShowDialog; WPF throws if the
            // form was opened with Show.
            DialogResult = true;
        }

    }

}
