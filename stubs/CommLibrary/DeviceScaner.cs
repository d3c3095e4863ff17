// A small working replacement for the outside library CommLibrary, written from MatrixUpdate's
// calls: finds hubs. It sends the program's probe frame (01 20 03 ..., as MainWindow sends it to a
// hub) by UDP to the subnet broadcast of the chosen card, reports every address that answers with
// a frame of that header, then lists the serial ports.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CommLibrary
{
    public class DeviceScaner
    {
        public delegate void onDeviceBeginScan(object sender, EventArgs e);
        public delegate void onDeviceStopScan(object sender, EventArgs e);
        public delegate void onDeviceScanChanged(object sender, RouterInfo info, EventArgs e);

        public event onDeviceBeginScan onUDPBeginScanEvent;
        public event onDeviceStopScan onUDPStopScanEvent;
        public event onDeviceScanChanged onScanChangedEvent;

        private const int ScanPort = 5000;
        private const int ScanTimeMs = 2000;
        private static readonly byte[] probe = { 0x01, 0x20, 0x03, 0x00, 0x0D, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x03, 0x6C, 0x40 };

        /// <summary>
        /// Also report the serial ports (USB adapters) as COM hubs.
        /// </summary>
        public bool isSupportUSB;
        public bool isLoadedFailure;
        public List<RouterInfo> scanedIpList = new List<RouterInfo>();

        private readonly IPAddress local;
        private readonly UdpClient udp;
        private readonly SynchronizationContext context;
        private int scanning;

        /// <summary>
        /// ip is the address of the card to scan from. Events are raised on the creating thread.
        /// </summary>
        public DeviceScaner(string ip)
        {
            context = SynchronizationContext.Current;
            IPProces.localIP = ip;
            try
            {
                local = IPAddress.Parse(ip);
                udp = new UdpClient(new IPEndPoint(local, 0));
                udp.EnableBroadcast = true;
            }
            catch (Exception)
            {
                isLoadedFailure = true;
            }
        }

        /// <summary>
        /// Starts a scan unless one is running; it ends after ScanTimeMs.
        /// </summary>
        public void startScan()
        {
            if (isLoadedFailure || Interlocked.Exchange(ref scanning, 1) == 1)
                return;
            new Thread(scan) { IsBackground = true }.Start();
        }

        private void scan()
        {
            raise(() =>
            {
                scanedIpList.Clear();
                if (onUDPBeginScanEvent != null) onUDPBeginScanEvent(this, EventArgs.Empty);
            });
            List<RouterInfo> found = new List<RouterInfo>();
            try
            {
                IPAddress target = broadcastOf(local);
                // Never the limited broadcast 255.255.255.255.
                if (!target.Equals(IPAddress.Broadcast))
                    udp.Send(probe, probe.Length, new IPEndPoint(target, ScanPort));
                DateTime end = DateTime.Now.AddMilliseconds(ScanTimeMs);
                while (DateTime.Now < end)
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds);
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] reply;
                    try
                    {
                        reply = udp.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    string addr = from.Address.ToString();
                    if (reply.Length >= 3 && reply[0] == probe[0] && reply[1] == probe[1] && reply[2] == probe[2]
                        && !found.Exists(r => r.RouterAddr == addr))
                        report(found, new RouterInfo(addr, Device_AccesType.Device_Lan));
                }
            }
            catch (Exception) { }
            if (isSupportUSB)
            {
                foreach (string port in SerialPort.GetPortNames())
                    report(found, new RouterInfo(port, Device_AccesType.Device_Com));
            }
            raise(() =>
            {
                Interlocked.Exchange(ref scanning, 0);
                if (onUDPStopScanEvent != null) onUDPStopScanEvent(this, EventArgs.Empty);
            });
        }

        private void report(List<RouterInfo> found, RouterInfo info)
        {
            found.Add(info);
            raise(() =>
            {
                scanedIpList.Add(info);
                if (onScanChangedEvent != null) onScanChangedEvent(this, info, EventArgs.Empty);
            });
        }

        private void raise(Action a)
        {
            if (context != null)
                context.Send(_ => a(), null);
            else
                a();
        }

        private static IPAddress broadcastOf(IPAddress ip)
        {
            IPAddress mask = IPProces.maskOf(ip) ?? IPAddress.Parse("255.255.255.0");
            byte[] a = ip.GetAddressBytes(), m = mask.GetAddressBytes();
            for (int i = 0; i < 4; i++)
                a[i] = (byte)(a[i] | ~m[i]);
            return new IPAddress(a);
        }
    }
}
