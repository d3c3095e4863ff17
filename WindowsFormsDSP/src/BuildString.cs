/*
 * Holds firmware build strings made of seven '|'-separated fields and splits an assigned string
 * into public fields. Setting build parses the first field as a dotted version into the packed
 * number ver and copies the fields in order into Ver, UID, Cnd and No3 to No6.
 */
using System;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 表示程序版本的类
    /// </summary>
    public class BuildString
    {
        public const string Dspd_xxx = "1.0.0|14686|56|build-a.example|gcc version: 4.4.4 (target: avr)|Apr 19 2012 11:48:56|1";

        public const string Dspl_com = "1.0.2|18650:18830M|134|build-b.example|gcc version: 4.4.4 (target: avr)|Jun  4 2015 15:38:54|1";

        public const string Dspl_udp = "2.0.0|exported|15|build-c.example|gcc version: 4.1.2 (target: avr)|Feb 15 2019 15:23:39|1";

        public const string Dspp_xxx = "1.0.7|0123456789ABCDEF2468ABCD|||HAL version: 1.1.3.0|20200717 19:00:00|2";
        public const string Dspp_DAx = "4.0.7|0123456789ABCDEF2468ABCD|||HAL version: 1.1.3.0|20200717 19:00:00|2";

        public const string Dspt_xxx = "1.0.4|4B50B4000000183C1B37D804|E5DEBC90||version: 2.1.6 (target: ARM-F413)|May 21 2024 17:20:47|2";

        private string _build;

        /// <summary>
        /// 获取 Build 字符串
        /// </summary>
        public string build
        {
            get { return _build; }
            set
            {
                if (_build == value) { return; }
                _build = value;
                // The value needs at least seven fields and a first field with at least three dot
                // parts, otherwise indexing throws; a part that fails to parse becomes 0.
                string[] strs = _build.Split('|');
                string[] tmp;
                tmp = strs[0].Split('.');
                uint a;
                uint.TryParse(tmp[0], out a);
                uint b;
                uint.TryParse(tmp[1], out b);
                uint c;
                uint.TryParse(tmp[2], out c);
                // Major and minor take one byte each and the last part the low 16 bits, so 2.3.10
                // gives 0x0203000A and packed versions compare in order as numbers when each part
                // fits its field.
                ver = ((a & 0xFF) << 24) | ((b & 0xFF) << 16) | ((c & 0xFFFF));
                Ver = strs[0].Clone() as string;
                UID = strs[1].Clone() as string;
                Cnd = strs[2].Clone() as string;
                No3 = strs[3].Clone() as string;
                No4 = strs[4].Clone() as string;
                No5 = strs[5].Clone() as string;
                No6 = strs[6].Clone() as string;
            }
        }
        public uint ver;
        public string Ver;
        public string UID;
        public string Cnd;
        public string No3;
        public string No4;
        public string No5;
        public string No6;
    }
}
