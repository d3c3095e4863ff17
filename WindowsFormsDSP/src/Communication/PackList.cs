/*
 * Keeps a queue of outgoing packs for one link, ordered by send tick, and wakes a sender thread
 * through an auto-reset event whenever the queue changes. AddPack merges a new pack into a queued
 * pack of the same name. RelpPack ends and drops any pack of that name before inserting the new
 * one. Both insert ahead of the first pack with a later send tick. The removal methods and Dispose
 * set ErrorStop and EndResponse on each pack they drop, so code waiting on a pack sees it finish.
 * Two static helpers add and strip the escaping applied between a frame's first and last byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    public class PackList
    {
        /// <summary>
        /// Taken by the derived sender thread around each scan-and-send pass, and by PackConvey
        /// when it looks up sent packs.
        /// </summary>
        protected object packLocker = new object();
        /// <summary>
        /// 当前包
        /// </summary>
        public Pack pack;
        /// <summary>
        /// 单包列表
        /// </summary>
        public List<Pack> list = new List<Pack>();
        /// <summary>
        /// Guards list; every change to the queue in these classes happens under this lock.
        /// </summary>
        protected object listLocker = new object();
        /// <summary>
        /// Set after each enqueue so the sender thread blocked in WaitOne wakes at once instead of
        /// running out its timeout.
        /// </summary>
        protected AutoResetEvent AutoEvent = new AutoResetEvent(false);
        protected Thread thread;
        public HelperBase sh;
        public UserBaseMsgEvent MessageEvent { get; set; }
        protected object locker = new object();
        public bool rxBusy = true;
        public string TargetAddress;
        protected int endRxTick;
        /// <summary>
        /// Tick of the last send or reply; the derived sender thread exits once the queue is empty
        /// and more than 30000 ms have passed since this tick.
        /// </summary>
        protected int tick_action;
        /// <summary>
        /// Passed as the message source whenever a pack string is raised through MessageEvent.
        /// </summary>
        protected P2P p = new P2P(MsgSource.Null);

        public PackList()
        {
        }

        /// <summary>
        /// Returns null when no helper is set, the link is closed, the list has been disposed, or
        /// more than 1000 packs already wait. Otherwise it returns the pack that now sits in the
        /// queue, which may be an older pack rather than newpack.
        /// </summary>
        public Pack AddPack(Pack newpack)
        {
            if (sh == null) return null;
            if (!sh.IsOpened()) return null;
            lock (listLocker)
            {
                if (list == null) return null;
                var count = list.Count;
                // An empty queue needs no ordering, so the pack goes straight in.
                if (count == 0)
                {
                    list.Add(newpack);
                    AutoEvent.Set();
                    return newpack;
                }
                else
                {
                    //如果队列中有相同包，则不用加入
                    for (int i = 0; i < count; i++)
                    {
                        Pack p = list[i];
                        // A same-name pack keeps its place and send tick but takes the new data
                        // and send limit. The caller gets the old object back, so it must use the
                        // return value rather than newpack.
                        if (p.name == newpack.name)
                        {
                            p.Setdata(newpack.sendPart);
                            p.sendCntMax = newpack.sendCntMax;
                            AutoEvent.Set();
                            return p;
                        }
                    }

                    // The size cap is checked only after the name match, so an update to a pack
                    // that is already queued still succeeds when the queue is full.
                    if (count > 1000) return null;
                    for (int i = 0; i < count; i++)
                    {
                        // Comparing the difference to zero keeps the order correct across int
                        // wraparound of the tick. Example: queued ticks 100, 200, 300 and a new
                        // tick of 250 insert it at index 2. An equal tick goes after the existing
                        // packs, keeping FIFO order.
                        if (list[i].sendTick - newpack.sendTick > 0)
                        {
                            list.Insert(i, newpack);
                            AutoEvent.Set();
                            return newpack;
                        }
                    }

                    list.Add(newpack);
                    AutoEvent.Set();
                    return newpack;
                }
            }
        }

        /// <summary>
        /// Unlike AddPack, the new pack takes its own position by send tick, and every queued pack
        /// of that name is ended and removed instead of updated.
        /// </summary>
        public Pack RelpPack(Pack newpack)
        {
            if (sh == null) return null;
            if (!sh.IsOpened()) return null;
            lock (listLocker)
            {
                if (list == null) return null;
                if (list.Count == 0)
                {
                    list.Add(newpack);
                    AutoEvent.Set();
                    return newpack;
                }
                else
                {
                    //如果队列中有相同包，先去掉，新包时间会替代
                    int count = list.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (list[i].name == newpack.name)
                        {
                            // A waiter on the replaced pack sees it end.
                            list[i].Error = PackError.ErrorStop;
                            list[i].Status = PackStatus.EndResponse;
                            list.RemoveAt(i);
                            // Stepping back keeps the index on the element that shifted into the
                            // removed slot.
                            i--;
                            count--;
                        }
                    }

                    // The cap is checked after the removals, so a replacement can free its own
                    // slot.
                    if (list.Count > 1000) return null;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].sendTick - newpack.sendTick > 0)
                        {
                            list.Insert(i, newpack);
                            AutoEvent.Set();
                            return newpack;
                        }
                    }

                    list.Add(newpack);
                    AutoEvent.Set();
                    return newpack;
                }
            }
        }

        /// <summary>
        /// Removes only the first pack with this name, ending it as stopped; AddPack never leaves
        /// two queued with one name.
        /// </summary>
        public void Remove(string str)
        {
            lock (listLocker)
            {
                var count = list.Count;
                for (int i = 0; i < count; i++)
                {
                    var p = list[i];
                    if (p.name == str)
                    {
                        list.RemoveAt(i);
                        p.Error = PackError.ErrorStop;
                        p.Status = PackStatus.EndResponse;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Drops every queued pack that belongs to this product, compared by reference, ending each
        /// as stopped.
        /// </summary>
        public void Remove(ProductBase prod)
        {
            lock (listLocker)
            {
                var count = list.Count;
                for (int i = 0; i < count; i++)
                {
                    var p = list[i];
                    if ((object)p.product == (object)prod)
                    {
                        list.RemoveAt(i);
                        p.Error = PackError.ErrorStop;
                        p.Status = PackStatus.EndResponse;
                        // Stepping back keeps the scan on the element that moved down; count
                        // shrinks with the list.
                        i--;
                        count--;
                    }
                }
            }
        }
        /// <summary>
        /// 串口发送时数据特殊替换，对于GD32
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static byte[] DataAddReplace(byte[] s)
        {
            // Copies the first and last byte unchanged and escapes each inner 0x02, 0x03, 0x1B,
            // '{' or '}' as 0x1B followed by that byte plus 0x40. Example: inner 0x02 becomes 0x1B
            // 0x42, and 0x1B becomes 0x1B 0x5B.
            List<byte> res = new List<byte>();
            int slen = s.Length - 1;
            res.Add(s[0]);
            for (int i = 1; i < slen; i++)
            {
                var d = s[i];
                if (d == 2 || d == 3 || d == 0x1b || d == '{' || d == '}')
                {
                    res.Add(0x1b);
                    res.Add((byte)(d + 0x40));
                }
                else
                {
                    res.Add(d);
                }
            }
            res.Add(s[slen]);

            return res.ToArray();
        }

        /// <summary>
        /// Undoes DataAddReplace: inside the frame markers, 0x1B followed by b becomes b - 0x40.
        /// </summary>
        public static byte[] DataDelReplace(byte[] s)
        {
            // Inputs shorter than two bytes are returned as the same array, not a copy.
            if (s.Length < 2) return s;
            List<byte> res = new List<byte>();
            int slen = s.Length - 1;
            res.Add(s[0]);
            for (int i = 1; i < slen; i++)
            {
                // A 0x1B that sits just before the last byte has no inner byte after it, so it is
                // copied as is. Example: 02 1B 42 03 decodes to 02 02 03.
                if (s[i] == 0x1b && i + 1 < slen)
                {
                    res.Add((byte)(s[++i] - 0x40));
                }
                else
                {
                    res.Add(s[i]);
                }
            }
            res.Add(s[slen]);

            return res.ToArray();
        }

        /// <summary>
        /// First ends the current pack and every queued pack so that waiters are released. It then
        /// nulls the list, which makes AddPack and RelpPack return null. Finally it drops the
        /// helper, disposes the event and aborts the sender thread.
        /// </summary>
        public void Dispose()
        {
            lock (locker)
            {
                MessageEvent = null;
                if (pack != null)
                {
                    pack.Error = PackError.ErrorStop;
                    pack.Status = PackStatus.EndResponse;
                    pack = null;
                }

                lock (listLocker)
                {
                    if (list != null)
                    {
                        foreach (var p in list)
                        {
                            p.Error = PackError.ErrorStop;
                            p.Status = PackStatus.EndResponse;
                        }
                        list.Clear();
                        list = null;
                    }
                }
                sh = null;

                AutoResetEvent AutoEvent;
                Thread thread;
                // Field values are copied to locals before use, so the null checks and the calls
                // act on the same object.
                AutoEvent = this.AutoEvent;
                if (AutoEvent != null) { AutoEvent.Dispose(); }
                thread = this.thread;
                if (thread != null) { thread.Abort(); }
            }
        }
        /// <summary>
        /// Writes to the console with the target address and the millisecond tick, so lines from
        /// several lists can be told apart.
        /// </summary>
        protected void Log(string msg)
        {
            Console.WriteLine($"{"PackList"}:::{TargetAddress}:::{TimeMs.Get()}:::{msg}");
        }
    }
}
