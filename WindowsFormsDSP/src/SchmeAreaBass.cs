using System;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 方案存储区 (base of the scheme images): start marker, CRCs, four names, function list.
    /// </summary>
    public abstract class SchmeAreaBass
    {
        /// <summary>
        /// Start marker of a scheme image; the scheme layout (DsppSchmeTable) is the one
        /// DspxSchmeArea uses, so it carries the same marker.
        /// </summary>
        public static readonly UInt32 StartBlock = 139180;

        public uint startBlock;
        public UInt16 crcArea;      // CRC of the whole area
        public UInt16 crcData;      // CRC from offset 6 to the end
        public UInt16 crcNull;      // the reserved shcrc field
        public string name0;
        public string name1;
        public string name2;
        public string name3;
        public FuncList funcList = new FuncList();
        public byte[] arry;         //扇区

        /// <summary>
        /// Reads arry into the fields; null when it is valid, else the reason.
        /// </summary>
        public abstract string ArryToData();
    }
}
