/*
 * Holds one function entry made of a FuncName code, a channel, address parts and a unit count, and
 * converts it to and from a 6-byte packed form. The constructors and Set fill the fields and
 * always rebuild name from the code. ToBytes writes the same layout that Set reads, so a record
 * round-trips unchanged while page is 0 or 1.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml.Serialization;

namespace WindowsFormsDSP
{
    public class FuncRecord
    {
        public string name;
        public byte code;
        public byte icxx;
        public byte page;
        public byte chan;
        public ushort addr;
        public ushort unit;
        public static readonly int Size = 6; // 6 Bytes

        public FuncRecord()
        {
        }
        public FuncRecord(FuncName func, int ch, ushort ad, ushort num)
        {
            this.name = func.ToString();
            this.code = (byte)func;
            // Only the low four bits of the channel are kept, so 17 becomes 1.
            this.chan = (byte)(ch & 0xf);
            this.page = 0;
            this.addr = ad;
            this.unit = num;
        }
        public FuncRecord(FuncName func, int ch, int pg, ushort ad, ushort num)
        {
            this.name = func.ToString();
            this.code = (byte)func;
            this.chan = (byte)(ch & 0xf);
            this.page = (byte)(pg & 0xf);
            this.addr = ad;
            this.unit = num;
        }
        public FuncRecord(FuncName func, int ch, int ic, int pg, ushort ad, ushort num)
        {
            this.name = func.ToString();
            this.code = (byte)func;
            // icxx keeps two bits, so its range is 0 to 3.
            this.icxx = (byte)(ic & 0x3);
            this.chan = (byte)(ch & 0xf);
            this.page = (byte)(pg & 0xf);
            this.addr = ad;
            this.unit = num;
        }
        public FuncRecord(FuncRecord source)
        {
            this.name = source.name;
            this.code = source.code;
            this.icxx = source.icxx;
            this.page = source.page;
            this.chan = source.chan;
            this.addr = source.addr;
            this.unit = source.unit;
        }
        public void Set(byte[] bp, int startIndex)
        {
            // Byte 0 is the code. Byte 1 packs chan in bits 0-3, page in bit 4 and icxx in bits
            // 5-6. Bytes 2-3 hold addr and bytes 4-5 hold unit, both in the platform's byte order,
            // so startIndex + 5 must lie inside bp.
            code = bp[startIndex];
            byte dat = bp[startIndex + 1];
            icxx = (byte)((dat >> 5) & 0x3);
            page = (byte)((dat >> 4) & 0x1);
            chan = (byte)(dat & 0xf);
            addr = BitConverter.ToUInt16(bp, startIndex + 2);
            unit = BitConverter.ToUInt16(bp, startIndex + 4);
            FuncName functionName = (FuncName)code;
            name = functionName.ToString();
        }
        public byte[] ToBytes()
        {
            byte[] res = new byte[Size];
            res[0] = code;
            // Example: chan 3, page 1 and icxx 2 give 0x03 | 0x10 | 0x40 = 0x53.
            res[1] = (byte)((chan & 0xf) | ((page & 0x1) << 4) | ((icxx & 3) << 5));
            Array.Copy(BitConverter.GetBytes(addr), 0, res, 2, 2);
            Array.Copy(BitConverter.GetBytes(unit), 0, res, 4, 2);
            return res;
        }
        public override string ToString()
        {
            // The address prints as icxx:page:addr, for example 0:1:00A0.
            return string.Format("{0,-20} code={1:X2} chan={2} addr={3}:{4}:{5:X4} unit={6}", name, code, chan, icxx, page, addr, unit);
        }
        public FuncRecord Clone()
        {
            return new FuncRecord(this);
        }
    }
}
