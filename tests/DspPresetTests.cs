using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using WindowsFormsDSP;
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
    }
}
