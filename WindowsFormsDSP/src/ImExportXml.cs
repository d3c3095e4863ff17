/*
 * Reads and writes device parameters as XML documents with a set root element. Binary parameter
 * blocks are stored as Module elements holding a Name, the uncompressed Size and the compressed
 * bytes as Base64 Data, and ReadXmlNodeArry reverses that by looking a module up by its name. The
 * export methods rebuild XMLDom and hand this instance to the product's Export, which fills the
 * document through AddTextNode and the AddArrayNode overloads. They then save the file and
 * remember its folder and name. Import loads a file, finds the Device element, builds a product
 * from its DeviceType text and lets that product read the node, while progress and errors are
 * collected as text in message.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP
{
    public class ImExportXml
    {
        //导出导入目录，包括名字
        public string path;
        /// <summary>
        /// File name part of the last successful export, or of the last file chosen for import, set
        /// together with path from the same full file name.
        /// </summary>
        public string name;
        /// <summary>
        /// Human-readable log of the last operation; the Export overloads start it afresh with a
        /// timestamped line, while Import only appends to it.
        /// </summary>
        public string message;
        /// <summary>
        /// Document the Add methods write into; it is null until SaveToFile, an Export overload or
        /// ExportPEQ creates it, so calling AddTextNode before that throws a
        /// NullReferenceException.
        /// </summary>
        public XmlDocument XMLDom;
        /// <summary>
        /// Returns the inner text of the first node matching the relative XPath name under node, or
        /// null when node is null, nothing matches, or the expression is invalid and
        /// SelectSingleNode throws.
        /// </summary>
        public static string ReadXmlNodeText(XmlNode node, string name)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }
                else
                {
                    XmlNode child = node.SelectSingleNode(name);
                    if (child == null)
                    {
                        return null;
                    }
                    else
                    {
                        return child.InnerText;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the first matching child's text as an unsigned decimal; for example "42" gives
        /// true and 42, while a missing node, empty text, "-1" or "4294967296" gives false with val
        /// left at 0.
        /// </summary>
        public static bool ReadXmlNode2UInt(XmlNode node, string name, out uint val)
        {
            val = 0;
            try
            {
                if (node == null)
                {
                    return false;
                }
                else
                {
                    XmlNode child = node.SelectSingleNode(name);
                    if (child == null)
                    {
                        return false;
                    }
                    else if (string.IsNullOrEmpty(child.InnerText))
                    {
                        return false;
                    }
                    else
                    {
                        uint u;
                        if (!uint.TryParse(child.InnerText, out u))
                        {
                            return false;
                        }
                        else
                        {
                            val = u;
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the Module whose Name child equals name and returns its Data, Base64-decoded and
        /// decompressed, which reverses AddArrayNode; a missing module gives null, and a name
        /// containing a single quote makes the XPath invalid, which ReadXmlNodeText also turns into
        /// null.
        /// </summary>
        public static byte[] ReadXmlNodeArry(XmlNode node, string name)
        {
            string text = ReadXmlNodeText(node, string.Format("Module[Name='{0}']/Data", name));
            if (text == null)
            {
                return null;
            }
            // Errors from Base64 decoding or from decompression are not caught here and reach the
            // caller.
            return ZipHelper.Decompress(Convert.FromBase64String(text));
        }
        static XmlNodeList ReadNodeFromNode(XmlNode node, string name)
        {
            return node.SelectNodes(name);
        }

        /// <summary>
        /// Appends a new element with the given text; node must belong to XMLDom, because that
        /// document creates the element.
        /// </summary>
        public void AddTextNode(XmlNode node, string name, string text)
        {
            XmlNode child = XMLDom.CreateElement(name);
            child.InnerText = text;
            node.AppendChild(child);
        }

        /// <summary>
        /// Writes one Module with Name, Size and Data; null or empty arrays add nothing, so
        /// ReadXmlNodeArry later returns null for that name.
        /// </summary>
        public void AddArrayNode(XmlNode node, string name, byte[] arry)
        {
            if (arry == null || arry.Length == 0)
            {
                return;
            }
            XmlNode chilchild = XMLDom.CreateElement("Module");
            AddTextNode(chilchild, "Name", name);
            // Size records the uncompressed byte count, not the length of the Data text.
            AddTextNode(chilchild, "Size", arry.Length.ToString() ?? "");
            string text = Convert.ToBase64String(ZipHelper.Compress(arry));
            AddTextNode(chilchild, "Data", text);
            node.AppendChild(chilchild);
        }
        //name:节点名称，filename：保存的文件名
        public void AddArrayNode(XmlNode node, string name, string filename, byte[] arry)
        {
            if (arry == null || arry.Length == 0)
            {
                return;
            }
            // Builds the same Module as the overload without filename, with a FileName element
            // between Name and Size.
            XmlNode chilchild = XMLDom.CreateElement("Module");
            AddTextNode(chilchild, "Name", name);
            AddTextNode(chilchild, "FileName", filename); //增加这个的目的是方便在使用录入器时可识别保存的文件名称
            AddTextNode(chilchild, "Size", arry.Length.ToString() ?? "");
            string text = Convert.ToBase64String(ZipHelper.Compress(arry));
            AddTextNode(chilchild, "Data", text);
            node.AppendChild(chilchild);
        }
        /// <summary>
        /// Adds CRC, Start and Page to the module; the CRC-32 is taken over the uncompressed bytes
        /// with initial value 0xFFFFFFFF and is written as decimal text, like Start and Page.
        /// </summary>
        public void AddArrayNodeCRC(XmlNode node, string name, string filename, byte[] arry, uint start, uint page)
        {
            if (arry == null || arry.Length == 0)
            {
                return;
            }
            XmlNode chilchild = XMLDom.CreateElement("Module");
            AddTextNode(chilchild, "Name", name);
            AddTextNode(chilchild, "FileName", filename); //增加这个的目的是方便在使用录入器时可识别保存的文件名称
            AddTextNode(chilchild, "CRC", CRC.CRC32_04C11DB7(0xFFFFFFFF, arry, 0, arry.Length).ToString() ?? "");
            AddTextNode(chilchild, "Size", arry.Length.ToString() ?? "");
            AddTextNode(chilchild, "Start", start.ToString() ?? "");
            AddTextNode(chilchild, "Page", page.ToString() ?? "");
            string text = Convert.ToBase64String(ZipHelper.Compress(arry));
            AddTextNode(chilchild, "Data", text);
            node.AppendChild(chilchild);
        }
        /// <summary>
        /// Writes one Name element per entry, so an XPath test such as Module[Name='x'] in
        /// ReadXmlNodeArry matches the module by any of its names.
        /// </summary>
        public void AddArrayNode(XmlNode node, string[] name, string filename, byte[] arry)
        {
            if (arry == null || arry.Length == 0)
            {
                return;
            }
            XmlNode chilchild = XMLDom.CreateElement("Module");
            foreach (var item in name)
            {
                AddTextNode(chilchild, "Name", item);
            }
            AddTextNode(chilchild, "FileName", filename); //增加这个的目的是方便在使用录入器时可识别保存的文件名称
            AddTextNode(chilchild, "Size", arry.Length.ToString() ?? "");
            string text = Convert.ToBase64String(ZipHelper.Compress(arry));
            AddTextNode(chilchild, "Data", text);
            node.AppendChild(chilchild);
        }
        static XmlNode AddNode(XmlDocument XMLDom, XmlNode node, string name)
        {
            XmlNode chilchild = XMLDom.CreateElement(name);
            node.AppendChild(chilchild);
            return chilchild;
        }

        public static ImExportXml LoadParam(string filename)
        {
            ImExportXml xml = new ImExportXml();
            try
            {
                XmlDocument XMLDom = new XmlDocument();
                XMLDom.Load(filename);
                var node = XMLDom.DocumentElement;
                return xml;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Formats each byte as a 6-character group, so {0x0A, 0xFF} becomes "0x0A, 0xFF, " with a
        /// trailing comma and space.
        /// </summary>
        public string ArryToString(byte[] array)
        {
            int len = array.Length;
            string str = "";
            for (int i = 0; i < len; i++)
            {
                str += "0x" + array[i].ToString("X2") + ", ";
            }
            return str;
        }

        /// <summary>
        /// Reverses ArryToString into an existing array; the text must hold exactly 6 characters
        /// per byte or the array is left untouched. With "0x0A, 0xFF, " and a 2-byte array, the hex
        /// digits at offsets 2 and 8 give 0x0A and 0xFF.
        /// </summary>
        public void StringToArry(string str, ref byte[] array)
        {
            if (str.Length != array.Length * 6)
            {
                return;
            }
            int len = array.Length;
            for (int i = 0; i < len; i++)
            {
                // byte.Parse throws if a group holds characters that are not hex digits.
                array[i] = byte.Parse(str.Substring(2 + i * 6, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// Replaces XMLDom with a small document holding only device, ident1 and ident2 text, with
        /// null written as empty, and reports whether saving succeeded.
        /// </summary>
        public bool SaveToFile(string filename, string device, string id1, string id2)
        {
            XMLDom = new XmlDocument();
            XMLDom.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><set></set>");
            XmlNode node = XMLDom.DocumentElement;
            AddTextNode(node, "device", device ?? "");
            AddTextNode(node, "ident1", id1 ?? "");
            AddTextNode(node, "ident2", id2 ?? "");
            try
            {
                XMLDom.Save(filename);
                return true;
            }

            catch
            {

            }
            return false;
        }
        /// <summary>
        /// Interactive export that asks for a target file, rebuilds XMLDom, lets prod add its
        /// content and then saves.
        /// </summary>
        public void Export(ProductDspBase prod)
        {
            SaveFileDialog open = new SaveFileDialog();
            open.Filter = "Xml File|*.xml|All Files|*.*";
            open.InitialDirectory = path;
            open.ShowDialog();
            string filename = open.FileName;
            // A cancelled dialog leaves FileName empty, so the dialog result itself is not
            // checked.
            if (filename == null || filename == "")
            {
                message = "xml file" + Resource.ExportCancel;
                return;
            }
            // XMLDom must be reset before prod.Export(this), because the product writes its nodes
            // into this document through the Add methods.
            XMLDom = new XmlDocument();
            XMLDom.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><set></set>");
            message = string.Format("{0} {1} Device\n", TimeMs.Get(),Resource.OpExport);
            prod.Export(this);
            try
            {
                message += string.Format("{0} {1}...\n", TimeMs.Get(), Resource.FileWriteStart);
                XMLDom.Save(filename);
                message += string.Format("{0} {1}\n", TimeMs.Get(), Resource.FileWriteComplete);
                message += string.Format("xml {0}：{1}\n", Resource.FileExported, filename);
                // path and name change only after the save succeeds, so the next dialog opens in
                // the folder last written.
                name = Path.GetFileName(filename);
                path = Path.GetDirectoryName(filename);
            }
            catch
            {
                // On failure message is replaced, which drops the progress lines written so far.
                message = string.Format("xml {0}\n", Resource.FileExportFailed);
            }
        }
        /// <summary>
        /// Same steps as the interactive export but to a given file, and the failure message
        /// includes the exception text.
        /// </summary>
        public void Export(ProductDspBase prod, string fileName)
        {
            XMLDom = new XmlDocument();
            XMLDom.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><set></set>");
            message = string.Format("{0} {1} Device\n", TimeMs.Get(), Resource.OpExport);
            prod.Export(this);
            try
            {
                message += string.Format("{0} {1}...\n", TimeMs.Get(), Resource.FileWriteStart);
                XMLDom.Save(fileName);
                message += string.Format("{0} {1}\n", TimeMs.Get(), Resource.FileWriteComplete);
                message += string.Format("xml {0}：{1}\n", Resource.FileExported, fileName);
                name = Path.GetFileName(fileName);
                path = Path.GetDirectoryName(fileName);
            }
            catch (Exception ex)
            {
                message = string.Format("xml {0} {1}\n", Resource.FileExportFailed, ex.Message);
            }
        }
        /// <summary>
        /// Saves one channel's blocks as a preset: Gain, then Filter0 up to Filter(CountFt-1), and
        /// for an OutPutPara also FilterHLC0, FilterHLC1 and, when fir is set, Fir.
        /// </summary>
        public void ExportPEQ(ChanPara para)
        {
            SaveFileDialog open = new SaveFileDialog();
            // The dialog filter offers the .opeq or the .ipeq extension depending on whether para
            // is an output channel.
            open.Filter = para is OutPutPara ? "Output Equalizer Preset file|*.opeq|All Files|*.*" : "Input Equalizer Preset file|*.ipeq|所有文件|*.*";
            open.ShowDialog();
            string filename = open.FileName;
            if (filename == null || filename == "")
            {
                message = Resource.ExportCancel;
                return;
            }
            XMLDom = new XmlDocument();
            XMLDom.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><set></set>");
            XmlNode node = XMLDom.DocumentElement;
            AddArrayNode(node, "Gain", para.gain.GetBytes());
            for (int i = 0; i < para.CountFt; i++)
            {
                AddArrayNode(node, "Filter" + i.ToString(), para.FtArryIIR[i].GetBytes());
            }
            OutPutPara opar = para as OutPutPara;
            if (opar != null)
            {
                AddArrayNode(node, "FilterHLC" + 0.ToString(), opar.FtArryHL[0].GetBytes());
                AddArrayNode(node, "FilterHLC" + 1.ToString(), opar.FtArryHL[1].GetBytes());
                if (opar.fir != null)
                {
                    AddArrayNode(node, "Fir", opar.fir.GetBytes());
                }
            }
            // Unlike in the Export overloads, a save error here is not caught and reaches the
            // caller.
            XMLDom.Save(filename);
        }
        /// <summary>
        /// Returns a ProductDspBase on success, null when loading fails or DeviceType does not
        /// yield a ProductDspBase, and the boxed value false when the dialog is cancelled, so
        /// callers must test the type of the result.
        /// </summary>
        public object Import()
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "Xml File|*.xml|All Files|*.*";
            open.InitialDirectory = path;
            open.ShowDialog();
            string filename = open.FileName;
            if (filename == null || filename == "")
            {
                message = Resource.ImportCancel;
                return false;
            }
            // name and path are updated as soon as a file is chosen, even if loading it fails
            // afterwards.
            name = Path.GetFileName(filename);
            path = Path.GetDirectoryName(filename);

            try
            {
                XmlDocument XMLDom = new XmlDocument();
                XMLDom.Load(filename);
                // //Device searches the whole document, so the first Device element anywhere is
                // used; if there is none, node is null and DeviceType becomes null.
                var node = XMLDom.DocumentElement.SelectSingleNode("//Device");
                var DeviceType = ReadXmlNodeText(node, "DeviceType");
                // The DeviceType text decides which object ObjectHelper.createObjectInstance
                // builds; anything that is not a ProductDspBase is reported together with its
                // DeviceType.
                var obj = ObjectHelper.createObjectInstance(DeviceType);
                if (obj is ProductDspBase)
                {
                    ProductDspBase prod = (ProductDspBase)obj;
                    prod.Import(node);
                    message += string.Format("xml {0}：{1}\n", Resource.FileImported, filename);
                    return prod;
                }
                else
                {
                    message += string.Format("xml{0}.\nDeviceType:{1}\n", Resource.FileImportFailed, DeviceType);
                    return null;
                }
            }
            catch
            {

            }
            // Reached only when an exception was thrown while loading or importing, because both
            // branches inside the try return.
            message += string.Format("xml{0}.\n", Resource.FileImportFailed);
            return null;
        }
    }
}
