using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;

namespace MatrixUpdate
{
    /// <summary>
    /// Lists the IPv4 addresses of the working network cards; the one picked becomes MainWindow.IP,
    /// the card the scan runs on. The first is picked to begin with.
    /// </summary>
    public partial class NIC_Select : Window
    {
        public NIC_Select()
        {
            InitializeComponent();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation u in nic.GetIPProperties().UnicastAddresses)
                {
                    if (u.Address.AddressFamily == AddressFamily.InterNetwork)
                        nicList.Items.Add(u.Address.ToString());
                }
            }
            if (nicList.Items.Count > 0)
                nicList.SelectedIndex = 0;
        }

        private void nicList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (nicList.SelectedItem != null)
                MainWindow.IP = (string)nicList.SelectedItem;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
