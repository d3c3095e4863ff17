using System;
using System.IO;
using System.Windows.Forms;
using DPAM_SDK;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Base of the file import/export helpers: the last file's name and directory, the data read or
    /// to be written (tag) and a text for the user (message).
    /// </summary>
    public abstract class ImExPort
    {
        public string message;
        public string name;
        public string path;
        public object tag;

        /// <summary>
        /// Reads the chosen file's bytes into tag.
        /// </summary>
        public ImExResult ImportHex(string filter)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = filter;
            open.InitialDirectory = path;
            open.ShowDialog();
            string file = open.FileName;
            open.Dispose();
            if (string.IsNullOrEmpty(file))
            {
                return ImExResult.ImportCancel;
            }
            try
            {
                tag = File.ReadAllBytes(file);
            }
            catch (Exception e1)
            {
                message = e1.Message;
                return ImExResult.OtherError;
            }
            name = Path.GetFileName(file);
            path = Path.GetDirectoryName(file);
            message = string.Format("{0}:{1}\n", Resource.FileImported, file);
            return ImExResult.OK;
        }

        public abstract ImExResult ImportFIR(ref int count, ref int rate);

        public abstract void ExportFIR(float rate);
    }
}
