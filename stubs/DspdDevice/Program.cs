// Device stand-in for runs and tests on this machine: one DSP-D device (DigiMod 3004 PFC4) on UDP,
// by default 127.0.0.1:8002. It joins 001's own simulator: a HelperUdp in Slave mode receives the
// requests, and PackDspd.AskOrder (through Pack.SetAskData) answers each order from a ProductDspd
// that holds a valid preset. The memory AskOrder does not serve (MCU flash, writes over 256 bytes)
// the stand-in keeps itself, so firmware and preset jobs run. Each answer is logged on stdout.
using System;
using System.Collections.Generic;
using System.Threading;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace DspdDevice
{
    public static class Program
    {
        /// <summary>
        /// The device: identity, the five preset areas, the working area and its cache.
        /// </summary>
        public static ProductDspd Device;
        static HelperUdp helper;
        static readonly byte[] flashAvr = new byte[0x20000];
        static readonly byte[] flash32F = new byte[0x40000];
        static readonly object locker = new object();

        /// <summary>
        /// DspdDevice.exe [address] [port]: 127.0.0.1 8002 unless given.
        /// </summary>
        public static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 8002;
            if (!Start(address, port))
            {
                System.Console.WriteLine("DspdDevice: cannot bind {0}:{1}", address, port);
                return 1;
            }
            System.Console.WriteLine("DspdDevice: {0} sn {1} on {2}:{3}", Device.Ident1, Device.sn, address, port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Builds the device and binds its address; false when the address cannot be bound.
        /// </summary>
        public static bool Start(string address, int port)
        {
            Device = NewDevice();
            helper = new HelperUdp(HardwareEnum.Win32_NetworkAdapter, "DspdDevice", address, "255.0.0.0");
            helper.Slave = true;
            helper.LocalPort = port;
            helper.MessageEvent = MessageProcess;
            return helper.Start();
        }

        public static void Stop()
        {
            helper?.Stop();
        }

        /// <summary>
        /// A DSP-D with a DigiMod 3004 PFC4, named and calibrated as the program names them, its
        /// five areas holding one preset, and preset 1 called.
        /// </summary>
        static ProductDspd NewDevice()
        {
            ProductDspd device = new ProductDspd();
            device.id = 1;
            device.SnSet(30040001);
            device.IdentModify("DSP-D", "DigiMod3004PFC4");
            device.SetLimit();
            device.Build.build = BuildString.Dspd_xxx;
            Buffer.BlockCopy(CalcParaDspd.CalcDspd3004Array, 0, device.calcPara.arry, 0, CalcParaDspd.Size);
            device.calcPara.ArryToData();
            DspdParaArea area = NewPreset(device);
            device.ParaArraySet(-1);
            for (int i = 0; i <= ProductDspd.ParaMaxSize; i++)
            {
                Buffer.BlockCopy(area.arry, 0, device.paraArry[i].arry, 0, DspdParaArea.Size);
            }
            string message = "";
            PackDspd.AskOrder(device, new Order { opCode = (byte)OpCode.Writ, opAddr = PackDspd.AddrCall_, nums = 2, data = new byte[2] }, ref message);
            System.Console.Write(message);
            return device;
        }

        /// <summary>
        /// A preset made as FormPresetDspd makes one for DSP-D: 2 inputs (gain, delay, 5 PEQ),
        /// 3 outputs (gain, delay, 8 PEQ, peak and RMS limiters) and an NxM mixer, at made-up DSP
        /// addresses; the DSP program stays empty.
        /// </summary>
        static DspdParaArea NewPreset(ProductDspd device)
        {
            DspdParaArea area = new DspdParaArea();
            area.SetIdent();
            area.controlRegister = new byte[19] { 0, 0, 0, 24, 8, 0, 0, 68, 119, 68, 68, 119, 68, 0, 0, 128, 0, 0, 0 };
            area.name1 = "|DigiMod-X|DigiModnnnn";
            area.name2 = "||";
            area.name3 = "DSP-D DM3004PFC4 2IN-3OUTM";
            List<FuncRecord> list = area.funcList.list;
            list.Clear();
            for (int i = 1; i <= 2; i++)
            {
                list.Add(new FuncRecord(FuncName.IntputGain, i, (ushort)(i - 1), 0));
                list.Add(new FuncRecord(FuncName.IntputDelay, i, (ushort)(i + 1), 480));
                list.Add(new FuncRecord(FuncName.IntputPEQ, i, (ushort)(10 + (i - 1) * 25), 5));
            }
            for (int i = 1; i <= 3; i++)
            {
                list.Add(new FuncRecord(FuncName.OutputGain, i, (ushort)(59 + i), 0));
                list.Add(new FuncRecord(FuncName.OutputDelay, i, (ushort)(62 + i), 480));
                list.Add(new FuncRecord(FuncName.OutputPEQ, i, (ushort)(70 + (i - 1) * 40), 8));
                list.Add(new FuncRecord(FuncName.PeakLimiterPower, i, (ushort)(220 + (i - 1) * 90), 0));
                list.Add(new FuncRecord(FuncName.PeakCompress, i, (ushort)(221 + (i - 1) * 90), 0));
                list.Add(new FuncRecord(FuncName.RmsLimiterPower, i, (ushort)(261 + (i - 1) * 90), 0));
                list.Add(new FuncRecord(FuncName.RmsCompress0C, i, (ushort)(262 + (i - 1) * 90), 0));
            }
            list.Add(new FuncRecord(FuncName.MixerNxM, 0, 200, 0));
            area.InitFromAddrList();
            area.UpDataToParameter(device);
            area.UpDataToArry();
            return area;
        }

        /// <summary>
        /// The helper hands each request over as an M_PACK; its queues log through here too.
        /// </summary>
        static int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            string text = (msg as OneValueMessage<string>)?.value;
            if (cmd == MSG_TYPE.M_DEBUG_STRING && text != null)
            {
                ConsoleAnswer(text.Substring(0, text.IndexOf(' ')), text.Substring(text.IndexOf(' ') + 1).Trim());
                return 0;
            }
            Pack ask = (msg as OneValueMessage<Pack>)?.value;
            if (cmd == MSG_TYPE.M_PACK && ask != null && ask.sendPart.Orders.Count > 0)
            {
                lock (locker)
                {
                    Answer(ask);
                }
            }
            return 0;
        }

        /// <summary>
        /// A console command (a line of CmdList.Commend) is answered with one line of text:
        /// StateRead with the device's serial and active preset, the others with OK.
        /// </summary>
        static void ConsoleAnswer(string asker, string command)
        {
            string answer = command.StartsWith("StateRead")
                ? string.Format("StateRead sn {0} preset {1}\n", Device.sn, Device.state.preset)
                : command + " OK\n";
            helper.Send(System.Text.Encoding.UTF8.GetBytes(answer), asker);
            System.Console.Write("{0} console: {1}", asker, answer);
        }

        /// <summary>
        /// Answers every order through AskOrder, serves what it refuses from the device memory,
        /// and sends the reply escaped as the program un-escapes replies from port 8002.
        /// </summary>
        static void Answer(Pack ask)
        {
            ask.product = Device;
            ask.SetAskData(ask.sendPart);
            if (ask.respPart == null)
                return;
            for (int i = 0; i < ask.sendPart.Orders.Count; i++)
            {
                Order order = ask.sendPart.Orders[i];
                Order ret = ask.respPart.Orders[i];
                if (ret.nums == 0 && order.nums != 0 && Serve(order, ret))
                {
                    ask.message += string.Format("{0}.0x{1:X8}.0x{2:X4} served by the stand-in\n", (OpCode)order.opCode, order.opAddr, order.nums);
                }
            }
            helper.Send(PackList.DataAddReplace(Encode(ask.respPart)), ask.remoteIp);
            System.Console.Write("{0} UID {1:X8}\n{2}", ask.remoteIp, ask.sendPart.UID, ask.message);
        }

        /// <summary>
        /// Reads, writes or checks (CRC16_1021) the memory an order addresses; false outside the
        /// preset areas, the cache and the MCU flash.
        /// </summary>
        static bool Serve(Order order, Order ret)
        {
            int offset;
            byte[] mem = Memory(order.opAddr, out offset);
            if (mem == null || offset + order.nums > mem.Length)
                return false;
            switch ((OpCode)order.opCode)
            {
                case OpCode.Writ:
                    if (order.data == null)
                        return false;
                    Buffer.BlockCopy(order.data, 0, mem, offset, order.nums);
                    break;
                case OpCode.Read:
                    ret.data = new byte[order.nums];
                    Buffer.BlockCopy(mem, offset, ret.data, 0, order.nums);
                    break;
                case OpCode.RCRC:
                    ret.data = BitConverter.GetBytes(CRC.CRC16_1021(0, mem, offset, order.nums));
                    break;
                default:
                    return false;
            }
            ret.nums = order.nums;
            return true;
        }

        static byte[] Memory(uint addr, out int offset)
        {
            addr &= ~0x00F00000u;
            offset = 0;
            if (addr >= PackDspd.AddrPara_ && addr < PackDspd.AddrPara_ + 61440)
            {
                offset = (int)((addr - PackDspd.AddrPara_) % 12288);
                return Device.paraArry[(addr - PackDspd.AddrPara_) / 12288].arry;
            }
            if (addr >= PackDspd.AddrCache && addr < PackDspd.AddrCache + 1536)
            {
                offset = (int)(addr - PackDspd.AddrCache);
                return Device.paraArea.cache;
            }
            if (addr >= PackDspd.AddrAvr__ && addr < PackDspd.AddrAvr__ + flashAvr.Length)
            {
                offset = (int)(addr - PackDspd.AddrAvr__);
                return flashAvr;
            }
            if (addr >= PackDspd.Addr32F__ && addr < PackDspd.Addr32F__ + flash32F.Length)
            {
                offset = (int)(addr - PackDspd.Addr32F__);
                return flash32F;
            }
            return null;
        }

        /// <summary>
        /// The reply frame: 02, ID, Fixed, 'D' '0', UID, each order with its data (reads and CRCs),
        /// Eor, 03.
        /// </summary>
        static byte[] Encode(Part part)
        {
            List<byte> comms = new List<byte>();
            comms.Add(0x02);
            comms.Add((byte)(part.ID == 0 ? 'F' : part.ID / 10 + '0'));
            comms.Add((byte)(part.ID == 0 ? 'F' : part.ID % 10 + '0'));
            comms.Add(part.Fixed);
            comms.Add(0x44);
            comms.Add(0x30);
            comms.AddRange(BitConverter.GetBytes(part.UID));
            foreach (Order o in part.Orders)
            {
                comms.Add(o.opCode);
                comms.AddRange(BitConverter.GetBytes(o.opAddr));
                comms.AddRange(BitConverter.GetBytes(o.nums));
                if (o.opCode != (byte)OpCode.Writ && o.data != null)
                    comms.AddRange(o.data);
            }
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            return comms.ToArray();
        }
    }
}
