/*
 * Shows the software name and version from the shared core data in a window that hides itself
 * instead of closing, so the same instance can be shown again.
 */
using System.ComponentModel;
using System.Windows;

namespace MatrixUpdate
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : System.Windows.Window
    {
        public AboutWindow()
        {
            this.InitializeComponent();
            softname.Content = XCoreData.coreData.SoftwareName;
            version.Content = "Version " + XCoreData.coreData.Ver;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Hiding and cancelling the close keeps the window object alive for reuse.
            this.Hide();
            e.Cancel = true;
        }
    }
}
