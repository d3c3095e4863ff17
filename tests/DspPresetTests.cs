using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using Xunit;

namespace Tests
{
    public class DspPresetTests
    {
        /// <summary>
        /// A DSP-D preset image (11872 bytes) made the way FormPresetDspd makes one: an address list
        /// of 2 inputs and 3 outputs with an NxM mixer, some settings changed, a locked key and a
        /// program body.
        /// </summary>
        internal static byte[] PresetImage()
        {
            DspdParaArea area = new DspdParaArea();
            area.SetIdent();
            area.controlRegister = new byte[19] { 0, 0, 0, 24, 8, 0, 0, 68, 119, 68, 68, 119, 68, 0, 0, 128, 0, 0, 0 };
            for (int i = 1; i <= 2; i++)
            {
                area.funcList.list.Add(new FuncRecord(FuncName.IntputGain, i, (ushort)(i - 1), 0));
                area.funcList.list.Add(new FuncRecord(FuncName.IntputPEQ, i, (ushort)(10 + (i - 1) * 25), 5));
            }
            for (int i = 1; i <= 3; i++)
            {
                area.funcList.list.Add(new FuncRecord(FuncName.OutputGain, i, (ushort)(59 + i), 0));
                area.funcList.list.Add(new FuncRecord(FuncName.OutputPEQ, i, (ushort)(70 + (i - 1) * 40), 8));
            }
            area.funcList.list.Add(new FuncRecord(FuncName.MixerNxM, 0, 200, 0));
            area.InitFromAddrList();
            area.modePara.IntPutPart[1].gain.gain = -6.5f;
            area.modePara.OutPutPart[2].gain.mute = 1;
            area.modePara.OutPutPart[0].FtArryIIR[3].f0 = 1250;
            area.modePara.OutPutPart[0].FtArryIIR[3].gain = 4.5f;
            area.locked.Key = true;
            area.delay[1] = 480;
            for (int i = 0; i < area.program.Length; i++)
            {
                area.program[i] = (byte)(i * 7 + 3);
            }
            area.UpDataToParameter(new ProductDspd());
            area.UpDataToArry();
            return area.arry;
        }

        [Fact]
        public void PresetImageGivesBackItsBytes()
        {
            // As FormType builds a product from a stored preset, and as a save writes it back.
            byte[] image = PresetImage();
            Assert.Equal(11872, image.Length);
            ProductDspd pb = new ProductDspd();
            Buffer.BlockCopy(image, 0, pb.paraArea.arry, 0, DspdParaArea.Size);
            Assert.True(string.IsNullOrEmpty(pb.paraArea.ArryToData()));
            Assert.Equal(-6.5f, pb.paraArea.modePara.IntPutPart[1].gain.gain);
            Assert.Equal(1250f, pb.paraArea.modePara.OutPutPart[0].FtArryIIR[3].f0);
            Assert.True(pb.paraArea.locked.Key);

            pb.paraArea.UpDataToArry();
            Assert.Equal(image, pb.paraArea.arry);

            // A changed byte breaks the stored CRC, and the image is refused.
            pb.paraArea.arry[DspdParaArea.Table.sram.addres + 5] ^= 1;
            Assert.False(string.IsNullOrEmpty(pb.paraArea.ArryToData()));
        }

        [Fact]
        public void BackupXmlGivesBackPresetsAndFirmware()
        {
            // Device backup: ProductDspd.Export through ImExportXml, read back as ImExportXml.Import
            // does (base64 of the compressed block).
            byte[] image = PresetImage();
            ProductDspd prod = new ProductDspd();
            prod.IdentModify("DSP-D", "DigiMod3004PFC4");
            prod.ParaArraySet(-1);
            Buffer.BlockCopy(image, 0, prod.paraArry[2].arry, 0, DspdParaArea.Size);
            byte[] firm = Enumerable.Range(0, 70000).Select(i => (byte)(i % 251)).ToArray();
            prod.mcu = new DPAM_SDK.McuUpdata(McuFlag.APP_PUBLIC) { arry_mcu = firm };

            string file = Path.Combine(Path.GetTempPath(), "tests5-backup.xml");
            try
            {
                new ImExportXml().Export(prod, file);
                XmlDocument dom = new XmlDocument();
                dom.Load(file);
                XmlNode node = dom.DocumentElement.SelectSingleNode("//Device");
                string data = node.SelectSingleNode("Module[Name='Para2']/Data").InnerText;
                Assert.True(data.Length < image.Length, "the block is stored compressed");

                Assert.Equal(typeof(ProductDspd).FullName, ImExportXml.ReadXmlNodeText(node, "DeviceType"));
                ProductDspd back = new ProductDspd();
                Assert.Null(back.Import(node));
                Assert.Equal(image, back.paraArry[2].arry);
                Assert.Equal(firm, back.mcu.arry_mcu);
                Assert.Equal(prod.Ident2, back.Ident2);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A DSP-D whose cache another controller edits before each answer, so its cache checksum
        /// never matches the cache read after it; it refuses a fifth read of the cache.
        /// </summary>
        class EditedCacheHelper : LoopHelper
        {
            public readonly ProductDspd Device = new ProductDspd { id = 1 };
            public int Reads;
            public EditedCacheHelper() : base("edited") { }
            public override Pack AddPack(PackAdd op, Pack p)
            {
                Order o = p.sendPart.Orders[0];
                if (o.opCode == (byte)OpCode.Read && o.opAddr == PackDspd.AddrCache && ++Reads > 4) return null;
                Device.paraArea.cache[0]++;
                Pack ask = new Pack { product = Device, sendPart = p.sendPart };
                ask.ResponseAskdata();
                p.SetResData(ask.respPart);
                return p;
            }
        }

        [Fact]
        public void CacheReadGivesUpAfterTwoReads()
        {
            Rig.Devices();
            EditedCacheHelper helper = new EditedCacheHelper();
            PublicVar.devices.list.Add(helper);
            int shown = 0;
            try
            {
                ProductDspd pd = new ProductDspd { id = 1, io = helper.Address, EntityState = EntityState.Remote };
                PresetOpearDspd op = new PresetOpearDspd();
                op.Init(pd, 0, ParaOpCode.PCRead, null, null);
                using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    t.Tick += (s, e) =>
                    {
                        foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                        {
                            shown++;
                            f.Close();
                        }
                    };
                    t.Start();
                    op.PresetOpearAll();
                }
                Assert.Equal(2, helper.Reads);
                Assert.Equal(1, shown);
            }
            finally
            {
                PublicVar.devices.list.Remove(helper);
            }
        }

        [Fact]
        public void CrcsMatchKnownValues()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0x31C3, CRC.CRC16_1021(0, check, 0, 9));
            Assert.Equal(0x29B1, CRC.CRC16_1021(0xFFFF, check, 0, 9));
            // The seed carries a running value: in two steps as in one.
            Assert.Equal(0x29B1, CRC.CRC16_1021(CRC.CRC16_1021(0xFFFF, check, 0, 4), check, 4, 5));
            Assert.Equal(0x0376E6E7u, CRC.CRC32_04C11DB7(0xFFFFFFFF, check, 0, 9));
            Assert.Equal(0x89A1897Fu, CRC.CRC32_04C11DB7(0, check, 0, 9));

            // The calibration blocks the program ships carry CRCs made by the device's CRC16.
            Assert.Null(CalcParaDspd.CheckArry(CalcParaDspd.CalcDspd3004Array));
            Assert.Null(CalcParaDspd.CheckArry(CalcParaDspd.CalcDsplLiteModArray));
        }

        [Fact]
        public void CalcBlockGivesBackItsFloatWeights()
        {
            // The block a device answers: its two weights are 4-byte floats, about 0.98 and 0.999.
            CalcParaDspd calc = new CalcParaDspd();
            Buffer.BlockCopy(CalcParaDspd.CalcDspd3004Array, 0, calc.arry, 0, CalcParaDspd.Size);
            Assert.Null(calc.ArryToData());
            Assert.Equal(0.98, calc.S1E_weight, 3);
            Assert.Equal(0.999, calc.S2E_weight, 3);
            calc.UpDataToArry();
            Assert.Equal(CalcParaDspd.CalcDspd3004Array, calc.arry);
        }

        [Fact]
        public void LowShelfBandsGiveTheirDesignedCoefficients()
        {
            // At 0 dB the ML shelf passes the signal unchanged: its numerator is its denominator.
            FilterIIR ml = new FilterIIR { code = (ushort)PEQcode.LowShelvingML, f0 = 100, enable = 1 };
            DspAlgorithm.CalcAB(ml, 48000);
            for (int i = 0; i < 3; i++)
                Assert.Equal(ml.ABdsp_.a[i], ml.ABdsp_.b[i], 9);
            // The MH shelf has a double pole p, so its denominator is 1, -2p, p*p.
            FilterIIR mh = new FilterIIR { code = (ushort)PEQcode.LowShelvingMH, f0 = 100, gain = 6, enable = 1 };
            DspAlgorithm.CalcAB(mh, 48000);
            double p = -mh.ABdsp_.a[1] / 2;
            Assert.Equal(p * p, mh.ABdsp_.a[2], 9);
        }
    }
}
