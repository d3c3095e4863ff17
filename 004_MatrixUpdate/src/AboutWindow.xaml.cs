/*
 * About box that fills its two labels from XCoreData.coreData's software name and version when
 * built, and on close hides itself instead of closing, so the same instance can be shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MatrixUpdate
{
    /// <summary>
    /// AboutWindow.xaml 的互動邏輯
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            softname.Content = XCoreData.coreData.SoftwareName;
            version.Content = "Version " + XCoreData.coreData.Ver;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.Hide();
            e.Cancel = true; //don't close
        }
    }
}
