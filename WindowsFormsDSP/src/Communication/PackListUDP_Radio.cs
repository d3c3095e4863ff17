/*
 * Sends queued packs over UDP through a HelperUdp and matches replies back to them by UID. The
 * public constructor starts a background thread that waits on the event. On each pass it works
 * under packLocker: it expires sent packs that are collecting replies, sends every queued pack
 * whose name contains "Scan", and sets its next wait to the earliest pending timeout. PackConvey
 * receives each reply, refreshes the activity tick, and hands the part to the sent pack, to a
 * clone of it, or to its reply list, depending on the pack name. Once the queue is empty and 30 s
 * pass without activity, the thread removes this list from the helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    public class PackListUDP_Radio : PackList
    {
        /// <summary>
        /// Packs already sent that are still collecting replies; the sender thread and PackConvey
        /// touch it under packLocker.
        /// </summary>
        protected List<Pack> packSent = new List<Pack>();

        /// <summary>
        /// The helper and event are set before the thread starts, because the thread reads sh, list
        /// and MessageEvent.
        /// </summary>
        public PackListUDP_Radio(HelperBase s, UserBaseMsgEvent msgEvent)
        {
            sh = s;
            MessageEvent = msgEvent;
            thread = new Thread(thread_Tx);
            thread.IsBackground = true;
            thread.Start();
            tick_action = TimeMs.Get();
        }
        /// <summary>
        /// For PackListUDP, which runs its own sender thread.
        /// </summary>
        protected PackListUDP_Radio()
        {
        }
        /// <summary>
        /// Checks the current pack first, then the packs still collecting replies; returns null if
        /// neither holds the UID.
        /// </summary>
        public Pack FindPack(uint uid)
        {
            if (pack != null)
            {
                if (pack.sendPart.UID == uid)
                {
                    return pack;
                }
            }
            return packSent.Find(p => p.sendPart.UID == uid);
        }
        /// <summary>
        /// Runs only when both the current pack and the head of the queue are scans and the head is
        /// due. The current pack moves to packSent to go on collecting replies, and the head
        /// becomes current and is sent. Returns -1 in every other case.
        /// </summary>
        public int SentPackTryScan(int time)
        {
            if (!sh.IsOpened()) return -1;
            if (pack == null) return -1;
            if (!pack.name.Contains("Scan")) return -1;

            lock (listLocker)
            {
                if (list == null || list.Count == 0) return -1;
                if (!list[0].name.Contains("Scan")) return -1;
                if (time - list[0].sendTick < 0) return -1;

                packSent.Add(pack);
                pack = list[0];
                list.RemoveAt(0);
            }

            pack.sendCnt++;
            return SentPack(true);
        }
        /// <summary>
        /// On the first send, resWaitTime grows by 200 ms plus an estimate of the transmit time.
        /// Example: 500 bytes at the fixed rate give 500*10*1000/100000000 = 0 in integer math,
        /// plus 50, so resWaitTime grows by 250 in total. Resends pass first = false and leave
        /// resWaitTime and sendLength unchanged.
        /// </summary>
        public int SentPack(Pack p, bool first)
        {
            sh.BaudRate = 100000000;
            string remIP = p.remoteIp;

            if (first)
            {
                p.resWaitTime += 200;
            }

            byte[] data = p.sendPart.data;
            //GD32烧写还有FC213,这两个比较特殊，特殊在数据604和744
            //“{” 60 用{20替代
            //"}" 744 用“}21”替代
            //"}10" 742 用"{3b"替代
            //2替代1b02，3替代1b03,1b替代1b1b
            if (remIP.Contains("8002") || remIP.Contains("21536"))
            {
                data = DataAddReplace(data);
            }
            if (first)
            {
                p.sendLength = data.Length;
                p.resWaitTime += p.sendLength * 10 * 1000 / sh.BaudRate + 50;
            }
            int res = sh.Send(data, remIP);

            // Address, send tick and Busy are recorded after the send; the expiry pass times packs
            // from sendTick.
            p.address = sh.Address;
            p.sendTick = TimeMs.Get();
            p.Status = PackStatus.Busy;
            return res;
        }

        /// <summary>
        /// Moves the due head of the queue into sending as the current pack.
        /// </summary>
        public int SentPackFirst(int tick)
        {
            if (!sh.IsOpened()) return -1;

            Pack p;
            lock (listLocker)
            {
                if (list == null || list.Count == 0) return -1;
                if (tick - list[0].sendTick < 0) return -1;

                p = list[0];
                list.RemoveAt(0);
                pack = p;
            }

            p.sendCnt++;
            int res = SentPack(true);

            OneValueMessage<string> msg = new OneValueMessage<string>($"{tick} {pack.sendPart.UID} {pack.name} No.{pack.sendCnt}\n");
            var msgevent = MessageEvent;
            msgevent?.Invoke(this.p, MSG_TYPE.M_PACK_STRING, msg);
            return res;
        }

        /// <summary>
        /// Resends the current pack, which must not be null. resStart, Error and Status are reset
        /// first, so earlier reply state does not carry over into the new attempt.
        /// </summary>
        public int SentPackAgain(int tick)
        {
            if (!sh.IsOpened()) return -1;

            Pack p = pack;

            p.sendCnt++;

            p.resStart = false;
            p.Error = PackError.None;
            p.Status = PackStatus.None;
            int res = SentPack(p, false);

            OneValueMessage<string> msg = new OneValueMessage<string>($"{tick} {p.sendPart.UID} {p.name} No.{p.sendCnt}\n");
            var msgevent = MessageEvent;
            msgevent?.Invoke(this.p, MSG_TYPE.M_PACK_STRING, msg);
            return res;
        }

        /// <summary>
        /// Does the same as SentPack(Pack, bool), but for the current pack field.
        /// </summary>
        public int SentPack(bool first)
        {
            sh.BaudRate = 100000000;
            string remIP = pack.remoteIp;

            if (first)
            {
                pack.resWaitTime += 200;
            }

            byte[] data = pack.sendPart.data;
            //GD32烧写还有FC213,这两个比较特殊，特殊在数据604和744
            //“{” 60 用{20替代
            //"}" 744 用“}21”替代
            //"}10" 742 用"{3b"替代
            //2替代1b02，3替代1b03,1b替代1b1b
            if (remIP.Contains("8002") || remIP.Contains("21536"))
            {
                data = DataAddReplace(data);
            }
            if (first)
            {
                pack.sendLength = data.Length;
                pack.resWaitTime += pack.sendLength * 10 * 1000 / sh.BaudRate + 50;
            }
            int res = sh.Send(data, remIP);

            pack.address = sh.Address;
            pack.sendTick = TimeMs.Get();
            pack.Status = PackStatus.Busy;
            return res;
        }

        /// <summary>
        /// A sent pack ends 100 ms after its latest reply, or 500 ms after sending, whichever comes
        /// first; otherwise delay narrows to the time it has left. Example: a pack sent at 1000
        /// with no reply by 1300 has 200 ms left, so delay becomes 200. The same pack with a reply
        /// at 1250 has 50 ms left instead.
        /// </summary>
        public int SentPackTryScan(ref int delay)
        {
            int bytescnt = -1;
            int scanGrtTime = 100;//设备收到第一个数据后发回第一个应答包，一百
            int endTxTime = 500;//自动结束扫描时间
            // Starts at 2000 and is handed back as the thread's next wait. It is capped at 500
            // only on passes that send something.
            delay = 2000;

            for (int i = 0; i < packSent.Count; i++)
            {
                var p = packSent[i];
                if ((p.resStart && (TimeMs.Get() - p.resTick > scanGrtTime) || (TimeMs.Get() - p.sendTick > endTxTime)))
                {
                    p.Status = PackStatus.EndResponse;
                    packSent.RemoveAt(i);
                    i--;
                }
                else if (p.resStart)
                {
                    int d = p.resTick + scanGrtTime - TimeMs.Get();
                    if (delay > d && d > 0)
                    {
                        delay = d;
                    }
                }
                else
                {
                    int d = p.sendTick + endTxTime - TimeMs.Get();
                    if (delay > d && d > 0)
                    {
                        delay = d;
                    }
                }
            }

            if (!sh.IsOpened()) return -1;
            if (list == null || list.Count == 0) return -1;
            List<Pack> list1 = null;
            lock (listLocker)
            {
                // Every queued scan pack leaves the queue under the lock, and the packs are then
                // sent outside it.
                list1 = list.FindAll(a => a.name.Contains("Scan"));
                if (list1 != null && list1.Count > 0)
                {
                    foreach (var a in list1)
                    {
                        list.Remove(a);
                    }
                }
            }
            if (list1 == null) return -1;
            if (list1.Count == 0) return -1;

            foreach (var p in list1)
            {
                packSent.Add(p);
                p.sendCnt++;
                int res = SentPack(p, true);
                bytescnt = bytescnt <= res ? bytescnt : res;
                OneValueMessage<string> msg = new OneValueMessage<string>($"{TimeMs.Get()} {p.sendPart.UID} {p.name}\n");
                var msgevent = MessageEvent;
                msgevent?.Invoke(this.p, MSG_TYPE.M_PACK_STRING, msg);
            }

            if (delay > endTxTime) delay = endTxTime;

            // Returns the number of packs sent; the thread treats any positive count as activity.
            return list1.Count;
        }

        private void thread_Tx()
        {
            // Used only for the first wait; after that, each pass replaces it through the ref
            // argument.
            int waitTime = 1000;
            int tick;
            do
            {
                AutoEvent.WaitOne(waitTime);
                tick = TimeMs.Get();
                lock (packLocker)
                {
                    if (SentPackTryScan(ref waitTime) > 0)
                    {
                        tick_action = tick;
                    }
                }

            } while (list.Count != 0 || (tick - tick_action) <= 30000);
            //稍等几秒钟再关闭，目的是数据发送出去和上层命令比如Close达到一致
            HelperUdp hu = (HelperUdp)sh;
            // The same lock on sh is taken by PackConvey when it refreshes tick_action, so removal
            // and a late reply do not interleave.
            lock (sh)
            {
                hu.Remove(this);
            }
        }

        public void PackConvey(string address, Part part) //UDP_
        {
            lock (sh)
            {
                tick_action = TimeMs.Get();
            }

            //UDP传送，包不按顺序//UDP_
            Pack p;
            lock (packLocker)
            {
                // Only packs in packSent are matched; a reply whose UID is not there is dropped.
                p = this.packSent.Find(a => a.sendPart.UID == part.UID);
            }
            if (p == null) return;
            // "ScanBuild" is tested before "Scan" because it also contains "Scan". Every reply is
            // kept with its address, and resTick moves expiry to 100 ms after the latest reply.
            if (p.name.Contains("ScanBuild"))
            {
                if (p.respParts == null)
                {
                    p.respParts = new List<Pack.AddressAndResPart>();
                }

                p.respParts.Add(new Pack.AddressAndResPart(address, part));
                p.resTick = TimeMs.Get();
                p.resStart = true;
                AutoEvent.Set();
            }
            else if (p.name.Contains("Scan"))
            {
                // Each reply goes to a clone carrying the replier's address, which leaves the sent
                // pack in packSent to take further replies.
                var ps = p.Clone();
                ps.remoteIp = address;
                ps.SetResData(part);
                AutoEvent.Set();
            }
            else
            {
                // A plain pack stores the reply and the replier's address on itself.
                p.remoteIp = address;
                p.SetResData(part);
                AutoEvent.Set();
            }
        }
    }
}
