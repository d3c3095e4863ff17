/*
 * Builds a binary DSP preset from a project XML export, lets the user edit its four name fields,
 * and writes or reads preset files. The XML path comes from the file dialog or a drag-drop.
 * BtnAnalysis_Click then queries the "IC 1" element for module addresses and hex dumps and fills a
 * fresh DspdParaArea. The DSP and device combo boxes choose the names before the area is
 * serialized and shown. Export, view and .preset drops go through ImExportBinary, and the name
 * boxes' Leave handlers clip their text and re-serialize. A separate plain-text path
 * (AnalysisAddr, AnalysisData) scans a hidden RichTextBox buffer and needs storageArea to exist
 * already.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;

/// <summary>
/// 预设编辑器
///     在写新型号时，更改了解析会影响之前的
///     所以一份代码最后要解决多种型号同时解析
/// </summary>
namespace WindowsFormsDSP
{
    public partial class FormPresetDspd : Form
    {
        /// <summary>
        /// 预设暂存区
        /// </summary>
        DspdParaArea storageArea;
        /// <summary>
        /// 选择的文件的路径
        /// </summary>
        string strFilePath;
        /// <summary>
        /// 选择的文件的名称
        /// </summary>
        string strFileName;
        /// <summary>
        /// 选择的文件中的数据
        /// </summary>
        RichTextBox richTextBoxFileString=new RichTextBox();

        /// <summary>
        /// init构造窗口
        /// </summary>
        public FormPresetDspd()
        {
            // storageArea stays null until an analysis or import succeeds. Export and the name-box
            // handlers test for that; AnalysisAddr and AnalysisData do not.
            InitializeComponent();
        }

        /// <summary>
        /// 选择XML文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnSelect_Click(object sender, EventArgs e)
        {
            // A new dialog is built on every click, so no folder choice carries over from an
            // earlier click through the dialog itself.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "xml文件(*.xml)|*.xml|所有文件|*.*";
            // A freshly built OpenFileDialog has an empty InitialDirectory, so this branch runs on
            // every click. The start folder then depends only on whether the path box has text.
            if (openFileDialog1.InitialDirectory == "")
            {
                if (textBoxFileXml.Text == "")
                {
                    openFileDialog1.InitialDirectory = "D:\\Projects\\DSP-L3\\";
                }
                else
                {
                    // The path box holds the full file path, including the file name, from the
                    // last selection or drop.
                    openFileDialog1.InitialDirectory = textBoxFileXml.Text;
                }
            }
            openFileDialog1.ValidateNames = true;
            openFileDialog1.CheckPathExists = true;
            // With CheckFileExists the dialog only returns OK for a file that exists, so the path
            // split below always has a real file name to remove.
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.RestoreDirectory = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)  //弹出对话框    
            {
                strFileName = openFileDialog1.SafeFileName;
                // Strips the bare file name off the end of the full path, keeping the trailing
                // separator. For example, FileName "dir\a.xml" with SafeFileName "a.xml" gives
                // strFilePath "dir\". The analysis later joins the two parts by plain
                // concatenation.
                strFilePath = openFileDialog1.FileName.Remove(
                    openFileDialog1.FileName.Length - strFileName.Length,
                    strFileName.Length);
                textBoxFileXml.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// 分析文件中的节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnAnalysis_Click(object sender, EventArgs e)
        {
            // Each analysis starts with an empty message log, so the messages shown all belong to
            // this run.
            richTextBoxMessage.Clear();
            // The previous preset is replaced at once. It is put back if loading fails, but not if
            // model selection fails later.
            DspdParaArea previousArea = storageArea;
            storageArea = new DspdParaArea();
            // SetIdent runs on the new area before any parsing. Every record and byte block below
            // is written into this new object, not into the earlier preset.
            storageArea.SetIdent();
            XmlNode xmlNode_IC = null;
            string strNodePath = "";
            //加载XML文件
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the loader fetches no external resources such as DTDs or
            // referenced entities while parsing the file.
            xmlDoc.XmlResolver = null;
            try
            {
                // The load depends on strFilePath ending with a separator. Both BtnSelect_Click
                // and the drag-drop handler store it that way.
                xmlDoc.Load(strFilePath + strFileName);
            }
            catch (Exception ex)
            {
                // A file that cannot be loaded ends the analysis with a message, and the previous
                // storage area is put back.
                storageArea = previousArea;
                richTextBoxMessage.AppendText(ex.Message + "\n");
                return;
            }
            //找到IC1对应的xmlnode
            xmlNode_IC = xmlDoc.DocumentElement.SelectSingleNode("//IC[Name='IC 1']");
            // When no "IC 1" element exists, the method returns with the new empty area still in
            // storageArea and nothing redisplayed.
            if (xmlNode_IC == null)
            {
                richTextBoxMessage.AppendText("未找到节点 IC\n");
                return;
            }
            //开始搜索节点
            storageArea.funcList.list.Clear();
            // chanCount is set twice: first from the input gain records, then from the output gain
            // records. The loops that follow each assignment use it as their channel limit.
            int chanCount;
            //输入增益inGain
            for (int i = 1; i <= 2; i++)
            {
                // Input gain is tried for channels 1 and 2 only. A missing node makes
                // SelectSingleNode return null, and the resulting exception is swallowed without a
                // message, so an absent gain leaves no trace in the log.
                try
                {
                    strNodePath = string.Format("Module[CellName='EQ.GainIN{0}']/Algorithm[AlgoName='ALG0']/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.IntputGain, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                }
            }
            //输入延时inDelay
            chanCount = storageArea.funcList.FindChan(FuncName.IntputGain);
            // The input delay and input PEQ loops run once for each channel FindChan reports for
            // IntputGain. For example, if it reports 1, only DelayIN1 and PEQIN1 are looked up,
            // and channel 2 is never tried.
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    strNodePath = string.Format("Module[CellName='EQ.DelayIN{0}']/Algorithm/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    // Delay records carry a fixed 480 as their last argument, where gains and
                    // limiters pass 0.
                    FuncRecord theNewRec = new FuncRecord(FuncName.IntputDelay, i, addr, 480);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                }
            }
            //输入均衡inPEQ
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    // This path stops at the Algorithm element, so one node yields both the first
                    // parameter address and the parameter count.
                    strNodePath = string.Format("Module[CellName='EQ.PEQIN{0}']/Algorithm", i);
                    XmlNode x = xmlNode_IC.SelectSingleNode(strNodePath);
                    ushort addr = ushort.Parse(x.SelectSingleNode("ModuleParameter/Address").InnerText);
                    // The count of ModuleParameter children is divided by 5 with integer division.
                    // For example, 20 children give 4 and 22 children also give 4.
                    ushort unit = (ushort)(x.SelectNodes("ModuleParameter").Count / 5);
                    FuncRecord theNewRec = new FuncRecord(FuncName.IntputPEQ, i, addr, unit);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    // The logged path is whichever string strNodePath held when the exception was
                    // thrown, here the Algorithm path for this channel.
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //输出增益
            for (int i = 1; i <= 3; i++)
            {
                // Output gain is tried for up to three channels, and missing ones are again
                // skipped without a message.
                try
                {
                    strNodePath = string.Format("Module[CellName='EQ.GainOUT{0}']/Algorithm[AlgoName='ALG0']/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.OutputGain, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                }
            }
            //输出延时
            chanCount = storageArea.funcList.FindChan(FuncName.OutputGain);
            // From here on every per-channel loop uses the count FindChan gives for OutputGain.
            // That covers delay, PEQ and all the limiter and compressor stages.
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    strNodePath = string.Format("Module[CellName='EQ.DelayOUT{0}']/Algorithm/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.OutputDelay, i, addr, 480);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //输出均衡
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    strNodePath = string.Format("Module[CellName='EQ.PEQOUT{0}']/Algorithm", i);
                    XmlNode x = xmlNode_IC.SelectSingleNode(strNodePath);
                    ushort addr = ushort.Parse(x.SelectSingleNode("ModuleParameter/Address").InnerText);
                    ushort unit = (ushort)(x.SelectNodes("ModuleParameter").Count / 5);
                    FuncRecord theNewRec = new FuncRecord(FuncName.OutputPEQ, i, addr, unit);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //峰值功率限幅
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    // The channel number fills both {0} slots. For i = 2 the CellName is
                    // "Limit2.PeakLimit2".
                    strNodePath = string.Format("Module[CellName='Limit{0}.PeakLimit{0}']/Algorithm/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.PeakLimiterPower, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //峰值功率限幅back
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    strNodePath = string.Format("Module[CellName='Limit{0}.PeakLimitR{0}']/Algorithm/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.PeakLimiterPowerR, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //峰值压缩比
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    // Only the compressor parameter whose Name matches the channel-numbered
                    // pattern supplies the address, not the module's first parameter.
                    strNodePath = string.Format("Module[CellName='Limit{0}.PeakCompressor{0}']/Algorithm/ModuleParameter[Name='MonoChannelSeparateDetectNoPost2precExpGain{0}']/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.PeakCompress, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //均方根功率限幅
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    strNodePath = string.Format("Module[CellName='Limit{0}.RmsLimit{0}']/Algorithm/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.RmsLimiterPower, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //均方根功率限幅back
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    strNodePath = string.Format("Module[CellName='Limit{0}.RmsLimitR{0}']/Algorithm/ModuleParameter/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.RmsLimiterPowerR, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //均方根压缩比
            for (int i = 1; i <= chanCount; i++)
            {
                try
                {
                    // Like the peak compressor above, a named parameter picks which address is
                    // recorded.
                    strNodePath = string.Format("Module[CellName='Limit{0}.RmsCompressor{0}']/Algorithm/ModuleParameter[Name='MonoAlgDetectInNoPostExpGain{0}']/Address", i);
                    ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.RmsCompress0C, i, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
                catch
                {
                    richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
                }
            }
            //混音器MixerA
            try
            {
                strNodePath = "Module[CellName='EQ.MixerA']/Algorithm/ModuleParameter";
                XmlNodeList x = xmlNode_IC.SelectNodes(strNodePath);
                // A mixer record is added only when exactly two ModuleParameter nodes match. Any
                // other count adds nothing and logs nothing, because no exception is thrown.
                if (x != null && x.Count == 2)
                {
                    // Only the first of the two parameters supplies the address.
                    ushort addr = ushort.Parse(x[0].SelectSingleNode("Address").InnerText);
                    // Mixer records use channel 0 because each mixer is a single instance.
                    FuncRecord theNewRec = new FuncRecord(FuncName.MixerA, 0, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
            }
            catch
            {
                richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
            }
            //混音器MixerB
            try
            {
                strNodePath = "Module[CellName='EQ.MixerB']/Algorithm/ModuleParameter";
                XmlNodeList x = xmlNode_IC.SelectNodes(strNodePath);
                if (x != null && x.Count == 2)
                {
                    ushort addr = ushort.Parse(x[0].SelectSingleNode("Address").InnerText);
                    FuncRecord theNewRec = new FuncRecord(FuncName.MixerB, 0, addr, 0);
                    storageArea.funcList.list.Add(theNewRec);
                }
            }
            catch
            {
                richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
            }
            //混音器MixerNM
            try
            {
                // The CellName contains a space, and the XPath literal has to match it exactly.
                strNodePath = "Module[CellName='EQ.NxM Linear']/Algorithm/ModuleParameter/Address";
                ushort addr = ushort.Parse(xmlNode_IC.SelectSingleNode(strNodePath).InnerText);
                FuncRecord theNewRec = new FuncRecord(FuncName.MixerNxM, 0, addr, 0);
                storageArea.funcList.list.Add(theNewRec);
            }
            catch
            {
                richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
            }
            //控制寄存器
            try
            {
                strNodePath = "Register[Name='IC 1.HWConFiguration']/Data";
                string Cctr = xmlNode_IC.SelectSingleNode(strNodePath).InnerText;
                // The register text is read as 24 hex bytes, each taken from a 6-character slot.
                int count = 24;
                byte[] arr = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    // Each byte is the two characters at offset 2 + 6i. For a text like "0xAB,
                    // 0xCD, ", byte 0 is AB from offsets 2–3 and byte 1 is CD from offsets 8–9.
                    // Text that is too short throws, and the whole register is skipped with a
                    // message.
                    arr[i] = byte.Parse(Cctr.Substring(2 + i * 6, 2), System.Globalization.NumberStyles.HexNumber);
                }
                // Only selected parsed bytes reach the 19-byte control register. Bytes 0–1 go to
                // 2–3, bytes 3–13 go to 4–14, bytes 16–17 go to 15–16, and bytes 22–23 go to
                // 17–18. Parsed bytes 2, 14–15 and 19–21 are dropped.
                Buffer.BlockCopy(arr, 0, storageArea.controlRegister, 2, 2);
                Buffer.BlockCopy(arr, 3, storageArea.controlRegister, 4, 11);
                Buffer.BlockCopy(arr, 16, storageArea.controlRegister, 15, 2);
                Buffer.BlockCopy(arr, 22, storageArea.controlRegister, 17, 2);
            }
            catch
            {
                richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
            }
            //运行程序
            try
            {
                strNodePath = "Program[Name='Program Data']/Data";
                string str = xmlNode_IC.SelectSingleNode(strNodePath).InnerText;
                // 1024 groups of 5 bytes give 5120 program bytes, each parsed from the same
                // 6-character slot layout as the register.
                int num = 5120 / 5;
                byte[] arr = new byte[num*5];
                for (int i = 0; i < num*5; i++)
                {
                    arr[i] = byte.Parse(str.Substring(2 + i * 6, 2), System.Globalization.NumberStyles.HexNumber);
                }
                // The copy runs only after every byte has parsed. A parse failure therefore leaves
                // storageArea.program exactly as the new area created it.
                Buffer.BlockCopy(arr, 0, storageArea.program, 0, num*5);
            }
            catch
            {
                richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
            }
            //参数区
            try
            {
                strNodePath = "Register[Name='Param']/Data";
                string str = xmlNode_IC.SelectSingleNode(strNodePath).InnerText;
                // 1024 groups of 4 bytes give 4096 parameter bytes, parsed the same way.
                int num = 4096 / 4;
                byte[] arr = new byte[num*4];
                for (int i = 0; i < num*4; i++)
                {
                    arr[i] = byte.Parse(str.Substring(2 + i * 6, 2), System.Globalization.NumberStyles.HexNumber);
                }
                // As with the program block, a failure part-way leaves the parameter array
                // untouched.
                Buffer.BlockCopy(arr, 0, storageArea.parameter, 0, num*4);
            }
            catch
            {
                richTextBoxMessage.AppendText("未找到节点:" + strNodePath + "\n");
            }
            // The combo boxes use the default editable style, so the user can type any text. Only
            // the exact strings below are accepted, and anything else, including the listed
            // "DSP-PRO", reaches the default branch.
            switch (cbDSP.Text)
            {
                case "DSP-D":
                    // For DSP-D the control register values copied from the XML above are replaced
                    // wholesale by this fixed 19-byte table.
                    storageArea.controlRegister = new byte[19] {  0, 0, 0, 24, 8, 0, 0, 68, 119,
                                                                  68, 68, 119, 68, 0, 0, 128, 0, 0, 0 };
                    storageArea.name2 = "||";
                    switch (cbDevice.Text)
                    {
                        case "DigiMod3004PFC2":
                            storageArea.name1 = "|DigiMod-X|DigiModnnnn";
                            storageArea.name3 = "DSP-D DM3004PFC2 nnIN-nnOUT";
                            break;
                        case "DigiMod3004PFC4":
                            storageArea.name1 = "|DigiMod-X|DigiModnnnn";
                            storageArea.name3 = "DSP-D DM3004PFC4 nnIN-nnOUT";
                            break;
                        default:
                            MessageBox.Show("请选择正确的型号搭配。");
                            return;
                    }
                    break;
                case "DSP-L":
                    // DSP-L also overwrites the register copied from the XML with its own fixed
                    // table.
                    storageArea.controlRegister = new byte[19] { 0, 0, 0, 24, 8, 0, 0, 68, 119,
                                                                68, 68, 34, 68, 2, 0, 128, 0, 0, 0 };
                    storageArea.name2 = "||";
                    switch (cbDevice.Text)
                    {
                        case "DigiMod3004PFC2":
                            storageArea.name1 = "|DigiMod-L|DigiModnnnn";
                            storageArea.name3 = "DSPL3 DM3004PFC2 nnIN-nnOUT";
                            break;
                        case "DigiMod3004PFC4":
                            storageArea.name1 = "|DigiMod-L|DigiModnnnn";
                            storageArea.name3 = "DSPL3 DM3004PFC4 nnIN-nnOUT";
                            break;
                        case "LiteMod HV":
                            storageArea.name1 = "|LiteMod-Series|LiteModnnnn";
                            storageArea.name3 = "DSPL3 LiteModHV nnIN-nnOUT";
                            break;
                        case "LiteMod":
                            storageArea.name1 = "|LiteMod-Series|LiteModnnnn";
                            storageArea.name3 = "DSPL3 LiteMod nnIN-nnOUT";
                            break;
                        case "LiteMod 4HC":
                            storageArea.name1 = "|LiteMod-Series|LiteModnnnn";
                            storageArea.name3 = "DSPL3 LiteMod4HC nnIN-nnOUT";
                            break;
                        default:
                            MessageBox.Show("请选择正确的型号搭配。");
                            return;
                    }
                    break;
                // DSP-Mini keeps the control register parsed from the XML and leaves name2 as the
                // new area set it. It accepts only one device text.
                case "DSP-Mini":
                    if (cbDevice.Text != "LiteMod")
                    {
                        MessageBox.Show("请选择正确的型号搭配。");
                        return;
                    }
                    storageArea.name1 = "|LiteMod-SeriesMini|LiteModnnnn";
                    storageArea.name3 = "DSPMini LiteMod nnIN-nnOUT";
                    break;
                default:
                    MessageBox.Show("请选择正确的型号搭配。");
                    return;
            }
            // The mixer type and channel counts below are read from modePara only after
            // InitFromAddrList has run on the records gathered above.
            storageArea.InitFromAddrList();
            if (storageArea.modePara.mixer is MixerNM)
            {
                // The mixer suffix is appended to the end of name3, after the "nnOUT" placeholder,
                // before the placeholders are replaced.
                storageArea.name3 += "M";
            }
            if (storageArea.modePara.mixer is MixerAB)
            {
                storageArea.name3 += "S";
            }
            // The placeholders become real counts. For example, "X nnIN-nnOUTM" with 2 input and 3
            // output channels becomes "X 2IN-3OUTM".
            storageArea.name3 = storageArea.name3.Replace("nnI", storageArea.modePara.CountIntMid + "I");
            storageArea.name3 = storageArea.name3.Replace("nnO", storageArea.modePara.CountOutPut + "O");
            // The edited fields are serialized into the byte image before display, so the text
            // view and a later export show the same data.
            storageArea.UpDataToArry();
            DisplayStorageArea();
            richTextBoxMessage.AppendText("文件分析已完成" + "\n");
            richTextBoxMessage.ScrollToCaret();
        }

        /// <summary>
        /// 保存操作点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnExport_Click(object sender, EventArgs e)
        {
            // Nothing is exported until an analysis or import has produced a preset.
            if (storageArea == null)
            {
                return;
            }
            // Re-serializing here captures name edits that were made after the last display.
            storageArea.UpDataToArry();
            ImExportBinary ie = new ImExportBinary();
            ie.tag = storageArea.arry;
            // The text copy gets CRLF line endings in place of the bare LF that ToString produces.
            ie.txt = storageArea.ToString().Replace("\n", "\r\n");
            ie.ExportPreset();
            richTextBoxMessage.AppendText(ie.message);
        }

        /// <summary>
        /// 查看页面生成的二进制文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSee_Click(object sender, EventArgs e)
        {
            DspdParaArea tmpAera = new DspdParaArea();
            ImExportBinary ie = new ImExportBinary();
            // A nonzero result from ImportPreset counts as failure. Its message is logged either
            // way.
            bool h = ie.ImportPreset() != 0;
            richTextBoxMessage.AppendText(ie.message);
            if (!h)
            {
                // Exactly DspdParaArea.Size bytes are copied from the imported tag into a scratch
                // area. The current preset stays untouched until validation passes.
                Buffer.BlockCopy(ie.tag as byte[], 0, tmpAera.arry, 0, DspdParaArea.Size);
                // ArryToData returns null when the bytes decode; otherwise it returns an error
                // text, which is logged while the current preset stays in place.
                string str = tmpAera.ArryToData();
                if (str == null)
                {
                    storageArea = tmpAera;
                    DisplayStorageArea();
                }
                else
                {
                    richTextBoxMessage.AppendText(str);
                }
            }
        }

        /// <summary>
        /// 取得一种数据的地址
        /// </summary>
        /// <param name="code"></param>
        /// <param name="find"></param>
        public void InTextFindAddr(FuncName code, string find)
        {
            // Channels 1 to 8 are tried in order, and the scan stops at the first channel that is
            // not found.
            for (byte chan = 1; chan <= 8; chan++)
            {
                string strFind;
                //有关混音矩阵的实例输出不加索引
                if (code == FuncName.MixerNxM || code == FuncName.MixerA || code == FuncName.MixerB)
                {
                    // Mixer markers carry no channel suffix. The second pass breaks at once, so at
                    // most one mixer record is added and the count reported is 1.
                    strFind = find;
                    if (chan > 1)
                    {
                        richTextBoxMessage.Text += "已找到" + code.ToString() + ":ch num = " + (chan - 1) + "\n";
                        break;
                    }
                }
                else
                {
                    // For example, find "GainIN" on channel 3 searches for "GainIN3".
                    strFind = find + (chan).ToString();
                }
                // The search always runs from the start of the whole buffer, so the first
                // occurrence of the marker wins.
                int idx = richTextBoxFileString.Text.IndexOf(strFind);
                if (-1 == idx)
                {
                    // The reported count is the number of channels found before the gap. For
                    // example, GainIN1 and GainIN2 present with GainIN3 missing gives "ch num =
                    // 2".
                    richTextBoxMessage.Text += "已找到" + code.ToString() + ":ch num = " + (chan - 1) + "\n";
                    break;
                }
                //第一个Address的地址
                idx = richTextBoxFileString.Text.IndexOf("ADDR", idx);
                // "ADDR" is searched for from the marker onward. When none follows, this channel
                // is skipped and the loop moves on to the next channel.
                if (-1 == idx)
                {
                    richTextBoxMessage.Text += "已找到" + strFind + "未找到:ADDR" + "\n";
                    continue;
                }
                // At most 100 characters after "ADDR" are examined, fewer near the end of the
                // text.
                string strNum, strNum1 = richTextBoxFileString.Text.Substring(idx + 4, Math.Min(100, richTextBoxFileString.Text.Length - idx - 4));
                strNum = "";
                // Spaces are skipped and digits collected until the first other character. For
                // example, "  1234;" gives "1234".
                foreach (char item in strNum1)
                {
                    if (item == ' ')
                    {
                        continue;
                    }
                    else if (item < '0' || item > '9')
                    {
                        break;
                    }
                    strNum += item.ToString();
                }
                // With no digits after "ADDR", no record is created for this channel.
                if (strNum.Length == 0)
                {
                    richTextBoxMessage.Text += (strFind + "未找到寄存器地址" + "\n");
                    continue;
                }
                //创建单元
                FuncRecord data = new FuncRecord();
                // The enum value is stored as the record code, and its name is stored as the
                // record name.
                data.code = (byte)code;
                data.name = code.ToString();
                if (code == FuncName.MixerNxM || code == FuncName.MixerA || code == FuncName.MixerB)
                {
                    data.chan = 0;
                }
                else
                {
                    data.chan = chan;
                }
                // The decimal text is narrowed to ushort by an unchecked cast, so a value above
                // 65535 wraps around.
                data.addr = (ushort)Convert.ToInt32(strNum);
                data.unit = 0;
                //特殊情况,输入输出均衡EQ需要知道数量
                bool PeqCount = false;
                // Only the two PEQ kinds need a band count. They look up a separate "_COUNT"
                // marker for the same channel.
                if (code == FuncName.IntputPEQ)
                {
                    PeqCount = true;
                    strFind = "PEQIN" + chan + "_COUNT";
                }
                else if (code == FuncName.OutputPEQ)
                {
                    PeqCount = true;
                    strFind = "PEQOUT" + chan + "_COUNT";
                }
                if (PeqCount)
                {
                    idx = richTextBoxFileString.Text.IndexOf(strFind);
                    if (-1 == idx)
                    {
                        richTextBoxMessage.Text += "未找到" + strFind + "\n";
                        continue;
                    }
                    else
                    {
                        // The 100 characters right after the count marker are scanned with the
                        // same space-skipping digit rule.
                        strFind = richTextBoxFileString.Text.Substring(idx + strFind.Length, 100);
                        strNum = "";
                        foreach (char item in strFind)
                        {
                            if (item == ' ')
                            {
                                continue;
                            }
                            else if (item < '0' || item > '9')
                            {
                                break;
                            }
                            strNum += item.ToString();
                        }
                        // The count is divided by 5, as in the XML path. For example, a count of
                        // 15 gives unit 3.
                        data.unit = (ushort)(Convert.ToInt32(strNum) / 5);
                    }
                }
                // Records are appended in search order, after the list that AnalysisAddr cleared.
                storageArea.funcList.list.Add(data);
            }
        }

        /// <summary>
        /// 修改地址参数后的大小
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="name"></param>
        public void ModifyUnit(ushort unit, FuncName name)
        {
            int _i = storageArea.funcList.list.Count;
            if (storageArea.funcList == null || _i == 0)
            {
                return;
            }
            // Every record whose code matches gets the new unit, so all channels of that kind
            // change together.
            for (int i = 0; i < _i; i++)
            {
                if ((int)name == storageArea.funcList.list[i].code)
                {
                    storageArea.funcList.list[i].unit = unit;
                }
            }
        }

        /// <summary>
        /// 显示地址
        /// </summary>
        public void RegAddrListDisplay()
        {
            // This appends without clearing, so repeated calls stack copies of the list.
            string str = storageArea.funcList.ToString();
            richTextBox2.AppendText(str);
        }

        /// <summary>
        /// 预设的全部信息显示
        /// </summary>
        public void DisplayStorageArea()
        {
            // The preview is cleared and rewritten, then the caret moves back to the top so the
            // start of the text is shown.
            richTextBox2.Clear();
            richTextBox2.AppendText(storageArea.ToString());
            richTextBox2.Select(0, 0);
            richTextBox2.ScrollToCaret();
            // Filling the boxes from code does not raise Leave, so the boxes are refreshed without
            // writing back into the area.
            textBoxVer.Text = storageArea.name0;
            textBoxName1.Text = storageArea.name1;
            textBoxName2.Text = storageArea.name2;
            textBoxName3.Text = storageArea.name3;
        }

        /// <summary>
        /// 读取文件流
        /// </summary>
        /// <param name="file"></param>
        public void Read(string file)
        {
            try
            {
                // The file is decoded with the platform's default encoding.
                StreamReader sr = new StreamReader(file, Encoding.Default);
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Lines are re-joined with "\n", so the buffer has uniform line endings
                    // whatever the file used.
                    richTextBoxFileString.AppendText(line.ToString());
                    richTextBoxFileString.AppendText("\n");
                }
            }
            catch (ArgumentException e)
            {
                //文件读取错误
                richTextBoxMessage.Text += e.ToString() + "\n";
            }
            catch (DirectoryNotFoundException e)
            {
                //未找到路径
                richTextBoxMessage.Text += e.ToString() + "\n";
            }
            catch (FileNotFoundException e)
            {
                //文件未找到
                richTextBoxMessage.Text += e.ToString() + "\n";
            }
            catch (NotSupportedException e)
            {
                //路径格式错误
                richTextBoxMessage.Text += e.ToString() + "\n";
            }
        }

        /// <summary>
        /// 循环查找地址参数
        /// </summary>
        public void AnalysisAddr()
        {
            // The whole path-box text is used as the text file to read.
            string file = textBoxFileXml.Text;
            richTextBoxFileString.Clear();
            Read(file);
            if (richTextBoxFileString.Text.Length == 0)
            {
                richTextBoxMessage.Text += "文本为空，取消分析\n";
                return;
            }

            // start is reset to 1 and earlier records are dropped, so the searches below rebuild
            // the list from scratch.
            if (storageArea.funcList != null)
            {
                storageArea.funcList.start = 1;
                storageArea.funcList.list.Clear();
            }
            //输入增益
            InTextFindAddr(FuncName.IntputGain, "GainIN");
            //输入延时
            InTextFindAddr(FuncName.IntputDelay, "DelayIN");
            //输入均衡
            InTextFindAddr(FuncName.IntputPEQ, "PEQIN");
            //输出增益
            InTextFindAddr(FuncName.OutputGain, "GainOUT");
            //输出均衡
            InTextFindAddr(FuncName.OutputPEQ, "PEQOUT");
            //输出延时
            InTextFindAddr(FuncName.OutputDelay, "DelayOUT");
            //峰值功率限幅
            InTextFindAddr(FuncName.PeakLimiterPower, "PeakLimit");
            //峰值功率限幅back
            InTextFindAddr(FuncName.PeakLimiterPowerR, "PeakLimitR");
            //峰值压缩比
            InTextFindAddr(FuncName.PeakCompress, "PeakCompressor");
            //均方根功率限幅
            InTextFindAddr(FuncName.RmsLimiterPower, "RmsLimit");
            //均方根功率限幅back
            InTextFindAddr(FuncName.RmsLimiterPowerR, "RmsLimitR");
            //均方根压缩比
            InTextFindAddr(FuncName.RmsCompress0C, "RmsCompressor");
            //阻尼回路
            InTextFindAddr(FuncName.Damp, "GainRes");
            //混音器
            InTextFindAddr(FuncName.MixerA, "MixerA");
            InTextFindAddr(FuncName.MixerB, "MixerB");
            InTextFindAddr(FuncName.MixerNxM, "NxM Linear");
            // After all searches, every OutputDelay record gets unit 481, and a message box
            // reports the value.
            ModifyUnit(481, FuncName.OutputDelay);
            MessageBox.Show("DelayOUT=481", "延时");
            return;
        }

        /// <summary>
        /// 循环查找数据信息
        /// </summary>
        public void AnalysisData()
        {
            // The file path is the two text boxes joined directly, with no separator added.
            string file = textBoxFileXml.Text + textBox1.Text;
            richTextBoxFileString.Clear();
            Read(file);
            if (richTextBoxFileString.Text.Length == 0)
            {
                richTextBoxMessage.Text += "文本为空，取消分析\n";
                return;
            }
            string strFind;
            //运行程序
            strFind = "ADI_REG_TYPE Program_Data";
            // Both blocks are located by the text of their declaration marker. A missing marker
            // ends the analysis.
            int idx = richTextBoxFileString.Text.IndexOf(strFind);
            if (-1 == idx)
            {
                richTextBoxMessage.Text += "未找到Program_Data，取消分析\n";
                return;
            }
            // Parsing starts at the first "0x" after the marker.
            idx = richTextBoxFileString.Text.IndexOf("0x", idx);
            // arry refers to storageArea.program itself, so every parsed byte lands directly in
            // the preset.
            byte[] arry = storageArea.program;
            try
            {
                for (int i = 0; i < 1024; i++)
                {
                    int j = 2;
                    // Each program row is taken as exactly 31 characters, holding 5 bytes at
                    // offsets 2, 8, 14, 20 and 26. The row start then moves by 31 characters, so
                    // 1024 rows give 5120 bytes.
                    string str = richTextBoxFileString.Text.Substring(idx, 31);
                    for (int c = 0; c < 5; c++)
                    {
                        arry[i * 5 + c] = byte.Parse(str.Substring(j, 2), System.Globalization.NumberStyles.HexNumber);
                        j += 6;
                    }
                    // Only FormatException is caught. Rows written before a bad one stay in the
                    // program array.
                    idx += 31;
                }
            }
            catch (FormatException e)
            {
                //"Program_Data"错误
                richTextBoxMessage.Text += "Program_Data" + e.ToString() + "\n";
            }
            //参数区
            strFind = "ADI_REG_TYPE Param_Data";
            idx = richTextBoxFileString.Text.IndexOf(strFind);
            if (-1 == idx)
            {
                richTextBoxMessage.Text += "未找到Param_Data，取消分析\n";
                return;
            }
            // The parameter block is parsed like the program block, but from its own marker.
            idx = richTextBoxFileString.Text.IndexOf("0x", idx);
            arry = storageArea.parameter;
            try
            {
                for (int i = 0; i < 1024; i++)
                {
                    int j = 2;
                    // Parameter rows are 25 characters with 4 bytes at offsets 2, 8, 14 and 20.
                    // 1024 rows fill 4096 bytes of storageArea.parameter.
                    string str = richTextBoxFileString.Text.Substring(idx, 25);
                    for (int c = 0; c < 4; c++)
                    {
                        arry[i * 4 + c] = byte.Parse(str.Substring(j, 2), System.Globalization.NumberStyles.HexNumber);
                        j += 6;
                    }
                    idx += 25;
                }
            }
            catch (FormatException e)
            {
                //"Param_Data"错误
                richTextBoxMessage.Text += "Param_Data" + e.ToString() + "\n";
            }
        }

        /// <summary>
        /// The text is cut to the name0 field length from the preset table before it is stored or
        /// serialized.
        /// </summary>
        private void TextBoxVer_Leave(object sender, EventArgs e)
        {
            // The length is the smaller of the text length and the field length. For example, 25
            // typed characters with a field length of 20 keep the first 20.
            int nLen = textBoxVer.Text.Length < DspdParaArea.Table.name0.length ? textBoxVer.Text.Length : DspdParaArea.Table.name0.length;
            string str = textBoxVer.Text.Substring(0, nLen);
            textBoxVer.Text = str;
            // The box is trimmed even without a preset, but nothing is stored.
            if (storageArea == null)
            {
                return;
            }
            storageArea.name0 = str;
            // The byte image is rebuilt and the view refreshed, so an export right after this
            // includes the edit.
            storageArea.UpDataToArry();
            DisplayStorageArea();
        }
        /// <summary>
        /// This handler follows the same clip-and-store rule, limited by the name1 field length.
        /// </summary>
        private void TextBoxName1_Leave(object sender, EventArgs e)
        {
            int nLen = textBoxName1.Text.Length < DspdParaArea.Table.name1.length ? textBoxName1.Text.Length : DspdParaArea.Table.name1.length;
            string str = textBoxName1.Text.Substring(0, nLen);
            textBoxName1.Text = str;
            if (storageArea == null)
            {
                return;
            }
            storageArea.name1 = str;
            storageArea.UpDataToArry();
            DisplayStorageArea();
        }
        /// <summary>
        /// This handler follows the same clip-and-store rule, limited by the name2 field length.
        /// </summary>
        private void TextBoxName2_Leave(object sender, EventArgs e)
        {
            int nLen = textBoxName2.Text.Length < DspdParaArea.Table.name2.length ? textBoxName2.Text.Length : DspdParaArea.Table.name2.length;
            string str = textBoxName2.Text.Substring(0, nLen);
            textBoxName2.Text = str;
            if (storageArea == null)
            {
                return;
            }
            storageArea.name2 = str;
            storageArea.UpDataToArry();
            DisplayStorageArea();
        }
        /// <summary>
        /// This handler follows the same clip-and-store rule, limited by the name3 field length.
        /// </summary>
        private void TextBoxName3_Leave(object sender, EventArgs e)
        {
            int nLen = textBoxName3.Text.Length < DspdParaArea.Table.name3.length ? textBoxName3.Text.Length : DspdParaArea.Table.name3.length;
            string str = textBoxName3.Text.Substring(0, nLen);
            textBoxName3.Text = str;
            if (storageArea == null)
            {
                return;
            }
            storageArea.name3 = str;
            storageArea.UpDataToArry();
            DisplayStorageArea();
        }
        private void FormPresetDspd_Load(object sender, EventArgs e)
        {
            this.Icon = PublicVar.Icon_Big;
        }

        private void FormPresetDspd_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first dropped file is used.
                string ss = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
                // The name is split at the last backslash. For example, "dir\a.xml" gives path
                // "dir\" and name "a.xml", the same layout BtnSelect_Click stores.
                int index = ss.LastIndexOf("\\");
                //获取文件路径
                string strFilePath = ss.Substring(0, index + 1);
                //获取文件名
                string strFileName = ss.Substring(index + 1);
                // The extension test is a case-sensitive substring check. Any name containing
                // ".xml" anywhere takes the analysis branch, and ".xml" is checked before
                // ".preset".
                if (strFileName.Contains(".xml"))
                {
                    // The locals shadow the fields of the same names, so the fields are set
                    // explicitly before the analysis reads them.
                    this.strFileName = strFileName;
                    this.strFilePath = strFilePath;
                    this.textBoxFileXml.Text = ss;
                    // The analysis handler does not use its sender or args, so passing nulls is
                    // enough.
                    BtnAnalysis_Click(null, null);
                }
                else if (strFileName.Contains(".preset"))
                {
                    textBox1.Text = ss;
                    //预存取再显示
                    DspdParaArea tmpAera = new DspdParaArea();
                    ImExportBinary ie = new ImExportBinary();
                    // The dropped file's path and name are passed in, and success is handled the
                    // same way as in ButtonSee_Click.
                    bool h = ie.ImportPreset(strFilePath, strFileName) != 0;
                    richTextBoxMessage.AppendText(ie.message);
                    if (!h)
                    {
                        Buffer.BlockCopy(ie.tag as byte[], 0, tmpAera.arry, 0, DspdParaArea.Size);
                        string str = tmpAera.ArryToData();
                        if (str == null)
                        {
                            storageArea = tmpAera;
                            DisplayStorageArea();
                        }
                        else
                        {
                            richTextBoxMessage.AppendText(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the drop, including one from the analysis run, is shown in a
                // message box instead of escaping the event.
                MessageBoxEx.Show(ex.Message);
            }
        }

        private void FormPresetDspd_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted. The form's AllowDrop setting is what makes these drag
            // events fire at all.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
    }
}
