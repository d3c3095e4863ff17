/*
 * Groups the IPv4 addresses of every card that is up and not loopback by network address and mask,
 * and puts in nicList only the groups that hold two or more addresses. The constructor calls Show
 * itself, and only when that list is not empty, so a caller can create the window and it stays
 * hidden otherwise.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;

namespace MatrixUpdate
{
    /// <summary>
    /// Checks whether two or more working cards are in the same network segment, where a scan
    /// could go out on the wrong one; if so it shows them.
    /// </summary>
    public partial class Multiple_NIC : Window
    {
        public Multiple_NIC()
        {
            InitializeComponent();
            Dictionary<string, List<string>> segments = new Dictionary<string, List<string>>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation u in nic.GetIPProperties().UnicastAddresses)
                {
                    // Only an IPv4 address with a mask can be reduced to a network address.
                    if (u.Address.AddressFamily != AddressFamily.InterNetwork || u.IPv4Mask == null)
                        continue;
                    byte[] a = u.Address.GetAddressBytes(), m = u.IPv4Mask.GetAddressBytes();
                    for (int i = 0; i < 4; i++)
                        a[i] &= m[i];
                    string key = new IPAddress(a) + "/" + u.IPv4Mask;
                    if (!segments.ContainsKey(key))
                        segments[key] = new List<string>();
                    segments[key].Add(nic.Name + "  " + u.Address);
                }
            }
            foreach (List<string> cards in segments.Values)
            {
                // A segment with a single address has nothing to clash with.
                if (cards.Count < 2)
                    continue;
                foreach (string c in cards)
                    nicList.Items.Add(c);
            }
            if (nicList.Items.Count > 0)
                Show();
        }
    }
}
