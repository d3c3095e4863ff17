using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 001's start jobs as Program.Main and the main window join them: the interfaces of
    /// CommDevices, a HelperScan on the loopback card, the scan list's add (PROD_INIT, the
    /// device-init steps of PresetOpearDspd) and a write through ProductDspd, against the DSP-D
    /// stand-in run in this process.
    /// </summary>
    public class StartJobsTests : IDisposable
    {
        // The stand-in's own loopback address, so it meets no other run's port 8002.
        const string Device = "127.0.0.61";
        readonly object scanAddress = WindowsFormsDSP.Properties.Settings.Default["ScanAddress"];
        readonly CommDevices oldDevices = PublicVar.devices;
        readonly ProductList oldProducts = PublicVar.products;
        readonly List<ProductBase> found = new List<ProductBase>();
        HelperBase loopback;

        /// <summary>
        /// What Program.Main sets up, with the scan pointed at address; then FormOption's Start
        /// of the loopback card's interface.
        /// </summary>
        void Start(string address)
        {
            WindowsFormsDSP.Properties.Settings.Default["ScanAddress"] = address;
            PublicVar.products = new ProductList();
            PublicVar.devices = new CommDevices();
            PublicVar.devices.MessageEvent = (p, cmd, msg) =>
            {
                if (cmd == MSG_TYPE.PROD_NEW)
                {
                    lock (found) found.Add(((OneValueMessage<ProductBase>)msg).value);
                }
                return 0;
            };
            loopback = PublicVar.devices.Find("127.0.0.1");
            Assert.True(loopback.Start());
        }

        /// <summary>
        /// FormScan's Scan on the loopback interface: true once the scan has ended.
        /// </summary>
        bool Scan()
        {
            ManualResetEvent ends = new ManualResetEvent(false);
            new HelperScan(loopback, s => ends.Set());
            return ends.WaitOne(2000);
        }

        static bool Until(Func<bool> done, int ms)
        {
            for (int t = 0; t < ms && !done(); t += 20)
            {
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>
        /// Scan, then the scan list's add of what it found; waits for the device-init steps.
        /// </summary>
        ProductDspd ScanAndAdd()
        {
            Assert.True(DspdDevice.Program.Start(Device, 8002));
            Start(Device);
            Assert.True(Scan());
            Assert.True(Until(() => found.Count > 0, 2000));
            ProductDspd d = (ProductDspd)found.Single();
            d.Work = true;
            d.MessageProcess(new P2P(MsgSource.Scan), MSG_TYPE.PROD_INIT, new OneValueMessage<ProductDspBase>(d));
            // The stand-in's program block is that of the shipped presets (PresetFiles.db), so no
            // "preset not suitable" dialog stops the init.
            Assert.True(Until(() => d.IsInited && d.BusyCount == 0, 10000));
            return d;
        }

        public void Dispose()
        {
            loopback?.Stop();
            DspdDevice.Program.Stop();
            foreach (ProductBase p in found)
            {
                (p as ProductDspd)?.RemoteToVirtual();
            }
            PublicVar.devices = oldDevices;
            PublicVar.products = oldProducts;
            WindowsFormsDSP.Properties.Settings.Default["ScanAddress"] = scanAddress;
        }

        [Fact]
        public void ScanFindsTheStandInByNameAndSerial()
        {
            Assert.True(DspdDevice.Program.Start(Device, 8002));
            Start(Device);
            Assert.True(Scan());
            Assert.True(Until(() => found.Count > 0, 2000));
            ProductBase d = PublicVar.products.FindAllScan().Single();
            Assert.Same(found.Single(), d);
            Assert.Equal(DspdDevice.Program.Device.Ident1, d.Ident1);
            Assert.Equal(DspdDevice.Program.Device.sn, d.sn);
            Assert.Equal(Device + ":8002", d.ip);
            Assert.Equal("127.0.0.1", d.io);
        }

        [Fact]
        public void AddedDeviceIsInitialisedFromTheStandIn()
        {
            ProductDspd d = ScanAndAdd();
            ProductDspd dev = DspdDevice.Program.Device;
            Assert.Equal(dev.Ident2, d.Ident2);
            Assert.Equal(dev.sn, d.sn);
            Assert.Equal(dev.state.preset, d.state.preset);
            byte[] area = dev.paraArry[dev.state.preset].arry;
            Assert.Equal(area, d.paraArea.arry);
            Assert.Equal(dev.paraArea.cache, d.paraArea.cache);
            ushort stored = BitConverter.ToUInt16(area, DspdParaArea.Size - 2);
            Assert.Equal(stored, CRC.CRC16_1021(0, d.paraArea.arry, 0, DspdParaArea.Size - 2));
            Assert.Equal(CRC.CRC16_1021(0, area, DspdParaArea.Table.prog.addres, DspdParaArea.Table.prog.length), d.paraArea.crcProg);
            Assert.Equal(3, d.paraArea.modePara.CountOutPut);
        }

        [Fact]
        public void OutputMuteWrittenThroughTheProductReachesTheStandIn()
        {
            ProductDspd d = ScanAndAdd();
            GainBass gain = d.paraArea.modePara.OutPutPart[0].gain;
            gain.mute = 1;
            d.UpdataGain(DestGrop.OutMid, 0, 0, GainOp.OpMute_);
            byte[] bytes = gain.GetBytes();
            int offset = gain.Addr - DspdParaArea.Table.para.addres;
            byte[] cache = DspdDevice.Program.Device.paraArea.cache;
            Assert.True(Until(() => cache.Skip(offset).Take(bytes.Length).SequenceEqual(bytes), 2000));
        }

        [Fact]
        public void ScanWithNoDeviceEndsWithAnEmptyList()
        {
            Start("127.0.0.9");
            Assert.True(Scan());
            // The scan packet's reply window (500 ms) passes without a product.
            Thread.Sleep(700);
            Assert.Empty(found);
            Assert.Empty(PublicVar.products.FindAllScan());
        }
    }
}
