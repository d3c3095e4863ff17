/*
 * Byte layout of the user (environment) area: a 2-byte marker, a 2-byte CRC, two name fields, then
 * EnvPara data from 0x34 whose length comes from the parts.
 */
namespace WindowsFormsDSP {
    public class DsptEnvrTable {
        public static readonly TableRecord start = new TableRecord(0x0000, 2);
        public static readonly TableRecord dacrc = new TableRecord(0x0002, 2);
        public static readonly TableRecord name1 = new TableRecord(0x0004, 32);
        public static readonly TableRecord name2 = new TableRecord(0x0024, 16);

        public static readonly TableRecord para__ = new TableRecord(0x0034, 0);  // 优化的格式
    }
}
