/*
 * Manages one UDP socket for device traffic. Start binds either a fixed local endpoint or the
 * first free port from 8000 to 8049, then keeps one BeginReceive pending at a time, and each
 * completed receive re-arms the next. Outgoing packs are grouped into one PackList per target
 * address, held in a list guarded by lockQueue. AddPack creates these lists as needed, and
 * ReceiveMessage hands each datagram to the list keyed by the sender's "ip:port" text. The close
 * and receiving flags are shared between caller threads and the I/O callback, and Stop sets close
 * before it closes the socket. Static helpers resolve a MAC address through ARP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using WindowsFormsDSP.UserMessage;
using DPAM_SDK;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// UDP 通信实现，并发访问安全
    /// </summary>
    public class HelperUdp : HelperBase
    {
        public string SubMask;
        private UdpClient udpClient;
        /// <summary>
        /// Holds one PackList per target address. It is null until Start succeeds and again after
        /// Stop, so every accessor checks for null.
        /// </summary>
        private List<PackList> Queue;
        /// <summary>
        /// Guards the contents of Queue and Stop's swap of the reference. Calls into a PackList
        /// that has already been found, in ReceiveMessage and FindPack, run outside this lock.
        /// </summary>
        private readonly object lockQueue = new object();

        // 控制标志
        private volatile bool close = false;
        /// <summary>
        /// True while a BeginReceive is pending or its callback is running. While it is set,
        /// StartReceiving will not issue a second receive.
        /// </summary>
        private volatile bool receiving = false;

        /// <summary>
        /// Only records the settings; no socket exists until Start.
        /// </summary>
        public HelperUdp(HardwareEnum type, string desc, string addr, string sub)
        {
            Type = type;
            Description = desc;
            Address = addr;
            SubMask = sub;
        }

        #region 静态工具

        [System.Runtime.InteropServices.DllImport("Iphlpapi.dll")]
        static extern int SendARP(Int32 dest, Int32 host, ref Int64 mac, ref Int32 length);

        [System.Runtime.InteropServices.DllImport("Ws2_32.dll")]
        private static extern Int32 inet_addr(string ip);

        /// <summary>
        /// Resolves the MAC address of an IPv4 string through ARP. It formats the first six bytes
        /// of the returned 64-bit value, lowest byte first, as upper-case hex pairs joined by '-'.
        /// It returns an empty string when SendARP reports a non-zero result.
        /// </summary>
        public static string GetMACCFromIP(string ip)
        {
            string mac = "";
            Int32 dest = inet_addr(ip);
            Int64 macinfo = 0;
            Int32 len = 6;
            int res = SendARP(dest, 0, ref macinfo, ref len);
            if (res == 0)
            {
                byte[] machex = BitConverter.GetBytes(macinfo);
                mac = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", machex[0], machex[1], machex[2], machex[3], machex[4], machex[5]);
            }
            return mac;
        }

        /// <summary>
        /// Same ARP lookup, but it leaves the raw value in arrMAC and returns whether SendARP
        /// succeeded. Pack uses this form when it registers a discovered device.
        /// </summary>
        public static bool GetMACCFromIP(string ip, ref Int64 arrMAC)
        {
            Int32 dest = inet_addr(ip);
            Int32 len = 6;
            int res = SendARP(dest, 0, ref arrMAC, ref len);
            return res == 0;
        }

        #endregion

        #region Start & Config

        /// <summary>
        /// Returns true when a socket is bound or one was already open, and false otherwise. Any
        /// exception, including an Address that cannot be parsed, is logged and yields false.
        /// </summary>
        public override bool Start()
        {
            bool loc = false;
            try
            {
                if (Slave)
                {
                    // Slave mode binds exactly Address:LocalPort. If that port is taken, the
                    // UdpClient constructor throws and Start returns false through the outer
                    // catch.
                    IPEndPoint iep = new IPEndPoint(IPAddress.Parse(Address), LocalPort);

                    // 防止重复启动
                    if (IsOpened())
                        return true;

                    udpClient = new UdpClient(iep);

                    // ✅ 始终设置
                    SetSocketOptions(udpClient);

                    loc = true;
                }
                else
                {
                    // 防止重复启动
                    if (IsOpened())
                        return true;

                    // UDP 端口扫描
                    for (int p = 8000; p < 8050; p++)
                    {
                        // Tries the ports in order and keeps the first one that binds, writing it
                        // back to LocalPort. For example, if 8000 and 8001 are in use, LocalPort
                        // becomes 8002.
                        IPEndPoint iep = new IPEndPoint(IPAddress.Parse(Address), p);
                        try
                        {
                            udpClient = new UdpClient(iep);

                            // ✅ 始终设置(扫描模式也需要重置UDP)
                            SetSocketOptions(udpClient);

                            LocalPort = p;
                            loc = true;
                            break;
                        }
                        catch (ArgumentNullException)
                        {
                        }
                        catch (SocketException e)
                        {
                            // Socket error 10049 ends the scan at once. Any other SocketException,
                            // such as a port already in use, moves on to the next port.
                            if (e.ErrorCode == 10049) break;
                        }
                    }
                }

                // ✅ 关键：只有在成功创建socket后才启动
                if (loc)
                {
                    // The flags and queue are reset only after a successful bind, so a socket
                    // reopened after Stop starts with close cleared and an empty queue. receiving
                    // must be false here, or StartReceiving would skip the first BeginReceive.
                    close = false;
                    receiving = false; // 重置标志
                    Queue = new List<PackList>();
                    
                    // 启动首次接收
                    StartReceiving();
                }
                else
                {
                    // ✅ 失败时不标记为 opened
                    udpClient?.Close();
                    // Nulled on failure so that IsOpened keeps reporting closed.
                    udpClient = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"HelperUdp.Start() 异常: {ex.Message}");
                loc = false;
            }

            return loc;
        }

        /// <summary>
        /// Turns off SIO_UDP_CONNRESET so that an ICMP port-unreachable reply to an earlier send
        /// does not make a later EndReceive throw a connection-reset error. A failure here is only
        /// logged and does not stop Start.
        /// </summary>
        private void SetSocketOptions(UdpClient client)
        {
            try
            {
                uint IOC_IN = 0x80000000;
                uint IOC_VENDOR = 0x18000000;
                uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
                client.Client.IOControl((int)SIO_UDP_CONNRESET, new[] { Convert.ToByte(false) }, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"SetSocketOptions 异常: {ex.Message}");
            }
        }

        /// <summary>
        /// 接收启动方法
        /// </summary>
        private void StartReceiving()
        {
            // The guard makes repeated calls harmless: at most one receive issued here is
            // outstanding.
            if (udpClient == null || close || receiving)
                return;

            try
            {
                receiving = true;
                // Set before BeginReceive so that a concurrent StartReceiving, such as a queued
                // retry, sees the flag and does not issue a second receive.
                udpClient.BeginReceive(ReceiveMessage, null);
            }
            catch (ObjectDisposedException)
            {
                // ✅ 对象已释放，静默退出
                receiving = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"StartReceiving 异常: {ex.Message}");
                receiving = false;

                // ✅ 只有在未关闭的情况下才重试
                if (!close && udpClient != null)
                {
                    // 延迟重试，避免快速失败循环
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // The retry re-enters StartReceiving, which checks close and udpClient
                        // again, so a Stop during the 100 ms wait cancels it.
                        Thread.Sleep(100);
                        StartReceiving();
                    });
                }
            }
        }

        #endregion

        #region Stop

        /// <summary>
        /// Order matters here. close is set first so that ReceiveMessage and any queued retry see
        /// it. Closing the socket then completes a pending receive with an exception that the
        /// callback treats as shutdown.
        /// </summary>
        public override void Stop()
        {
            try
            {
                close = true;
                receiving = false;

                // 先关闭 socket，中断正在进行的接收
                if (udpClient != null)
                {
                    udpClient.Close();
                }

                // 清理队列
                bool sc = false;
                try
                {
                    // Waits at most 500 ms for the queue lock. If another thread still holds it,
                    // the queue is left as it is and Stop finishes anyway.
                    System.Threading.Monitor.TryEnter(lockQueue, 500, ref sc);
                    if (sc && Queue != null)
                    {
                        foreach (var pl in Queue)
                        {
                            // Each PackList is disposed on its own, so one Dispose that throws
                            // does not stop the rest.
                            try { pl.Dispose(); } catch { }
                        }
                        Queue.Clear();
                        Queue = null;
                    }
                }
                finally
                {
                    if (sc) System.Threading.Monitor.Exit(lockQueue);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"HelperUdp.Stop() 异常: {ex.Message}");
            }
            finally
            {
                // Always cleared, even when Close threw, so the next Start builds a new socket.
                udpClient = null;
            }
        }
        #endregion

        #region 发送 & 队列

        /// <summary>
        /// dest must have the form "ip:port". Returns the byte count from UdpClient.Send, or -1
        /// when the helper is closed, when dest has no port or fails to parse, or when the send
        /// throws.
        /// </summary>
        public override int Send(byte[] data, string dest)
        {
            try
            {
                if (udpClient == null || close) return -1;
                var parts = dest.Split(':');
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
                return udpClient.Send(data, data.Length, ep);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Open means a socket exists and Stop has not run since the last successful Start.
        /// </summary>
        public override bool IsOpened() => udpClient != null && !close;
        public override int BaudRate { get; set; }

        /// <summary>
        /// Routes a pack to the PackList for its target. The responder's remoteIp takes precedence
        /// over the product's ip. Returns whatever that list's AddPack or RelpPack returns. Any
        /// other op value, a closed helper or a null queue gives null.
        /// </summary>
        public override Pack AddPack(PackAdd op, Pack p)
        {
            if (!IsOpened())
                return null;

            lock (lockQueue)
            {
                string target = string.IsNullOrEmpty(p.remoteIp)
                                ? p.product.ip
                                : p.remoteIp;
                // Broadcast targets drop their port, so every broadcast pack shares one list keyed
                // by the bare address. That list is a PackListUDP_Radio rather than a PackListUDP.
                bool broadcast = target.Contains("255.255.255.255");
                if (broadcast)
                    target = target.Split(':')[0];

                if (Queue == null)
                    return null;

                // Lookup and insert happen under one lock, so two callers cannot create two lists
                // for the same target.
                PackList item = Queue.Find(x => target.Equals(x.TargetAddress));
                if (item == null)
                {
                    if (broadcast)
                        item = new PackListUDP_Radio(this, MessageProcess);
                    else
                        item = new PackListUDP(this, MessageProcess);

                    item.TargetAddress = target;
                    Queue.Add(item);
                    Console.WriteLine("添加 PackList 在: " + item.TargetAddress);
                }

                if (op == PackAdd.AddPack)
                    return item.AddPack(p);
                else if (op == PackAdd.DelePack)
                    return item.RelpPack(p);
            }
            return null;
        }

        /// <summary>
        /// Sweeps every list, because it is not known which target holds the named pack.
        /// </summary>
        public override void RemovePack(string name)
        {
            if (!IsOpened() || Queue == null)
                return;

            lock (lockQueue)
            {
                foreach (var list in Queue)
                    list.Remove(name);
            }
        }

        /// <summary>
        /// Same sweep, but it matches packs by their owning product.
        /// </summary>
        public override void RemovePack(ProductBase prod)
        {
            if (!IsOpened() || Queue == null)
                return;

            lock (lockQueue)
            {
                foreach (var list in Queue)
                    list.Remove(prod);
            }
        }

        /// <summary>
        /// Collects the matching packs from all lists into a new list while holding the lock.
        /// Callers can then iterate the result without lockQueue. The result is empty when the
        /// helper is closed.
        /// </summary>
        public override List<Pack> FindAll(object sender)
        {
            var result = new List<Pack>();
            if (!IsOpened())
                return result;

            lock (lockQueue)
            {
                if (Queue == null)
                    return result;

                foreach (var pl in Queue)
                {
                    if (pl?.list != null)
                        result.AddRange(pl.list.FindAll(p => p.product.Equals(sender)));
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the list by exact address under the lock, then inspects it outside the lock. A
        /// broadcast list searches its packs by uid itself. An ordinary list matches only its
        /// current pack, and only when that pack's sendPart.UID equals uid; otherwise the result is
        /// null.
        /// </summary>
        public Pack FindPack(string address, uint uid)
        {
            PackList item = null;

            if (!IsOpened())
                return null;

            lock (lockQueue)
            {
                if (Queue == null)
                    return null;

                item = Queue.Find(a => a.TargetAddress.Equals(address));
            }

            if (item == null)
                return null;

            var radio = item as PackListUDP_Radio;
            if (radio != null)
                return radio.FindPack(uid);

            if (item.pack == null)
                return null;
            if (item.pack.sendPart.UID != uid)
                return null;

            return item.pack;
        }

        /// <summary>
        /// Matches address exactly against TargetAddress and reads Queue without taking lockQueue.
        /// </summary>
        public PackList Find(string address)
        {
            if (Queue == null)
                return null;
            return Queue.Find(a => address.Equals(a.TargetAddress));
        }

        #endregion

        #region 接收回调

        /// <summary>
        /// ✅ 接收回调 - 防止 ObjectDisposedException
        /// </summary>
        private void ReceiveMessage(IAsyncResult ar)
        {
            // ✅ 第一道防线：在访问对象前检查状态
            if (close || udpClient == null)
            {
                receiving = false;
                return;
            }

            // Each completed receive hands the datagram to the PackList keyed by the sender's
            // endpoint text, creating a PackListUDP for a sender not seen before. It then re-arms
            // BeginReceive, so one receive stays pending for as long as the helper is open.
            try
            {
                // ✅ 第二道防线：EndReceive 本身就会抛出异常，需要捕获
                IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                // EndReceive fills remoteEndPoint with the sender. It throws
                // ObjectDisposedException or a SocketException when Stop closed the socket while
                // this receive was pending.
                byte[] data = udpClient.EndReceive(ar, ref remoteEndPoint);

                if (data != null && data.Length > 0)
                {
                    PackList list = null;

                    lock (lockQueue)
                    {
                        if (Queue != null)
                        {
                            // The key is remoteEndPoint.ToString(). A list created by AddPack
                            // receives the reply only when its TargetAddress text is identical;
                            // otherwise a new list is created for the sender.
                            list = Queue.Find(a => remoteEndPoint.ToString().Equals(a.TargetAddress));
                            if (list == null)
                            {
                                list = new PackListUDP(this, MessageProcess);
                                list.TargetAddress = remoteEndPoint.ToString();
                                Queue.Add(list);
                            }
                        }
                    }

                    // DataReceived runs outside lockQueue, so handling the datagram does not block
                    // AddPack or Stop.
                    if (list != null)
                    {
                        ((PackListUDP)list).DataReceived(data, remoteEndPoint);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // ✅ 对象已释放，静默退出
                receiving = false;
                return;
            }
            catch (SocketException sockEx)
            {
                // 检查是否是关闭相关的异常
                if (sockEx.ErrorCode == 10004 || // WSAEINTR
                    sockEx.ErrorCode == 10038 || // WSAENOTSOCK
                    sockEx.ErrorCode == 10058)  // WSAESHUTDOWN
                {
                    // Socket 已关闭，正常退出
                    receiving = false;
                    return;
                }
                else
                {
                    // Other socket errors are only logged. Control then falls through and the
                    // receive is re-armed.
                    Console.WriteLine($"ReceiveMessage Socket异常: {sockEx.Message}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"ReceiveMessage 异常: {ex.Message}");
            }

            // ✅ 继续接收循环 - 使用独立的 BeginReceive 调用
            if (!close && udpClient != null)
            {
                try
                {
                    // Re-arms directly instead of calling StartReceiving. receiving is still true
                    // at this point, so StartReceiving would return without starting a receive.
                    udpClient.BeginReceive(ReceiveMessage, null);
                }
                catch (ObjectDisposedException)
                {
                    receiving = false;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"重新开始接收异常: {ex.Message}");
                    receiving = false;
                    
                    // 只有在未关闭的情况下才重试
                    if (!close && udpClient != null)
                    {
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            Thread.Sleep(100);
                            StartReceiving();
                        });
                    }
                }
            }
            else
            {
                // Shutdown was seen after the datagram was handled, so the loop stops here.
                receiving = false;
            }
        }

        #endregion

        /// <summary>
        /// Detaches the list under the lock and disposes it afterwards. The list is disposed even
        /// when the queue is already gone.
        /// </summary>
        public void Remove(PackList l)
        {
            lock (lockQueue)
            {
                if (Queue != null)
                {
                    Queue.Remove(l);
                }
            }
            l.Dispose();
        }
    }
}
