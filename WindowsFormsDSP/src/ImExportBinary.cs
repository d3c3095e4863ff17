/*
 * Moves DSP device data between memory and disk. Each import reads a binary area file (preset,
 * scheme, parameter, environment or raw), checks its length, start flag and CRC where the format
 * has them, and leaves the bytes in the inherited tag field. Each export writes tag back out,
 * optionally with a companion text file taken from txt. FIR taps travel as a double[] in tag
 * through a CSV/text format, and ExportTxt expects tag to hold a string. Results are reported
 * through the shared message field, and the chosen file is recorded in name and path, which
 * several later dialogs use as their starting folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Data.SQLite;
using System.Security.Cryptography;

using DPAM_SDK;

namespace WindowsFormsDSP
{
    /// <summary>
    /// The type held in tag depends on the last operation: byte[] after area imports and double[]
    /// after ImportFIR, while ExportTxt casts it to string. An export must therefore follow an
    /// import or assignment of the matching type, or its cast throws InvalidCastException.
    /// </summary>
    public class ImExportBinary : ImExPort
    {
        /// <summary>
        /// When this is not null, the preset, scheme, parameter and environment exports also write
        /// it beside the binary file; when it is null the companion file is skipped.
        /// </summary>
        public string txt; //schmetxt、presettxt
        /// <summary>
        /// Import and Export use this verbatim as the file-dialog Filter, so it must follow the
        /// 'Label|*.ext' pattern that OpenFileDialog and SaveFileDialog accept.
        /// </summary>
        public string type; //数据类型
        /// <summary>
        /// The single-area exports set this to the companion text file's name only, without a
        /// directory, derived from name.
        /// </summary>
        public string name_txt; //保存schmetxt、presettxt时txt名称
        /// <summary>
        /// 输入模块设置文件
        /// </summary>
        public ImExResult ImportPreset()
        {
            // The dialog result is not checked. A cancelled dialog leaves FileName empty, and the
            // test below treats that as a cancel.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "Preset File|*.preset|All Files|*.*";
            open.ShowDialog();
            String file = open.FileName;
            open.Dispose();
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            // Only the name is cut out of the full file, so path keeps its trailing separator. For
            // example, 'C:\data\a.preset' with SafeFileName 'a.preset' gives path 'C:\data\', and
            // path + name in the overload rebuilds the full file.
            this.name = open.SafeFileName;
            this.path = file.Replace(this.name, "");
            return this.ImportPreset(this.path, this.name);
        }
        /// <summary>
        /// Loads a preset area from path + name. This is plain concatenation, so path must end with
        /// a separator. Only a file of exactly DspdParaArea.Size bytes, or Size + 8 bytes from
        /// which the area is cut, is accepted. Any other length, an I/O exception or a CRC mismatch
        /// returns OtherError with message set.
        /// </summary>
        public ImExResult ImportPreset(string path, string name)
        {
            this.path = path;
            this.name = name;
            // message is cleared first because, after the read, a non-empty message is the only
            // signal that the length check or the file access failed.
            message = null;
            string file = path + name;
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            FileStream fs = null;
            BinaryReader br = null;
            Byte[] data = null;
            try
            {
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lLength = new FileInfo(file).Length;
                // The file length alone decides the layout, and only the two exact sizes below are
                // read.
                if (lLength == DspdParaArea.Size)
                {
                    data = br.ReadBytes((int)lLength);
                }
                else if (lLength == (DspdParaArea.Size + 8))
                {
                    // The longer form carries 6 leading and 2 trailing extra bytes. Of Size + 8
                    // bytes read, BlockCopy keeps bytes 6 through Size + 5 and drops bytes 0-5 and
                    // the last two.
                    byte[] read = br.ReadBytes((int)lLength);
                    data = new byte[DspdParaArea.Size];
                    Buffer.BlockCopy(read, 6, data, 0, DspdParaArea.Size);
                }
                else
                {
                    // data stays null here. The non-empty message makes the method return before
                    // the CRC step touches data.
                    message = string.Format("Preset{0}\n{1}=0x{2:X}\n",
                        Resource.ImportCancel, Resource.FileLength, fs.Length);
                }
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                // Both Close and Dispose are called on the reader and the stream. Closing the
                // BinaryReader also closes fs, and closing a FileStream a second time has no
                // further effect.
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            // This covers the wrong-length branch and any exception from opening or reading the
            // file.
            if (!string.IsNullOrEmpty(message))
            {
                return ImExResult.OtherError;
            }
            // The stored checksum sits in the last two bytes of the area. CRC.CRC16_1021 is called
            // with 0, data, 0 and Size - 2, and its result must equal the UInt16 that BitConverter
            // reads at offset Size - 2. This format has no start-flag check.
            UInt16 crc16 = CRC.CRC16_1021(0, data, 0, DspdParaArea.Size - 2);
            if (BitConverter.ToUInt16(data, DspdParaArea.Size - 2) != crc16)
            {
                message = string.Format("{0}\n{1}\n",
                    Resource.ImportCancel, Resource.CRCCheckError);
                return ImExResult.OtherError;
            }
            message = string.Format("{0}:{1}\n", Resource.FileImported, file);
            // tag is assigned only after the CRC passes, so a failed import leaves the previous
            // tag in place.
            this.tag = data;
            return ImExResult.OK;
        }
        //DSPD
        public void ExportPreset()
        {
            // Writes tag, which must be a byte[], as the preset file. When txt is not null, it
            // also writes txt to a sibling file named by replacing '.preset' with ' preset.txt',
            // so 'D:\p\a.preset' becomes 'D:\p\a preset.txt'. No exception is caught here, so I/O
            // errors reach the caller.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Preset File|*.preset|All Files|*.*";
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            // FileMode.Create overwrites an existing file of the same name.
            FileStream fs = new FileStream(file, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            Byte[] data = (Byte[])this.tag;
            bw.Write(data);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            // message is appended to rather than reset, so any earlier text stays in front of
            // these export lines.
            message += string.Format("Preset {0}：{1}\n", Resource.FileExported, file);
            // path has no trailing separator here.
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            //txt
            if (txt == null)
                return;
            file = file.Replace(".preset", " preset.txt");
            fs = new FileStream(file, FileMode.Create);
            // The text companion is written with Encoding.Default, whereas the binary goes out
            // byte for byte.
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(txt);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("txt {0}：{1}\n", Resource.FileExported, file);
            name_txt = name.Replace(".preset", " preset.txt");
        }
        public ImExResult ImportSchme()
        {
            // Follows the same dialog flow as ImportPreset, but filters by Resource.SchmeFile and
            // opens in the folder last stored in path.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = Resource.SchmeFile;
            open.InitialDirectory = this.path;
            open.ShowDialog();
            String file = open.FileName;
            open.Dispose();
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            this.name = open.SafeFileName;
            this.path = file.Replace(this.name, "");
            return this.ImportSchme(this.path, this.name);
        }
        /// <summary>
        /// Loads a scheme area through Path.Combine, so path works with or without a trailing
        /// separator. The file must be exactly DsppSchmeArea.Size or DspxSchmeArea.Size bytes. tag
        /// receives the bytes as soon as they are read, so it keeps them even when the start-flag
        /// or CRC check below fails.
        /// </summary>
        public ImExResult ImportSchme(string path, string name)
        {
            this.name = name;
            this.path = path;
            string file = Path.Combine(path, name);
            if (string.IsNullOrEmpty(file))
            {
                message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            FileStream fs = null;
            BinaryReader br = null;
            Byte[] data = null;
            int len = 0;
            try
            {
                FileInfo fi = new FileInfo(file);
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lenth = fi.Length;
                // message is cleared only after the file has opened. If the open throws, the catch
                // sets message instead.
                message = null;
                if (lenth == DsppSchmeArea.Size || lenth == DspxSchmeArea.Size) //DSPP、DSPX
                {
                    // len records which of the two layouts was read, and the start-flag check
                    // below depends on it.
                    len = (int)lenth;
                    data = (Byte[])(this.tag = br.ReadBytes((int)lenth));
                }
                else
                {
                    message = string.Format("Schme {0}\n{1}=0x{2:X}\n",
                        Resource.ImportCancel, Resource.FileLength, fs.Length);
                }
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            if (!string.IsNullOrEmpty(message))
            {
                return ImExResult.OtherError;
            }
            // The header holds a UInt32 start flag at offset 0 and the stored UInt16 checksum at
            // offset 4, with the checked payload starting at offset 6. CRC.CRC16_1021 is called
            // with 0, data, 6 and len - 6. The checksum is computed here but compared only after
            // the start flag passes.
            UInt16 crc16 = CRC.CRC16_1021(0, data, 6, len - 6);
            // && binds tighter than ||, so each size is paired with its own flag. A
            // DsppSchmeArea-sized file is checked against SchmeAreaBass.StartBlock, and a
            // DspxSchmeArea-sized file against DspxSchmeArea.StartBlock.
            if (len == DsppSchmeArea.Size && SchmeAreaBass.StartBlock != BitConverter.ToUInt32(data, 0)
                || len == DspxSchmeArea.Size && DspxSchmeArea.StartBlock != BitConverter.ToUInt32(data, 0))
            {
                message = string.Format("Schme {0}\n{1}\n", Resource.ImportCancel, Resource.StartFlagError);
                return ImExResult.OtherError;
            }
            if (crc16 != BitConverter.ToUInt16(data, 4))
            {
                message = string.Format("Schme {0}\n{1}\n", Resource.ImportCancel, Resource.CRCCheckError);
                return ImExResult.OtherError;
            }
            message = string.Format("Schme {0}:{1}\n", Resource.FileImported, file);
            // name and path are rebuilt from the combined file, so path becomes the directory
            // without a trailing separator. That form suits Path.Combine and the InitialDirectory
            // of later dialogs.
            this.name = Path.GetFileName(file);
            this.path = Path.GetDirectoryName(file);
            return ImExResult.OK;
        }
        public void ExportSchme()
        {
            // Works like ExportPreset, with the companion text named by replacing '.schme' with '
            // schme.txt'. For example, 'a.schme' pairs with 'a schme.txt'.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = Resource.SchmeFile;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            FileStream fs = new FileStream(file, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            Byte[] data = (Byte[])this.tag;
            bw.Write(data);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Schme {0}：{1}\n", Resource.FileExported, file);
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            //txt
            if (txt == null)
                return;
            file = file.Replace(".schme", " schme.txt");
            fs = new FileStream(file, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(txt);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Text {0}：{1}\n", Resource.FileExported, file);
            name_txt = name.Replace(".schme", " schme.txt");
        }

        //DSPxP
        public ImExResult ImportPara()
        {
            // Dialog entry for parameter files. It filters by Resource.PresetFile, opens in the
            // folder held in path, and then calls ImportPara(path, name).
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = Resource.PresetFile;
            open.InitialDirectory = this.path;
            open.ShowDialog();
            String file = open.FileName;
            open.Dispose();
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            this.name = open.SafeFileName;
            this.path = file.Replace(this.name, "");
            return this.ImportPara(this.path, this.name);
        }
        /// <summary>
        /// Loads a parameter area from path + name, so path must end with a separator, as the
        /// dialog overload's path does. DsppParaArea.SizeT, SizeP and SizeP25 and DspxParaArea.Size
        /// are taken whole. A file of SizeP + 8 bytes has SizeP bytes cut from it at offset 6.
        /// </summary>
        public ImExResult ImportPara(string path, string name)
        {
            this.path = path;
            this.name = name;
            string file = path + name;
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            FileStream fs = null;
            BinaryReader br = null;
            Byte[] data = null;
            try
            {
                FileInfo fi = new FileInfo(file);
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lenth = fi.Length;
                message = null;
                if (lenth == DsppParaArea.SizeT || lenth == DsppParaArea.SizeP || lenth == DsppParaArea.SizeP25 ||
                    lenth == DspxParaArea.Size)
                {
                    // tag and data refer to the same array, assigned in one step, so tag holds the
                    // bytes even if a later check fails.
                    data = (Byte[])(tag = br.ReadBytes((int)lenth));
                }
                else if (lenth == (DsppParaArea.SizeP + 8))
                {
                    // The trimming matches the preset form: of SizeP + 8 bytes, bytes 6 through
                    // SizeP + 5 are kept. For the checks below to pass, the trimmed array must
                    // itself begin with the start flag.
                    byte[] read = br.ReadBytes((int)lenth);
                    data = (Byte[])(tag = new byte[DsppParaArea.SizeP]);
                    Buffer.BlockCopy(read, 6, data, 0, DsppParaArea.SizeP);
                }
                else
                {
                    message = string.Format("{0}:{1} 0x{2:X}\n",
                        Resource.ImportCancel, Resource.FileLength, fs.Length);
                }
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            if (!string.IsNullOrEmpty(message))
            {
                return ImExResult.OtherError;
            }
            // Every accepted length, DspxParaArea.Size included, is checked against
            // DsppParaArea.StartBlock in the first four bytes. The checksum covers data.Length - 6
            // bytes from offset 6 and is compared with the UInt16 at offset 4.
            UInt16 crc16 = CRC.CRC16_1021(0, data, 6, data.Length - 6);
            if (DsppParaArea.StartBlock != BitConverter.ToUInt32(data, 0))
            {
                message = string.Format("Preset {0}\n{1}\n", Resource.ImportCancel, Resource.StartFlagError);
                return ImExResult.OtherError;
            }
            if (crc16 != BitConverter.ToUInt16(data, 4))
            {
                message = string.Format("Preset {0}\n{1}\n", Resource.ImportCancel, Resource.CRCCheckError);
                return ImExResult.OtherError;
            }
            // Unlike ImportSchme, this leaves name and path as passed in, so path keeps its
            // trailing separator.
            message = string.Format("{0}:{1}\n", Resource.FileImported, file);
            return ImExResult.OK;
        }
        public void ExportPara()
        {
            // Same as ExportPreset except for the Resource.PresetFile filter and the message
            // wording. The companion text again replaces '.preset' with ' preset.txt'.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = Resource.PresetFile;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            FileStream fs = new FileStream(file, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            Byte[] data = (Byte[])this.tag;
            bw.Write(data);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("{0}:{1}\n", Resource.FileExported, file);
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            //txt
            if (txt == null)
                return;
            file = file.Replace(".preset", " preset.txt");
            fs = new FileStream(file, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(txt);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Text{0}:{1}\n", Resource.FileExported, file);
            name_txt = name.Replace(".preset", " preset.txt");
        }

        /// <summary>
        /// Performs the whole environment import itself rather than delegating to the (path, name)
        /// overload. Only on success does it set name and path from the chosen file, leaving path
        /// without a trailing separator.
        /// </summary>
        public ImExResult ImportEnvr()
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = Resource.EnvrFile;
            open.InitialDirectory = path;
            // message is cleared before the dialog, so leftover text is not mistaken for a read
            // failure by the check after the read.
            message = null;
            open.ShowDialog();
            String file = open.FileName;
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            FileStream fs = null;
            BinaryReader br = null;
            Byte[] data = null;
            try
            {
                FileInfo fi = new FileInfo(file);
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lenth = fi.Length;
                // Only exactly DsptEnvrArea.Size bytes are accepted; this format has no padded
                // form.
                if (lenth == DsptEnvrArea.Size)
                {
                    data = (Byte[])(tag = br.ReadBytes((int)lenth));
                }
                else
                {
                    message = string.Format("{0}:{1} 0x{2:X}\n",
                        Resource.ImportCancel, Resource.FileLength, fs.Length);
                }
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            if (!string.IsNullOrEmpty(message))
            {
                return ImExResult.OtherError;
            }
            // The environment header is shorter than the others: a UInt16 start flag at offset 0,
            // the UInt16 checksum at offset 2, and the checked region from offset 4 to the end.
            // The CRC call passes 0xFFFF as its first argument where the other formats pass 0.
            UInt16 crc16 = CRC.CRC16_1021(0xFFFF, data, 4, DsptEnvrArea.Size - 4);
            UInt16 crc16_read = BitConverter.ToUInt16(data, 2);
            UInt16 StartBlock = BitConverter.ToUInt16(data, 0);
            // The start flag is compared as a 16-bit value here, not the 32-bit value that the
            // scheme and parameter checks read.
            if (DsptEnvrArea.StartBlock != StartBlock)
            {
                message = string.Format("Envr {0}\n{1}\n", Resource.ImportCancel, Resource.StartFlagError);
                return ImExResult.OtherError;
            }
            if (crc16 != crc16_read)
            {
                message = string.Format("Envr {0}\n{1}\n", Resource.ImportCancel, Resource.CRCCheckError);
                return ImExResult.OtherError;
            }
            message = string.Format("{0}:{1}\n", Resource.FileImported, file);
            this.name = Path.GetFileName(file);
            this.path = Path.GetDirectoryName(file);
            return ImExResult.OK;
        }
        /// <summary>
        /// Applies the same checks as the dialog overload to the file at path + name. path must
        /// therefore end with a separator, and name and path are kept as given.
        /// </summary>
        public ImExResult ImportEnvr(string path, string name)
        {
            this.path = path;
            this.name = name;
            message = null;
            string file = path + name;
            if (string.IsNullOrEmpty(file))
            {
                this.message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            FileStream fs = null;
            BinaryReader br = null;
            Byte[] data = null;
            try
            {
                FileInfo fi = new FileInfo(file);
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lenth = fi.Length;
                if (lenth == DsptEnvrArea.Size)
                {
                    data = (Byte[])(tag = br.ReadBytes((int)lenth));
                }
                else
                {
                    message = string.Format("{0}:{1} 0x{2:X}\n",
                        Resource.ImportCancel, Resource.FileLength, fs.Length);
                }
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            if (!string.IsNullOrEmpty(message))
            {
                return ImExResult.OtherError;
            }
            UInt16 crc16 = CRC.CRC16_1021(0xFFFF, data, 4, DsptEnvrArea.Size - 4);
            UInt16 crc16_read = BitConverter.ToUInt16(data, 2);
            UInt16 StartBlock = BitConverter.ToUInt16(data, 0);
            if (DsptEnvrArea.StartBlock != StartBlock)
            {
                message = string.Format("Envr {0}\n{1}\n", Resource.ImportCancel, Resource.StartFlagError);
                return ImExResult.OtherError;
            }
            if (crc16 != crc16_read)
            {
                message = string.Format("Envr {0}\n{1}\n", Resource.ImportCancel, Resource.CRCCheckError);
                return ImExResult.OtherError;
            }
            message = string.Format("{0}:{1}\n", Resource.FileImported, file);
            return ImExResult.OK;
        }
        public void ExportEnvr()
        {
            // Writes tag as the environment file. When txt is set, it also writes the text beside
            // it with '.envr' replaced by ' envr.txt'.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = Resource.EnvrFile;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            FileStream fs = new FileStream(file, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            Byte[] data = (Byte[])this.tag;
            bw.Write(data);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("{0}:{1}\n", Resource.FileExported, file);
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            //txt
            if (txt == null)
                return;
            file = file.Replace(".envr", " envr.txt");
            fs = new FileStream(file, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(txt);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Text{0}:{1}\n", Resource.FileExported, file);
            name_txt = name.Replace(".envr", " envr.txt");
        }

        public void ExportSchme_Para(byte[] array1, byte[] array2, string str1, string str2)
        {
            //文件名
            SaveFileDialog save = new SaveFileDialog();
            // Saves a scheme and a preset together under one base name chosen in the dialog.
            // Extensions are appended, not replaced, so base 'D:\out\dev' yields
            // 'D:\out\dev.schme', 'D:\out\dev.preset', 'D:\out\dev schme.txt' and 'D:\out\dev
            // preset.txt'. The arguments are written as given, tag is not used, and path is left
            // unchanged.
            save.Filter = "DSP-PRO File|*.*";
            save.InitialDirectory = this.path;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            //导SchmeArea
            FileStream fs = new FileStream(file + ".schme", FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            // array1 is written raw, with no length or CRC test before saving. The same holds for
            // array2 below.
            bw.Write(array1);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Schme {0}:{1}.schme\n", Resource.FileExported, file);
            //导ParaArea
            fs = new FileStream(file + ".preset", FileMode.Create);
            bw = new BinaryWriter(fs);
            bw.Write(array2);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Preset {0}:{1}.preset\n", Resource.FileExported, file);
            //导schme.txt
            fs = new FileStream(file + " schme.txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(str1);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Txt {0}:{1} schme.txt\n", Resource.FileExported, file);
            //导preset.txt
            fs = new FileStream(file + " preset.txt", FileMode.Create);
            sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(str2);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Text {0}:{1} preset.txt\n", Resource.FileExported, file);
        }

        //DSPT
        public void ExportSchme_Para_Env(byte[] array1, byte[] array2, byte[] array3,
            string str1, string str2, string str3)
        {
            //文件名
            SaveFileDialog save = new SaveFileDialog();
            // Three-area variant that adds an environment file. It writes base.schme, base.preset
            // and base.envr, then the ' schme.txt', ' preset.txt' and ' envr.txt' companions, in
            // that order, and finally stores the base name's directory in path. If an exception is
            // thrown part-way, the files already written stay on disk.
            save.Filter = "DSP-T File|*.*";
            save.InitialDirectory = this.path;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            //导SchmeArea
            FileStream fs = new FileStream(file + ".schme", FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(array1);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Schme {0}:{1}.schme\n", Resource.FileExported, file);
            //导ParaArea
            fs = new FileStream(file + ".preset", FileMode.Create);
            bw = new BinaryWriter(fs);
            bw.Write(array2);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Preset {0}:{1}.preset\n", Resource.FileExported, file);
            //导EnvrArea
            fs = new FileStream(file + ".envr", FileMode.Create);
            bw = new BinaryWriter(fs);
            bw.Write(array3);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Preset {0}:{1}.envr\n", Resource.FileExported, file);
            //导schme.txt
            fs = new FileStream(file + " schme.txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(str1);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Txt {0}:{1} schme.txt\n", Resource.FileExported, file);
            //导preset.txt
            fs = new FileStream(file + " preset.txt", FileMode.Create);
            sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(str2);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Text {0}:{1} preset.txt\n", Resource.FileExported, file);
            //导envr.txt
            fs = new FileStream(file + " envr.txt", FileMode.Create);
            sw = new StreamWriter(fs, Encoding.Default);
            sw.Write(str3);
            sw.Flush();
            sw.Close();
            fs.Close();
            fs.Dispose();
            message += string.Format("Text {0}:{1} envr.txt\n", Resource.FileExported, file);
            //设置当前路径
            this.path = Path.GetDirectoryName(file);
        }

        //DSPX
        public void ExportSchme_Para_Group(byte[] array1, byte[] array2, byte[] array3, byte[] array4)
        {
            //文件名
            SaveFileDialog save = new SaveFileDialog();
            // Writes four binary areas and no text files: base.schme, base.preset, base.group and
            // base.alias. Afterwards path holds the full path of the base name itself rather than
            // a directory.
            save.Filter = "DSP-T File|*.*";
            save.InitialDirectory = this.path;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            //导SchmeArea
            FileStream fs = new FileStream(file + ".schme", FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(array1);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Schme {0}:{1}.schme\n", Resource.FileExported, file);
            //导ParaArea
            fs = new FileStream(file + ".preset", FileMode.Create);
            bw = new BinaryWriter(fs);
            bw.Write(array2);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Preset {0}:{1}.preset\n", Resource.FileExported, file);
            //导GroupArea
            fs = new FileStream(file + ".group", FileMode.Create);
            bw = new BinaryWriter(fs);
            bw.Write(array3);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Preset {0}:{1}.group\n", Resource.FileExported, file);
            //导AliasArea
            fs = new FileStream(file + ".alias", FileMode.Create);
            bw = new BinaryWriter(fs);
            bw.Write(array4);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += string.Format("Preset {0}:{1}.alias\n", Resource.FileExported, file);
            //设置当前路径
            this.path = Path.GetFullPath(file);
        }

        /// <summary>
        /// Reads any file whole into tag as a byte[], with no length, flag or checksum test. Only
        /// an exception from opening or reading gives OtherError.
        /// </summary>
        public ImExResult ImportBin(string path, string name)
        {
            this.name = name;
            this.path = path;
            string file = Path.Combine(path, name);
            if (string.IsNullOrEmpty(file))
            {
                message = Resource.ImportCancel;
                return ImExResult.ImportCancel;
            }
            FileStream fs = null;
            BinaryReader br = null;
            try
            {
                FileInfo fi = new FileInfo(file);
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lenth = fi.Length;
                message = null;
                this.tag = br.ReadBytes((int)lenth);
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            // message is reset to null inside the try, so it is non-empty here only when the catch
            // filled it.
            if (!string.IsNullOrEmpty(message))
            {
                return ImExResult.OtherError;
            }
            message = string.Format("Schme {0}:{1}\n", Resource.FileImported, file);
            return ImExResult.OK;
        }
        /// <summary>
        /// Writes tag, which must be a byte[], to Path.Combine(path, name) and records both values.
        /// Failures, a bad cast included, are caught and replace message, while success appends to
        /// it.
        /// </summary>
        public void ExportBin(string path, string name)
        {
            this.name = name;
            this.path = path;
            string file = Path.Combine(path, name);
            FileStream fs = null;
            BinaryWriter bw = null;
            try
            {
                fs = new FileStream(file, FileMode.Create);
                bw = new BinaryWriter(fs);
                bw.Write((Byte[])this.tag);
                bw.Flush();
                message += string.Format("Bin {0}：{1}\n", Resource.FileExported, file);
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
            finally
            {
                if (bw != null)
                    bw.Close();
                if (bw != null)
                    bw.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
        }

        /// <summary>
        /// Reads FIR taps from a CSV or text file into tag as a double[]. count carries in the
        /// maximum number of taps allowed and comes back as the number parsed. rate carries in the
        /// current sample rate in Hz and is replaced when the file states one.
        /// </summary>
        public override ImExResult ImportFIR(ref int count, ref int rate)
        {
            //选择文件
            string request = string.Format("{0}\n{1} {2}\n{3}@{4}KHz",
                Resource.FIRRequ, Resource.MaxTaps, count, Resource.SampleRate, rate/1000.0);
            string file = null;
            // path may hold a full file path here. When it names an existing file, both the prompt
            // and the dialog are skipped and name and path are split from that file.
            if(File.Exists(path))
            {
                file = path;
                name = Path.GetFileName(file);
                path = Path.GetDirectoryName(file);
            }
            else
            {
                if (DialogResult.Cancel == MessageBoxEx.Show( request, Resource.ImportTaps, MessageBoxButtons.OKCancel))
                {
                    message = Resource.ImportCancel;
                    return ImExResult.ImportCancel;
                }
                OpenFileDialog open = new OpenFileDialog();
                open.Filter = "Csv File|*.csv|Text File|*.txt|All Files|*.*";
                open.ShowDialog();
                file = open.FileName;
                if (file == null || file == "")
                {
                    message = Resource.ImportCancel;
                    return ImExResult.ImportCancel;
                }
                name = Path.GetFileName(file);
                path = Path.GetDirectoryName(file);
            }
            //读文件
            string content = null;
            try
            {
                StreamReader sr = new StreamReader(file);
                FileInfo fi = new FileInfo(file);
                // An empty file is rejected before reading, and the upper bound is int.MaxValue.
                if (fi.Length <= 0)
                {
                    message = string.Format("{0}\n{1}<=0\n",
                        Resource.ImportCancel, Resource.FileLength);
                    return ImExResult.OtherError;
                }
                if (fi.Length > 2147483647)
                {
                    message = string.Format("{0}\n{1}={2}\n",
                        Resource.ImportCancel, Resource.FileLength, fi.Length);
                    return ImExResult.OtherError;
                }
                content = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception e1)
            {
                message = string.Format("{0}\n", e1.Message);
                return ImExResult.OtherError;
            }
            //解析、保存、显示
            content = content.Replace("\r\n", "\n");
            content = content.Replace("\n\r", "\n");
            content = content.Replace(",", "\n");
            //尝试解析采样率
            double rate_temp = rate;
            // The look-behind finds the number after 'Sample Rate:' or 'Sample rate:', which
            // ExportFIR writes in kHz. For example, 'Taps:3 - Sample Rate:44.1KHz' yields 44.1,
            // stored as 44100. Without a match, TryParse fails and rate keeps its incoming value.
            if(double.TryParse(Regex.Match(content, "(?<=Sample [R|r]ate:)[0-9]+(\\.[0-9]+)?").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out rate_temp ))
            {
                rate = (int)Math.Round(rate_temp * 1000);
            }
            // Any piece that does not parse as a number, such as the header line or a blank line,
            // is dropped silently by the empty catch.
            string[] arr = content.Split(new char[] { '\n' });
            List<double> list = new List<double>();
            for (int i = 0; i < arr.Length; i++)
            {
                try
                {
                    // double.Parse uses the invariant culture, so the decimal separator is always
                    // a dot.
                    double f = double.Parse(arr[i], CultureInfo.InvariantCulture);
                    list.Insert(0, f);
                }
                catch
                {
                }
            }
            // tag is set before the count check, so it holds the parsed taps even when the import
            // is rejected.
            this.tag = list.ToArray();
            // Zero taps, or more than the incoming limit, is an error, but count is still updated
            // to the parsed number. With a limit of 512 and 600 numbers, the method returns
            // OtherError with count set to 600.
            if(list.Count == 0 || list.Count > count)
            {
                count = list.Count;
                message = string.Format("{0}\nTaps={1}\n", Resource.ImportCancel, list.Count);
                return ImExResult.OtherError;
            }
            count = list.Count;
            message = string.Format("{0}：{1}\n", Resource.FileImported, file);
            return ImExResult.OK;
        }
        public override void ExportFIR(float rate)
        {
            //文件名
            SaveFileDialog save = new SaveFileDialog();
            // Writes tag, a double[], as text: a header line, then one value per line with 16
            // decimals in the invariant culture, last array element first. Elements before the
            // first non-zero one are neither written nor counted.
            save.Filter = "Csv File|*.csv|Text File|*.txt|All Files|*.*";
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            //写文件
            List<string> list = new List<string>();
            bool flag = false;
            int i = 0;
            double[] values = (double[])this.tag;
            // For [0, 0, 0.5, 0.25], i becomes 2 and lines for 0.5 and 0.25 are each inserted at
            // the front. The file then reads header, 0.25, 0.5 and reports Taps:2. If every value
            // is zero, no line is added and i stays 0, so the header reports values.Length taps.
            for (int t = 0; t < values.Length; t++)
            {
                if (!flag && values[t] != 0.0)
                {
                    flag = true;
                    i = t;
                }
                if (flag)
                    list.Insert(0, string.Format(CultureInfo.InvariantCulture, "{0:F16}", values[t]));
            }
            // rate is given in Hz and written in kHz, which ImportFIR multiplies back by 1000;
            // 48000 becomes 'Sample Rate:48KHz'.
            list.Insert(0, string.Format(CultureInfo.InvariantCulture, "Taps:{0} - Sample Rate:{1}KHz",
                values.Length - i, rate/1000.0));
            // Lines are joined with CRLF, which ImportFIR folds back to '\n' before splitting.
            string str = string.Join("\r\n", list);
            try
            {
                FileStream fs = new FileStream(file, FileMode.Create);
                // StreamWriter without an explicit encoding writes UTF-8 here, unlike the
                // Encoding.Default companions of the area exports.
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(str);
                sw.Flush();
                sw.Close();
                sw.Dispose();
                fs.Close();
                fs.Dispose();
                message = string.Format("{0}：{1}\n", Resource.FileExported, file);
            }
            catch (Exception e1)
            {
                message = e1.Message;
            }
        }

        public static string ExportGainPhase(double[] gain, double[] phase)
        {
            //文件名
            string rtn = "";
            // Static helper that writes paired gain and phase arrays to a CSV and returns a status
            // string instead of setting message. Rows run from the last index to the first as
            // 'gain,phase' with 16 decimals. The header always states 96KHz, whatever the data.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Csv文件|*.csv|所有文件|*.*";
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                return "Csv文件导出取消";
            }
            //写文件
            if (gain.Length != phase.Length)
            {
                return "Csv文件导出取消";
            }
            FileStream fs = new FileStream(file, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write("Taps:" + gain.Length.ToString() + " - Sample rate:96KHz\r\n");
            for (int i = gain.Length - 1; i >= 0; i--)
            {
                sw.Write(string.Format("{0:F16},{1:F16}\r\n", gain[i], phase[i]));
            }
            sw.Flush();
            sw.Close();
            sw.Dispose();
            fs.Close();
            fs.Dispose();
            return rtn + "Csv文件已导出：" + file + "\n";
        }
        /// <summary>
        /// 导入数据
        /// </summary>
        /// <returns></returns>
        public bool Import()
        {
            // General binary import that uses the type field as the dialog filter and loads the
            // whole chosen file into tag as a byte[], with no size or checksum test. It returns
            // true on success and false on cancel or on a read error, with message set.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = this.type;
            open.ShowDialog();
            String file = open.FileName;
            if (file == null || file == "")
            {
                this.message = Resource.ImportCancel;
                return false;
            }
            FileStream fs = null;
            BinaryReader br = null;
            try
            {
                FileInfo fi = new FileInfo(file);
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                br = new BinaryReader(fs);
                long lenth = fi.Length;
                this.tag = br.ReadBytes((int)lenth);
            }
            catch (Exception e1)
            {
                this.message = e1.Message;
                return false;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (br != null)
                    br.Dispose();
                if (fs != null)
                    fs.Close();
                if (fs != null)
                    fs.Dispose();
            }
            // message is replaced here only after a successful read; a failed read has already
            // returned false.
            message = "文件已导入：" + file + "\n";
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            return true;
        }
        /// <summary>
        /// 导出数据
        /// </summary>
        public void Export()
        {
            // Writes tag, a byte[], unchanged to the file picked under the type filter. Success
            // text is appended to message, and name and path are updated. Exceptions are not
            // caught here.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = type;
            save.ShowDialog();
            String file = save.FileName;
            if (file == null || file == "")
            {
                this.message = Resource.ExportCancel;
                return;
            }
            FileStream fs = new FileStream(file, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            Byte[] data = (Byte[])this.tag;
            bw.Write(data);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            message += "文件已导出：" + file + "\n";
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
        }
        /// <summary>
        /// 导出数据
        /// </summary>
        public void ExportTxt()
        {
            // tag must hold a string or null, because it is cast right after the dialog closes,
            // before either cancel test. Null or empty text cancels without creating a file.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "所有文件|*.*";
            save.ShowDialog();
            string data = (string)this.tag;
            String file = save.FileName;
            if (file == null || file == "")
            {
                this.message = "文件导出取消";
                return;
            }
            if (string.IsNullOrEmpty(data))
            {
                this.message = "文件导出取消";
                return;
            }
            FileStream fs = new FileStream(file, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(data);
            sw.Flush();
            sw.Close();
            sw.Dispose();
            fs.Close();
            fs.Dispose();
            message = "文件已导出：" + file + "\n";
        }
        #region 导入hex文件
        //导入hex文件
        public new ImExResult ImportHex()
        {
            // The new modifier hides the base ImportHex, and this version passes Resource.HexFile
            // to it. Only the cancel outcome gets its message replaced here; any other result is
            // returned with whatever message the base call left.
            ImExResult result = base.ImportHex(Resource.HexFile);
            if (result == ImExResult.ImportCancel)
            {
                message = Resource.ImportCancel;
            }
            return result;
        }
        #endregion
    }
}
