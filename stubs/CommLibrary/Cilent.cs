// A small working replacement for the outside library CommLibrary, written from MatrixUpdate's
// calls: the main link to a hub, over TCP (NetCilent) or a serial port (ComCilent).
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;

namespace CommLibrary
{
    /// <summary>
    /// A link that raises its events on its own reading thread. Sending on a link that is not
    /// connected does nothing, since every command goes out on both links.
    /// </summary>
    public abstract class Cilent
    {
        public delegate void onByteReceive(int index, string addr, byte[] data, int len, EventArgs e);
        public delegate void onConnected(int index, string addr, EventArgs e);
        public delegate void onDisconnect(int index, string addr, EventArgs e);

        public event onByteReceive ReceiveByteEvent;
        public event onConnected onConnectedEvent;
        public event onDisconnect onDisconnectEvent;

        protected int index;
        protected string addr = "";

        public abstract void connect(string address);
        public abstract void disConnect();
        public abstract bool isConnected();
        public abstract void sendByte(byte[] data);

        /// <summary>
        /// Closes the link and drops every handler.
        /// </summary>
        public void clear()
        {
            disConnect();
            ReceiveByteEvent = null;
            onConnectedEvent = null;
            onDisconnectEvent = null;
        }

        protected void raiseConnected()
        {
            onConnected h = onConnectedEvent;
            if (h != null)
                h(index, addr, EventArgs.Empty);
        }

        protected void raiseDisconnect()
        {
            onDisconnect h = onDisconnectEvent;
            if (h != null)
                h(index, addr, EventArgs.Empty);
        }

        /// <summary>
        /// Reads until the stream ends or fails, handing each chunk on; then reports the loss
        /// unless the link was closed on purpose in the meantime.
        /// </summary>
        protected void readLoop(System.IO.Stream stream, Func<bool> stillOurs)
        {
            byte[] buf = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                {
                    onByteReceive h = ReceiveByteEvent;
                    try
                    {
                        if (h != null)
                            h(index, addr, buf, n, EventArgs.Empty);
                    }
                    catch (Exception e)
                    {
                        // A handler's fault does not end the link.
                        System.Diagnostics.Debug.WriteLine(e.ToString());
                    }
                }
            }
            catch (Exception) { }
            if (stillOurs())
            {
                disConnect();
                raiseDisconnect();
            }
        }
    }

    public class NetCilent : Cilent
    {
        public static NetCilent netCilent;
        public int connectPort = 5000;
        private TcpClient tcp;

        public NetCilent(int index)
        {
            this.index = index;
        }

        public static NetCilent shareCilent(int index)
        {
            if (netCilent == null)
                netCilent = new NetCilent(index);
            return netCilent;
        }

        /// <summary>
        /// Connects on a worker thread; onConnectedEvent follows once the hub accepts.
        /// </summary>
        public override void connect(string ip)
        {
            disConnect();
            TcpClient client = new TcpClient();
            tcp = client;
            addr = ip;
            int port = connectPort;
            new Thread(() =>
            {
                try
                {
                    client.Connect(ip, port);
                }
                catch (Exception)
                {
                    client.Close();
                    return;
                }
                if (tcp != client)
                    return;
                raiseConnected();
                readLoop(client.GetStream(), () => tcp == client);
            }) { IsBackground = true }.Start();
        }

        public override void disConnect()
        {
            TcpClient client = tcp;
            tcp = null;
            if (client != null)
                client.Close();
        }

        public override bool isConnected()
        {
            TcpClient client = tcp;
            return client != null && client.Connected;
        }

        public override void sendByte(byte[] data)
        {
            TcpClient client = tcp;
            if (client == null || !client.Connected)
                return;
            try
            {
                client.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception) { }
        }
    }

    public class ComCilent : Cilent
    {
        public static ComCilent comCilent;
        /// <summary>
        /// Baud rate of the next connect.
        /// </summary>
        public int conPort = 115200;
        private SerialPort port;

        public static ComCilent shareCilent()
        {
            if (comCilent == null)
                comCilent = new ComCilent();
            return comCilent;
        }

        public override void connect(string portName)
        {
            disConnect();
            SerialPort sp = new SerialPort(portName, conPort);
            try
            {
                sp.Open();
            }
            catch (Exception)
            {
                // Like a TCP connect that is refused: no link, no event.
                return;
            }
            port = sp;
            addr = portName;
            raiseConnected();
            new Thread(() => readLoop(sp.BaseStream, () => port == sp)) { IsBackground = true }.Start();
        }

        public override void disConnect()
        {
            SerialPort sp = port;
            port = null;
            if (sp != null)
                sp.Close();
        }

        public override bool isConnected()
        {
            SerialPort sp = port;
            return sp != null && sp.IsOpen;
        }

        public override void sendByte(byte[] data)
        {
            SerialPort sp = port;
            if (sp == null || !sp.IsOpen)
                return;
            try
            {
                sp.Write(data, 0, data.Length);
            }
            catch (Exception) { }
        }
    }
}
