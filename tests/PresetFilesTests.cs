/*
 * Checks the DSP-D preset paths end to end: rows in the preset database, the device-type form that
 * builds offline devices from those rows, and the binary, XML and channel file formats. Row finds
 * a model's first preset row, Offline loads it into a virtual device with output 1's gain set to
 * -6, and TempDir gives each test its own folder. The export tests write with one class, read with
 * another, and compare the bytes and the -6 gain. The damage tests flip one bit or cut a file
 * short and expect the matching refusal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DPAM_SDK;
using SyveTro;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.SQLite.Dspd;
using WindowsFormsDSP.UserMessage;
using Xunit;

namespace Tests
{
    // The database is PresetFiles.db beside the test assembly; a test that adds a row removes it.
    public class PresetFilesTests
    {
        static PresetRecordDspd Row(string dsp, string amp)
        {
            // Names come back without the extension, as the insert test checks, so .preset is
            // appended before the lookup by FileName; only the model's first name is used.
            string[] names = PresetFilesDspd.GetPresetFileNames(DspAndDeviceName.GetScanKey(dsp, amp));
            return PresetFilesDspd.GetPresetData("FileName", names[0] + ".preset");
        }

        // An offline device holding the default preset of DSP-D DigiMod3004PFC2.
        static ProductDspd Offline()
        {
            ProductDspd pd = new ProductDspd();
            pd.IdentModify("DSP-D", "DigiMod3004PFC2");
            pd.EntityState = EntityState.Virtual;
            // Exactly DspdParaArea.Size bytes of the stored preset are copied, and the next assert
            // requires ArryToData to parse them with no message.
            Buffer.BlockCopy(Row("DSP-D", "DigiMod3004PFC2").FileContent, 0, pd.paraArea.arry, 0, DspdParaArea.Size);
            Assert.True(string.IsNullOrEmpty(pd.paraArea.ArryToData()));
            // Gives output 1 a known gain of -6 for the export tests to find after a round trip;
            // UpDataToArry writes the parsed fields back into arry, the array the exports are
            // compared against.
            pd.paraArea.modePara.OutPutPart[1].gain.gain = -6;
            pd.paraArea.UpDataToArry();
            return pd;
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "presets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The trailing separator lets callers build paths by plain concatenation, as in dir +
            // "p.preset"; each test deletes the folder it made.
            return dir + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void PresetWrittenThroughPresetFilesDspdReadsBackSameBytesAndCrcs()
        {
            DspdParaArea pa = Offline().paraArea;
            // A GUID-based key keeps this row apart from the shipped presets, so
            // GetPresetFileNames can be checked for exactly this one name.
            string key = "T" + Guid.NewGuid().ToString("N");
            var rec = new PresetRecordDspd { FileName = key + ".preset", FileContent = pa.arry, CRCA = pa.crcArea, CRCB = pa.crcProg, CRCC = pa.crcPara, CRCD = pa.crcMode, SchmeMode = "2xBTL" };
            Assert.True(PresetFilesDspd.PresetInsert(rec));
            try
            {
                PresetRecordDspd back = PresetFilesDspd.GetPresetData("FileName", rec.FileName);
                Assert.Equal(pa.arry, back.FileContent);
                Assert.Equal(new[] { pa.crcArea, pa.crcProg, pa.crcPara, pa.crcMode }, new[] { back.CRCA, back.CRCB, back.CRCC, back.CRCD });
                Assert.Equal("2xBTL", back.SchmeMode);
                Assert.False(back.Stop);
                // GetPresetFileNames takes the bare key and returns it without the extension while
                // Stop is false.
                Assert.Equal(new[] { key }, PresetFilesDspd.GetPresetFileNames(new[] { key }));
                // A stopped preset is no longer offered.
                back.Stop = true;
                Assert.True(PresetFilesDspd.PresetUpdate(back));
                Assert.Empty(PresetFilesDspd.GetPresetFileNames(new[] { key }));
            }
            finally
            {
                // The finally removes the row even when an assertion fails, so the shared database
                // keeps no test rows; the check after it proves the delete worked.
                PresetFilesDspd.PresetDelete(rec.FileName);
            }
            Assert.Null(PresetFilesDspd.GetPresetData("FileName", rec.FileName));
        }

        [Fact]
        public void FormTypeAddsAnOfflineDeviceOfEachListedModelFromItsRow()
        {
            PublicVar.Language = "en-US";
            var added = new List<ProductDspd>();
            FormType form = new FormType();
            // Each double-click must raise exactly one M_WORK_ADD that carries the new device.
            form.MessageEvent = (p, cmd, msg) =>
            {
                Assert.Equal(MSG_TYPE.M_WORK_ADD, cmd);
                added.Add((ProductDspd)((OneValueMessage<ProductDspBase>)msg).value);
                return 0;
            };
            // Tiles are the DeviceType controls of the form's first child, minus those whose text
            // starts with Group; the rest must match DspAndDeviceName.TypeList one to one.
            var tiles = form.Controls[0].Controls.OfType<DeviceType>().Where(t => !t.Text.StartsWith("Group")).ToList();
            Assert.Equal(DspAndDeviceName.TypeList.Length, tiles.Count);
            // Looked up first: a model without a row would stop at FormType's message box.
            var rows = tiles.Select(t =>
            {
                DspAndDeviceName.Distinguish(t.Text, out string dsp, out string amp);
                return Row(dsp, amp);
            }).ToList();
            // OnDoubleClick is protected on Control, so reflection raises the same handler a
            // user's double-click would.
            MethodInfo dbl = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (DeviceType tile in tiles)
            {
                dbl.Invoke(tile, new object[] { EventArgs.Empty });
            }
            // added fills in tile order, so added[i], rows[i] and tiles[i] describe the same model
            // in the loop below.
            Assert.Equal(tiles.Count, added.Count);
            for (int i = 0; i < tiles.Count; i++)
            {
                DspAndDeviceName.Distinguish(tiles[i].Text, out string dsp, out string amp);
                PresetRecordDspd row = rows[i];
                ProductDspd pd = added[i];
                Assert.Equal(EntityState.Virtual, pd.EntityState);
                Assert.Equal(dsp + " " + amp, pd.DspMode + " " + pd.AmpMode);
                Assert.Equal(row.FileContent, pd.paraArea.arry);
                Assert.Equal(row.SchmeMode, pd.SchmeMode);
                // The display name maps to the file name by turning spaces into underscores; for
                // example, a name "A B" must match A_B.preset.
                Assert.Equal(row.FileName, pd.paraName[0].Replace(' ', '_') + ".preset");
                Assert.Equal(2, pd.paraArea.modePara.CountIntMid);
                Assert.Equal(3, pd.paraArea.modePara.CountOutPut);
            }
            form.Dispose();
        }

        [Fact]
        public void ExportThenImportGivesTheSameValuesForEachFileKind()
        {
            ProductDspd pd = Offline();
            string dir = TempDir();
            // Preset, binary: the export step of the presets tab, then the file import.
            PresetOpearDspd op = new PresetOpearDspd();
            op.Init(pd, 0, ParaOpCode.PaExpt, dir + "p.preset", null);
            // PresetOpearAll carries out the export set up by Init, writing the device's parameter
            // array to p.preset.
            op.PresetOpearAll();
            ImExportBinary ie = new ImExportBinary();
            Assert.Equal(ImExResult.OK, ie.ImportPreset(dir, "p.preset"));
            // The import puts the raw file bytes in tag; they must equal the exported array and
            // still parse with the -6 gain.
            Assert.Equal(pd.paraArea.arry, (byte[])ie.tag);
            DspdParaArea back = new DspdParaArea();
            Buffer.BlockCopy((byte[])ie.tag, 0, back.arry, 0, DspdParaArea.Size);
            Assert.True(string.IsNullOrEmpty(back.ArryToData()));
            Assert.Equal(-6, back.modePara.OutPutPart[1].gain.gain);

            // Preset, XML backup of the device; the import makes the device type the file names.
            ImExportXml ex = new ImExportXml();
            ex.Export(pd, dir + "d.xml");
            Assert.Contains(Resource.FileExported, ex.message);
            XmlNode node = XmlDevice(dir + "d.xml");
            // The device class is created from the DeviceType text in the XML; Import returns null
            // when everything loaded, and a message naming the failed part otherwise.
            ProductDspd copy = (ProductDspd)ObjectHelper.createObjectInstance(ImExportXml.ReadXmlNodeText(node, "DeviceType"));
            Assert.Null(copy.Import(node));
            Assert.Equal(pd.paraArea.arry, copy.paraArry[0].arry);
            Assert.Equal(pd.paraArea.name3, copy.paraName[0]);

            // Output channel, the speaker menu of the scheme page.
            byte[] bytes = null;
            ImExportBinary ch = new ImExportBinary();
            // GetBytes serialises output 1 and fills both bytes and ch.type before ExportBin
            // writes the file.
            ExportBlock.GetBytes(pd.paraArea.modePara.OutPutPart[1], 1, true, ref bytes, ref ch.type);
            ch.tag = bytes;
            ch.ExportBin(dir, "c.chan");
            ImExportBinary chIn = new ImExportBinary();
            Assert.Equal(ImExResult.OK, chIn.ImportBin(dir, "c.chan"));
            OutPutPara outBack = ExportBlock.ArrayToData((byte[])chIn.tag, false) as OutPutPara;
            Assert.Equal(-6, outBack.gain.gain);
            byte[] again = null;
            ExportBlock.GetBytes(outBack, 1, true, ref again, ref ch.type);
            // Serialising the imported channel again must give identical bytes, so the channel
            // format loses nothing on a round trip.
            Assert.Equal(bytes, again);
            Directory.Delete(dir, true);
        }

        static XmlNode XmlDevice(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // //Device searches the whole document and returns the first Device element.
            return doc.DocumentElement.SelectSingleNode("//Device");
        }

        [Fact]
        public void DamagedFilesAreRefusedWithTheCodesResult()
        {
            ProductDspd pd = Offline();
            string dir = TempDir();
            byte[] arry = (byte[])pd.paraArea.arry.Clone();
            // Flipping bit 0x40 of the parameter block's first byte keeps the length right, so the
            // refusal must come from the CRC check; the 100-byte copy tests the length check
            // instead.
            arry[DspdParaArea.Table.para.addres] ^= 0x40;
            File.WriteAllBytes(dir + "bad.preset", arry);
            File.WriteAllBytes(dir + "short.preset", arry.Take(100).ToArray());
            ImExportBinary ie = new ImExportBinary();
            Assert.Equal(ImExResult.OtherError, ie.ImportPreset(dir, "bad.preset"));
            Assert.Contains(Resource.CRCCheckError, ie.message);
            Assert.Null(ie.tag);
            // A new importer is used so the message checked next comes only from the short file.
            ie = new ImExportBinary();
            Assert.Equal(ImExResult.OtherError, ie.ImportPreset(dir, "short.preset"));
            Assert.Contains(Resource.FileLength, ie.message);

            // An XML backup whose preset fails its CRC leaves that preset out.
            new ImExportXml().Export(pd, dir + "d.xml");
            string xml = File.ReadAllText(dir + "d.xml");
            string good = Convert.ToBase64String(ZipHelper.Compress(pd.paraArea.arry));
            // The export stores the preset as base64 of the compressed array, so replacing that
            // text swaps in the damaged preset; if the text were not found, the file would stay
            // unchanged and Para0 would not be reported.
            File.WriteAllText(dir + "d.xml", xml.Replace(good, Convert.ToBase64String(ZipHelper.Compress(arry))));
            ProductDspd copy = new ProductDspd();
            Assert.Contains("Para0", copy.Import(XmlDevice(dir + "d.xml")));
            // The failed preset is skipped, so slot 0 keeps the zero-filled array of a new
            // ProductDspd.
            Assert.Equal(new byte[DspdParaArea.Size], copy.paraArry[0].arry);

            byte[] chan = null;
            string type = null;
            ExportBlock.GetBytes(pd.paraArea.modePara.OutPutPart[0], 0, true, ref chan, ref type);
            // Flipping the low bit of the last byte makes ArrayToData reject the block and return
            // null.
            chan[chan.Length - 1] ^= 0x01;
            Assert.Null(ExportBlock.ArrayToData(chan, false));
            Directory.Delete(dir, true);
        }
    }
}
