/*
 * Fixed byte offsets and widths of the fields in the scheme image, each given as address then
 * length, which DsppSchmeArea uses to write and read every field.
 */
using System.Windows.Forms;

namespace WindowsFormsDSP {
    public class DsppSchmeTable {
        public static readonly TableRecord start = new TableRecord(0x0000, 4);
        public static readonly TableRecord dacrc = new TableRecord(0x0004, 2);
        public static readonly TableRecord shcrc = new TableRecord(0x0006, 2);
        public static readonly TableRecord name0 = new TableRecord(0x0008, 30);
        public static readonly TableRecord name1 = new TableRecord(0x0026, 50);
        public static readonly TableRecord name2 = new TableRecord(0x0058, 50);
        public static readonly TableRecord name3 = new TableRecord(0x008A, 30);
        public static readonly TableRecord encomp = new TableRecord(0x00A8, 4);
        /// <summary>
        /// Covers the same 4 bytes at 0xA8 as encomp.
        /// </summary>
        public static readonly TableRecord ic_cnt = new TableRecord(0x00A8, 4);
        public static readonly TableRecord fulst = new TableRecord(0x0100, 768);
        /// <summary>
        /// adsiz0 and adsiz1 both start at 0x400, and EnComp decides which one is used.
        /// </summary>
        public static readonly TableRecord adsiz0 = new TableRecord(0x0400, 32); // 预留32长度
        public static readonly TableRecord adsiz1 = new TableRecord(0x0400, 64); // 预留64长度
    }
}
