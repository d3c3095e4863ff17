using System;
using System.Net;
using System.Threading;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// UDP queue of one remote address: one pack in flight at a time, resent until its reply or
    /// its last try; scan packs go out at once and collect replies as in PackListUDP_Radio.
    /// Every pack ends with EndResponse, with an error when no valid reply came.
    /// </summary>
    public class PackListUDP : PackListUDP_Radio
    {
        public PackListUDP(HelperBase s, UserBaseMsgEvent msgEvent)
        {
            sh = s;
            MessageEvent = msgEvent;
            thread = new Thread(thread_Send);
            thread.IsBackground = true;
            thread.Start();
            tick_action = TimeMs.Get();
        }

        /// <summary>
        /// A datagram from remote: un-escaped as the sender escapes, decoded, and handed to the pack
        /// with its UID here, else to the broadcast queue's scans.
        /// </summary>
        public void DataReceived(byte[] data, IPEndPoint remote)
        {
            string address = remote.ToString();
            HelperBase s = sh;
            if (s == null) return;
            // A datagram that is no frame (frames start with 0x02) is console text: the device's
            // answer, or on a stand-in (Slave) the console's command.
            if (data[0] != 0x02)
            {
                s.MessageProcess(this.p, MSG_TYPE.M_DEBUG_STRING, new OneValueMessage<string>(address + " " + System.Text.Encoding.UTF8.GetString(data)));
                return;
            }
            if (s.Slave || address.Contains("8002") || address.Contains("21536"))
            {
                data = DataDelReplace(data);
            }
            Part part = Part.Decode(data);
            // Requests are answered only by a device stand-in (Slave): it gets each one as the
            // sendPart of an M_PACK, with remoteIp the asker.
            if (!part.Resp)
            {
                if (s.Slave)
                    s.MessageProcess(this.p, MSG_TYPE.M_PACK, new OneValueMessage<Pack>(new Pack { remoteIp = address, sendPart = part }));
                return;
            }
            tick_action = TimeMs.Get();

            lock (packLocker)
            {
                Pack p = FindPack(part.UID);
                if (p != null && p == pack)
                {
                    // A second answer to a resent pack finds it ended already.
                    if (p.Status != PackStatus.Busy) return;
                    p.SetResData(part);
                    if (p.Status == PackStatus.EndResponse) AutoEvent.Set();
                    return;
                }
                if (p != null)
                {
                    PackConvey(address, part);
                    return;
                }
            }
            PackListUDP_Radio radio = (s as HelperUdp)?.Find("255.255.255.255") as PackListUDP_Radio;
            radio?.PackConvey(address, part);
        }

        /// <summary>
        /// Ends or resends the pack in flight once its reply time is over, then sends the next due
        /// pack. Returns the time to wait until something is due.
        /// </summary>
        private int SendStep(int tick)
        {
            if (pack != null && pack.Status != PackStatus.EndResponse)
            {
                // A reply may take the send margin (resWaitTime) plus the device's time for this
                // order (resPauseTime).
                int left = pack.sendTick + pack.resWaitTime + pack.resPauseTime - tick;
                if (left > 0) return left;
                if (pack.sendCnt < pack.sendCntMax)
                {
                    SentPackAgain(tick);
                    return pack.resWaitTime + pack.resPauseTime;
                }
                if (pack.Error == PackError.None) pack.Error = PackError.ErrorNoRes;
                pack.Status = PackStatus.EndResponse;
            }
            pack = null;
            SentPackFirst(tick);
            if (pack != null)
            {
                tick_action = tick;
                return pack.resWaitTime + pack.resPauseTime;
            }
            lock (listLocker)
            {
                if (list == null || list.Count == 0) return 1000;
                return Math.Max(1, list[0].sendTick - tick);
            }
        }

        private void thread_Send()
        {
            int waitTime = 1000;
            int tick;
            try
            {
                do
                {
                    try { AutoEvent.WaitOne(waitTime); } catch (ObjectDisposedException) { return; }
                    if (sh == null || list == null) return;
                    tick = TimeMs.Get();
                    lock (packLocker)
                    {
                        int delay = 2000;
                        if (SentPackTryScan(ref delay) > 0) tick_action = tick;
                        waitTime = Math.Min(delay, SendStep(tick));
                    }
                } while ((list != null && list.Count != 0) || pack != null || packSent.Count != 0 || (tick - tick_action) <= 30000);
                // Idle for 30 s: the queue leaves the helper, which makes a new one when needed.
                HelperUdp hu = sh as HelperUdp;
                if (hu == null) return;
                lock (hu)
                {
                    hu.Remove(this);
                }
            }
            finally
            {
                // Scans still collecting replies end too when the queue is stopped.
                foreach (var p in packSent.ToArray())
                {
                    p.Error = PackError.ErrorStop;
                    p.Status = PackStatus.EndResponse;
                }
                packSent.Clear();
            }
        }
    }
}
