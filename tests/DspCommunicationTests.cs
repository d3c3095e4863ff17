/*
 * Exercises the DSP-D request and reply path over loopback UDP. Each test builds a pack with a
 * PackDspd factory, which sends through the HelperUdp placed in PublicVar.devices. The test socket
 * picks the request up and reads it with Receive, then answers with Reply, which assembles, checks
 * and escapes a frame aimed at the helper's local port. The test then waits on the pack's
 * ManualEvent and checks the pack's Error and what was written into prod. The constructor swaps
 * the global device list and Dispose restores it, so every test depends on that shared state being
 * set up and torn down around it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's UDP path on loopback: the card helper on 127.0.0.1 (HelperUdp, its queues and
    /// PackListUDP.DataReceived) and a socket on 127.0.0.5:8002 answering as a device does.
    /// </summary>
    public class DspCommunicationTests : IDisposable
    {
        /// <summary>
        /// Captured at construction so Dispose can put the global list back after the constructor
        /// replaces it.
        /// </summary>
        readonly CommDevices saved = PublicVar.devices;
        readonly HelperUdp helper = new HelperUdp(HardwareEnum.Win32_NetworkAdapter, "lo", "127.0.0.1", "255.0.0.0");
        /// <summary>
        /// Bound to the address and port written into prod.ip, so requests for prod arrive on this
        /// socket.
        /// </summary>
        readonly UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.5"), 8002));
        /// <summary>
        /// id 1 must match the ID digits Reply writes and the ID the status test expects; io is the
        /// helper's own address.
        /// </summary>
        readonly ProductDspd prod = new ProductDspd { id = 1, io = "127.0.0.1", ip = "127.0.0.5:8002" };

        public DspCommunicationTests()
        {
            helper.MessageEvent = (p, cmd, msg) => 0;
            // The helper must be started before any pack is built; if binding fails the test stops
            // here.
            Assert.True(helper.Start());
            PublicVar.devices = new CommDevices();
            PublicVar.devices.list = new List<HelperBase> { helper };
            // With a 3-second timeout, Receive throws instead of blocking forever when no request
            // is sent.
            device.Client.ReceiveTimeout = 3000;
        }

        public void Dispose()
        {
            helper.Stop();
            device.Close();
            PublicVar.devices = saved;
        }

        /// <summary>
        /// The request as the device reads it: un-escaped (port 8002), then decoded.
        /// </summary>
        Part Receive()
        {
            IPEndPoint from = null;
            // The raw datagram is un-escaped first and only then decoded, the same order the
            // device follows.
            Part ask = Part.Decode(PackList.DataDelReplace(device.Receive(ref from)));
            Assert.Equal(PackError.None, ask.error);
            return ask;
        }

        /// <summary>
        /// A reply frame: 02, ID digits, 4A, 'D' '0', UID, orders with their read data, Eor, 03;
        /// escaped as the device escapes.
        /// </summary>
        void Reply(byte id, uint uid, params Order[] orders)
        {
            // The ID goes out as two ASCII digits: id 1 gives 0x30 0x31, id 12 gives 0x31 0x32.
            List<byte> f = new List<byte> { 0x02, (byte)(id / 10 + '0'), (byte)(id % 10 + '0'), PackDspd.Fixed, 0x44, 0x30 };
            // BitConverter writes in host byte order, so the UID and each order's address and
            // count are laid out as the local machine stores them.
            f.AddRange(BitConverter.GetBytes(uid));
            foreach (Order o in orders)
            {
                f.Add(o.opCode);
                f.AddRange(BitConverter.GetBytes(o.opAddr));
                f.AddRange(BitConverter.GetBytes(o.nums));
                // An order with null data adds only its header.
                f.AddRange(o.data ?? new byte[0]);
            }
            // The check byte is the Eor over every byte so far, from the leading 02 through the
            // last order's data, and is placed before the closing 03.
            f.Add(Cacl.Eor(f, f.Count));
            f.Add(0x03);
            byte[] frame = PackList.DataAddReplace(f.ToArray());
            device.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, helper.LocalPort));
        }

        static Order Read(uint addr, params byte[] data)
        {
            // The count is always taken from the data length, so a reply never declares more bytes
            // than it carries.
            return new Order { opCode = 0x52, opAddr = addr, nums = (ushort)data.Length, data = data };
        }

        static byte[] Status(byte preset)
        {
            // The length matches the 28-byte status read in the request, and the preset sits in
            // the last byte, which ends up in prod.state.preset.
            byte[] s = new byte[28];
            s[27] = preset;
            return s;
        }

        [Fact]
        public void StatusFrameDecodesAndOnlyItsOwnReplyEndsIt()
        {
            Pack pack = PackDspd.NewPackStatus(prod)[0];
            Part ask = Receive();
            Assert.Equal(1, ask.ID);
            Assert.Equal(PackDspd.Fixed, ask.Fixed);
            Assert.False(ask.Resp);
            Assert.Equal(pack.sendPart.UID, ask.UID);
            Assert.Equal(new[] { "52 05000500 28", "52 05000700 1", "52 05040050 1" },
                ask.Orders.Select(o => string.Format("{0:X2} {1:X8} {2}", o.opCode, o.opAddr, o.nums)));

            // Another UID, another ID, an order too many: none ends the pack; the right reply does.
            Order mute = Read(PackDspd.AddrMute__, 1);
            Order power = Read(PackDspd.AddrSDPSW, 1);
            // The replies differ from the right one in this order: UID plus one, then ID 2, then a
            // fourth order. Because the preset ends as 4, the earlier replies with presets 1 to 3
            // did not end the pack.
            Reply(1, ask.UID + 1, Read(PackDspd.AddrStatus, Status(1)), mute, power);
            Reply(2, ask.UID, Read(PackDspd.AddrStatus, Status(2)), mute, power);
            Reply(1, ask.UID, Read(PackDspd.AddrStatus, Status(3)), mute, power, power);
            Reply(1, ask.UID, Read(PackDspd.AddrStatus, Status(4)), mute, power);
            Assert.True(pack.ManualEvent.WaitOne(3000));
            Assert.Equal(PackError.None, pack.Error);
            Assert.Equal(4, prod.state.preset);
        }

        [Fact]
        public void IdentifyFrameCarriesTheDataItDeclares()
        {
            // The frame is sent while the pack is built; only the request is checked, so no reply
            // is sent.
            PackDspd.NewPackIdentify(prod);
            Order o = Receive().Orders.Single();
            Assert.Equal((byte)OpCode.Writ, o.opCode);
            Assert.Equal(PackDspd.AddrIdify, o.opAddr);
            Assert.Equal(o.nums, o.data.Length);
        }

        [Fact]
        public void CacheWriteCarriesTheCacheBytes()
        {
            // Bytes 1 to 64 are distinct and nonzero, so a wrong offset or length shows in the
            // comparison.
            for (int i = 0; i < 64; i++)
                prod.paraArea.cache[i] = (byte)(i + 1);
            PackDspd.NewPackCache(prod, 0x10, 16, OpCode.Writ);
            Order o = Receive().Orders.Single();
            Assert.Equal(PackDspd.AddrCache + 0x10, o.opAddr);
            Assert.Equal(prod.paraArea.cache.Skip(0x10).Take(16), o.data);
        }

        [Fact]
        public void ReplyWithOtherOrderEndsInError()
        {
            Pack pack = PackDspd.NewPackStatus(prod)[0];
            Part ask = Receive();
            // The second and third reads are swapped compared with the request's order, and the
            // pack ends with ErrorAddr instead of None.
            Reply(1, ask.UID, Read(PackDspd.AddrStatus, Status(1)), Read(PackDspd.AddrSDPSW, 1), Read(PackDspd.AddrMute__, 1));
            Assert.True(pack.ManualEvent.WaitOne(3000));
            Assert.Equal(PackError.ErrorAddr, pack.Error);
        }

        [Fact]
        public void ReplyIsUnescapedBeforeDecoding()
        {
            // Cache data holding every byte value, so each escaped one (02 03 1B { }) comes back.
            byte[] data = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            // A 256-byte cache read at offset 0x100 makes the reply data span every byte value.
            Pack pack = PackDspd.NewPackCache(prod, 0x100, 256, OpCode.Read)[0];
            Part ask = Receive();
            Assert.Equal(PackDspd.AddrCache + 0x100, ask.Orders[0].opAddr);
            // The request's own address is echoed, so only the data's escaping is being tested.
            Reply(1, ask.UID, Read(ask.Orders[0].opAddr, data));
            Assert.True(pack.ManualEvent.WaitOne(3000));
            Assert.Equal(PackError.None, pack.Error);
            Assert.Equal(data, prod.paraArea.cache.Skip(0x100).Take(256));
        }
    }
}
