using System;
using System.Threading;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// Serial (RS485) queue: one pack on the bus at a time, escaped as DataAddReplace does; the
    /// byte stream is cut into frames from 0x02 to 0x03 and un-escaped, and each reply goes to the
    /// pack in flight, which Pack.ResponseResData matches. Every pack ends with EndResponse, with
    /// an error when no valid reply came.
    /// </summary>
    public class PackListRS485 : PackList
    {
        /// <summary>
        /// The frame being received; status is Star from its 0x02 on.
        /// </summary>
        private IOBuffer rx = new IOBuffer();

        public PackListRS485(HelperBase s, UserBaseMsgEvent msgEvent)
        {
            sh = s;
            MessageEvent = msgEvent;
            thread = new Thread(thread_Tx);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Bytes as the port delivers them; a frame may come in several pieces.
        /// </summary>
        public void DataReceived(byte[] data)
        {
            foreach (var b in data)
            {
                // Escaping keeps 0x02 and 0x03 out of a frame, so 0x02 always starts one.
                if (b == 0x02)
                {
                    rx.buffer.Clear();
                    rx.status = TemaState.Star;
                }
                if (rx.status != TemaState.Star) continue;
                rx.buffer.Add(b);
                if (b != 0x03) continue;

                rx.status = TemaState.None;
                Part part = Part.Decode(DataDelReplace(rx.buffer.ToArray()));
                // A request is the bus echo of a send or another master's; not a reply.
                if (!part.Resp && part.error == PackError.None) continue;
                lock (packLocker)
                {
                    Pack p = pack;
                    if (p != null && p.Status == PackStatus.Busy)
                    {
                        p.SetResData(part);
                        if (p.Status == PackStatus.EndResponse) AutoEvent.Set();
                    }
                }
            }
        }

        private int Send(Pack p, bool first)
        {
            byte[] data = DataAddReplace(p.sendPart.data);
            if (first)
            {
                // Same margins as PackListUDP_Radio.SentPack, with the port's real baud rate.
                p.sendLength = data.Length;
                p.resWaitTime += 200 + p.sendLength * 10 * 1000 / Math.Max(1, sh.BaudRate) + 50;
            }
            p.sendCnt++;
            p.resStart = false;
            p.Error = PackError.None;
            p.Status = PackStatus.None;
            int res = sh.Send(data, sh.Address);
            p.address = sh.Address;
            p.sendTick = TimeMs.Get();
            p.Status = PackStatus.Busy;

            OneValueMessage<string> msg = new OneValueMessage<string>($"{p.sendTick} {p.sendPart.UID} {p.name} No.{p.sendCnt}\n");
            MessageEvent?.Invoke(this.p, MSG_TYPE.M_PACK_STRING, msg);
            return res;
        }

        /// <summary>
        /// Ends or resends the pack in flight once its reply time is over, then sends the next due
        /// pack. Returns the time to wait until something is due.
        /// </summary>
        private int SendStep(int tick)
        {
            if (pack != null && pack.Status != PackStatus.EndResponse)
            {
                int left = pack.sendTick + pack.resWaitTime + pack.resPauseTime - tick;
                if (left > 0) return left;
                if (pack.sendCnt < pack.sendCntMax)
                {
                    Send(pack, false);
                    return pack.resWaitTime + pack.resPauseTime;
                }
                if (pack.Error == PackError.None) pack.Error = PackError.ErrorNoRes;
                pack.Status = PackStatus.EndResponse;
            }
            pack = null;
            lock (listLocker)
            {
                if (list == null || list.Count == 0) return 1000;
                if (list[0].sendTick - tick > 0) return list[0].sendTick - tick;
                pack = list[0];
                list.RemoveAt(0);
            }
            Send(pack, true);
            return pack.resWaitTime + pack.resPauseTime;
        }

        private void thread_Tx()
        {
            int waitTime = 1000;
            // Dispose clears sh and aborts this thread.
            while (true)
            {
                try { AutoEvent.WaitOne(waitTime); } catch (ObjectDisposedException) { return; }
                if (sh == null) return;
                lock (packLocker)
                {
                    waitTime = SendStep(TimeMs.Get());
                }
            }
        }
    }
}
