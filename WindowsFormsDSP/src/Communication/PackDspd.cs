using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// Builds the command frames for this device family and interprets frames sent back to it or
    /// seen on the line. Every frame has the same layout: 0x02, two ASCII id characters, the Fixed
    /// byte, UID, one or more operation records, a checksum byte, then 0x03.
    /// </summary>
    public class PackDspd : PackDspBase
    {
        /// <summary>
        /// Sent as the fourth byte of every frame and shown in every pack name, so every frame
        /// built here carries this value.
        /// </summary>
        public const byte Fixed = 0x4A;
        /// <summary>
        /// Largest write chunk for a build that reports "target: avr". Also used, as a literal,
        /// when the build string is still unknown.
        /// </summary>
        public const ushort OnceMaxAvr = 100;
        /// <summary>
        /// Largest write chunk for any other known build, and the read chunk for the cache.
        /// </summary>
        public const ushort OnceMax32F = 1024;
        /// <summary>
        /// Device address map. Areas are matched after bits 20..23 of the address are cleared, so
        /// these constants keep those bits zero.
        /// </summary>
        public static readonly uint AddrIdent1 = 0x05000000;
        public static readonly uint AddrSerial = 0x05000100;
        public static readonly uint AddrIdent2 = 0x05000200;
        public static readonly uint AddrBuild_ = 0x05000300;
        public static readonly uint AddrCalc__ = 0x05000400;
        public static readonly uint AddrStatus = 0x05000500;
        public static readonly uint AddrMute__ = 0x05000700;
        /// <summary>
        /// Base of the five storage areas, each 12288 bytes apart. Area no starts at AddrPara_ +
        /// 12288 * no, so area 2 starts at 0x05007000.
        /// </summary>
        public static readonly uint AddrPara_ = 0x05001000;
        public static readonly uint AddrCache = 0x05010000;
        public static readonly uint AddrAvr__ = 0x05020000;
        public static readonly uint Addr32F__ = 0x05060000;

        /// <summary>
        /// Command addresses. A write of a few bytes here triggers an action on the device rather
        /// than storing data.
        /// </summary>
        public static readonly uint AddrSave_ = 0x05040000;
        public static readonly uint AddrReset = 0x05040010;
        public static readonly uint AddrCall_ = 0x05040020;
        public static readonly uint AddrIdify = 0x05040030;
        public static readonly uint AddrADAU_ = 0x05040040;
        public static readonly uint AddrSDPSW = 0x05040050;

        /// <summary>
        /// Interface address. It is recognised only when answering or monitoring commands; no frame
        /// is built for it.
        /// </summary>
        public static readonly uint AddrInter = 0x05051000;

        /// <summary>
        /// Single-parameter load window. Each record is a 2-byte parameter index followed by a
        /// 4-byte value, 6 bytes per parameter.
        /// </summary>
        public static readonly uint AddrSafeL = 0x05051800;
        public static readonly uint AddrDelay = 0x05051900;

        /// <summary>
        /// Alias area. Alias1 and keydir sit at offsets given by AlisAreaDspd.Table.
        /// </summary>
        public static readonly uint AddrAlias = 0x05052000;
        /// <summary>
        /// Picks the write chunk size from the build string read at scan time. An empty build falls
        /// back to 100, the same size as the AVR limit, so writes stay small until the build is
        /// known.
        /// </summary>
        private static ushort OnceMax(ProductDspd prod)
        {
            if (string.IsNullOrEmpty(prod.Build.build))
                return 100;
            else if (prod.Build.build.Contains("target: avr"))
                return OnceMaxAvr;
            return OnceMax32F;
        }
        /// <summary>
        /// Scan frame for a serial port. One frame reads Ident1 (50 bytes), Ident2 (50), Serial
        /// (16) and Build (128), so one reply fills all of the identity data.
        /// </summary>
        public static Pack NewPackScanID(string com, byte id)
        {
            List<byte> comms = new List<byte>();
            string name = string.Format("{0}->ID{1:D2} {2:X2}.Scan", com, id, Fixed);
            comms.Add(0x02);
            // Id 0 becomes the pair 'F','F'. Any other id is sent as two decimal digits, so 7
            // becomes '0','7' and 12 becomes '1','2'. An id above 99 yields a character that is
            // not a digit.
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Read);
            uint readAddr = AddrIdent1;
            ushort readNums = 50;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrIdent2;
            readNums = 50;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrSerial;
            readNums = 16;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrBuild_;
            readNums = 128;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            // Checksum from Cacl.Eor over every byte added so far, including the leading 0x02. It
            // must be appended after the last record and before the 0x03 terminator.
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            // Scan frames are always sent at 19200 baud, whatever rate the product uses.
            Pack pack = new Pack(BuadRateDefine.Rate19200, name, TimeMs.Get() + 5, 0, comms, 1);
            return PublicVar.devices.AddPack(com, pack);
        }
        /// <summary>
        /// Network variant of the scan. The id is fixed at 0, so the frame carries 'F','F'. The
        /// pack is queued on the local endpoint and is addressed through remoteIp.
        /// </summary>
        public static Pack NewPackScanID(string lip, string rip)
        {
            byte id = 0;
            List<byte> comms = new List<byte>();
            string name = string.Format("{0}->{1} {2:X2}.Scan", lip, rip, Fixed);
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Read);
            uint readAddr = AddrIdent1;
            ushort readNums = 50;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrIdent2;
            readNums = 50;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrSerial;
            readNums = 16;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrBuild_;
            readNums = 128;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(BuadRateDefine.Rate19200, name, TimeMs.Get() + 5, 0, comms, 1);
            pack.remoteIp = rip;
            return PublicVar.devices.AddPack(lip, pack);
        }
        /// <summary>
        /// Pack names follow the form "io-&gt;ip Fixed IDnn.0.Op.what". Logs and the device queue
        /// see these strings.
        /// </summary>
        public static string PackRName(ProductDspBase prod, string ss)
        {
            return string.Format("{0}->{1} {2:X2} ID{3:D2}.0.Read.{4}", prod.io, prod.ip, Fixed, prod.id, ss);
        }
        public static string PackWName(ProductDspBase prod, string ss)
        {
            return string.Format("{0}->{1} {2:X2} ID{3:D2}.0.Write.{4}", prod.io, prod.ip, Fixed, prod.id, ss);
        }
        public static string PackOName(ProductDspBase prod, OpCode op,string ss)
        {
            return string.Format("{0}->{1} {2:X2} ID{3:D2}.0.{4}.{5}", prod.io, prod.ip, Fixed, prod.id, op, ss);
        }
        /// <summary>
        /// Reads the identity fields together with alias1. Unlike the scan frame, it does not read
        /// the build string.
        /// </summary>
        public static List<Pack> NewPackReadIdent(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackRName(prod, "Ident");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Read);
            uint readAddr = AddrIdent1;
            ushort readNums = 50;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrIdent2;
            readNums = 50;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            readAddr = AddrSerial;
            readNums = 16;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add((byte)OpCode.Read);
            // Alias1 is read at its offset within the alias area, so the reply is dispatched to
            // ResOrder_Alias_ and not to the identity handlers.
            readAddr = AddrAlias + (uint)AlisAreaDspd.Table.alias1.addres;
            readNums = (ushort)(AlisAreaDspd.Table.alias1.length);
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 1);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        public static List<Pack> NewPackReadBuild(ProductDspd prod)
        {
            byte id = prod.id;
            string name;
            // A broadcast address gets a scan-style name instead of the per-device read name. The
            // extra "ScanBuild" argument to Format is not used by the format string.
            if (!string.IsNullOrEmpty(prod.ip) && prod.ip.Contains("255.255.255.255"))
                name = string.Format("{0}=>{1} {2:X2}.ScanBuild", prod.io, prod.ip, Fixed, "ScanBuild");
            else
                name = PackRName(prod, "Build");
            List<byte> comms = new List<byte>();
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Read);
            uint readAddr = AddrBuild_;
            ushort readNums = 128;
            comms.AddRange(BitConverter.GetBytes(readAddr));
            comms.AddRange(BitConverter.GetBytes(readNums));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 1);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// Reads or writes only the alias1 slice. For a write, the payload is copied from the local
        /// alias array at the same offset, so the device and local layouts must match.
        /// </summary>
        public static List<Pack> NewPackAlias1(ProductDspd prod, OpCode op)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackOName(prod, op, "Alias1");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)op);
            uint Addr = AddrAlias + (uint)AlisAreaDspd.Table.alias1.addres;
            ushort nums = (ushort)(AlisAreaDspd.Table.alias1.length);
            comms.AddRange(BitConverter.GetBytes(Addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            if (op == OpCode.Writ)
            {
                byte[] writData = new byte[nums];
                Array.Copy(prod.alisArea.arry, AlisAreaDspd.Table.alias1.addres, writData, 0, nums);
                comms.AddRange(writData);
            }
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// Reads or writes the keydir slice of the alias area. A write sends a single byte, keyDir,
        /// so AlisAreaDspd.Table.keydir.length is expected to be 1.
        /// </summary>
        public static List<Pack> NewPackKey(ProductDspd prod, OpCode op)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackOName(prod, op, "Key");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)op);
            uint Addr = AddrAlias + (uint)AlisAreaDspd.Table.keydir.addres;
            ushort nums = (ushort)(AlisAreaDspd.Table.keydir.length);
            comms.AddRange(BitConverter.GetBytes(Addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            if (op == OpCode.Writ)
            {
                comms.Add(prod.alisArea.keyDir);
            }
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }

        /// <summary>
        /// Writes Ident1 as a fixed 50-byte field, padded with zeros. The copy length is taken from
        /// the string's character count, capped at 50.
        /// </summary>
        public static List<Pack> NewPackWriteIdent1(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "Ident1");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Writ);
            uint writAddr = AddrIdent1;
            ushort writNums = 50;
            comms.AddRange(BitConverter.GetBytes(writAddr));
            comms.AddRange(BitConverter.GetBytes(writNums));
            byte[] writData = new byte[writNums];
            int length = prod.Ident1.Length < writNums ? prod.Ident1.Length : (int)writNums;
            Array.Copy(System.Text.Encoding.UTF8.GetBytes(prod.Ident1), 0, writData, 0, length);
            comms.AddRange(writData);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        public static List<Pack> NewPackWriteIdent2(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "Ident2");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Writ);
            uint writAddr = AddrIdent2;
            ushort writNums = 50;
            comms.AddRange(BitConverter.GetBytes(writAddr));
            comms.AddRange(BitConverter.GetBytes(writNums));
            byte[] writData = new byte[writNums];
            int length = prod.Ident2.Length < writNums ? prod.Ident2.Length : (int)writNums;
            Array.Copy(System.Text.Encoding.UTF8.GetBytes(prod.Ident2), 0, writData, 0, length);
            comms.AddRange(writData);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// Sends snArray unchanged after a declared count of 16. snArray must hold exactly 16
        /// bytes, or the declared count and the payload disagree.
        /// </summary>
        public static List<Pack> NewPackWriteSn(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "Sn");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            comms.Add((byte)OpCode.Writ);
            uint writAddr = AddrSerial;
            ushort writNums = 16;
            comms.AddRange(BitConverter.GetBytes(writAddr));
            comms.AddRange(BitConverter.GetBytes(writNums));
            comms.AddRange(prod.snArray);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// The device calc area maps to calcPara.arry from byte 6 onward. Bytes 0..5 of the local
        /// array hold a start marker and a CRC that are never sent. 56 bytes go on the wire.
        /// </summary>
        public static List<Pack> NewPackCalc(ProductDspd prod, OpCode op)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackOName(prod, op, "Calc");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            uint opAddr = AddrCalc__;
            ushort nums = 56;
            comms.Add((byte)op);
            comms.AddRange(BitConverter.GetBytes(opAddr));
            comms.AddRange(BitConverter.GetBytes(nums));
            if (op == OpCode.Writ)
            {
                byte[] calcData = new byte[nums];
                Buffer.BlockCopy(prod.calcPara.arry, 6, calcData, 0, nums);
                comms.AddRange(calcData);
            }
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// Status poll. One frame reads 28 status bytes, the mute byte and the SDPSW byte, and each
        /// reply record is dispatched separately.
        /// </summary>
        public static List<Pack> NewPackStatus(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackRName(prod, "Status");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 28;
            uint addr = AddrStatus;
            comms.Add((byte)OpCode.Read);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            nums = 0x01;
            addr = AddrMute__;
            comms.Add((byte)OpCode.Read);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            nums = 0x01;
            addr = AddrSDPSW;
            comms.Add((byte)OpCode.Read);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 1);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        public static List<Pack> NewPackWriteMute(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "Mute");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 1;
            uint addr = AddrMute__;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.Add(prod.remoteMute);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }

        /// <summary>
        /// Splits a storage-area transfer into frames of at most `once` bytes. Only area 4 may be
        /// written; reads and CRC checks accept areas 0..4. Any other combination shows a message
        /// box and returns an empty list.
        /// </summary>
        public static List<Pack> NewPackStorageArea(ProductDspd prod, int no, uint offset, ushort nums, OpCode op)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            // CRC requests get 2000 ms, presumably because the device computes over the whole
            // range before it answers. Other operations get 100 ms.
            int delayms = op == OpCode.RCRC ? 2000 : 100;
            byte id = prod.id;
            ushort pos = 0;
            string name = PackOName(prod, op, string.Format("StorageArea[{0}]", no));
            ushort once;
            switch (op)
            {
                case OpCode.Writ:
                    if (no != 4)
                    {
                        MessageBox.Show(name);
                        return packs;
                    }
                    once = OnceMax(prod);
                    break;
                case OpCode.Read:
                    if (no >= 5)
                    {
                        MessageBox.Show(name);
                        return packs;
                    }
                    // Reads are chunked at 1280 bytes whatever the build.
                    once = 1280;
                    break;
                case OpCode.RCRC:
                    if (no >= 5)
                    {
                        MessageBox.Show(name);
                        return packs;
                    }
                    // A CRC request covers the whole range in one frame, because `once` equals
                    // nums.
                    once = nums;
                    break;
                default:
                    MessageBox.Show(name);
                    return packs;
            }
            // do-while, so nums = 0 still produces one frame with a zero count. Example: nums 300
            // with once 100 gives three frames, at offset+0, +100 and +200.
            do
            {
                comms.Clear();
                comms.Add(0x02);
                comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
                comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
                comms.Add(Fixed);
                comms.AddRange(BitConverter.GetBytes(UID));
                ushort sendNum = (ushort)(nums - pos);
                if (sendNum > once)
                    sendNum = once;
                string names = string.Format("{0}.0x{1:X4}.0x{2:X4}", name, offset + pos, sendNum);
                uint Addr = AddrPara_ + (uint)(12288 * no) + offset + pos;
                comms.Add((byte)op);
                comms.AddRange(BitConverter.GetBytes(Addr));
                comms.AddRange(BitConverter.GetBytes(sendNum));
                if (op == OpCode.Writ)
                {
                    byte[] writData = new byte[sendNum];
                    // Write data always comes from paraArea.arry at offset+pos, even though the
                    // address targets area `no`.
                    Array.Copy(prod.paraArea.arry, offset+pos, writData, 0, sendNum);
                    comms.AddRange(writData);
                }
                pos += sendNum;
                comms.Add(Cacl.Eor(comms, comms.Count));
                comms.Add(0x03);
                Pack pack = new Pack(prod, names, TimeMs.Get() + 5, delayms, comms, 5);
                pack = PublicVar.devices.AddPack(prod.io, pack);
                packs.Add(pack);
            } while (pos < nums);
            return packs;
        }
        /// <summary>
        /// One frame with four read records, one per storage area 0..3. Each record reads the name3
        /// field plus 2 trailing bytes, which ResOrder_Para__ stores as the name and its CRC.
        /// </summary>
        public static List<Pack> NewPackStorageAreaNameRead(ProductDspd prod)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            ushort offset = (ushort)DspdParaArea.Table.name3.addres;
            ushort length = (ushort)(DspdParaArea.Table.name3.length + 2);
            OpCode op = OpCode.Read;
            int delayms = 100;
            byte id = prod.id;
            string name = PackRName(prod, "StorageAreaName");
            comms.Clear();
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            for (int i = 0; i < 4; i++)
            {
                uint Addr = AddrPara_ + (uint)(12288 * i) + offset;
                comms.Add((byte)op);
                comms.AddRange(BitConverter.GetBytes(Addr));
                comms.AddRange(BitConverter.GetBytes(length));
            }
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, delayms, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            packs.Add(pack);
            return packs;
        }
        /// <summary>
        /// Same chunking as the storage area, but addressed from AddrCache. Reads use 1024-byte
        /// chunks.
        /// </summary>
        public static List<Pack> NewPackCache(ProductDspd prod, uint offset, ushort nums, OpCode op)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            int delayms = op == OpCode.RCRC ? 2000 : 100;
            byte id = prod.id;
            ushort pos = 0;
            string name = PackOName(prod, op, "Cache");
            ushort once;
            switch (op)
            {
                case OpCode.Writ:
                    once = OnceMax(prod);
                    break;
                case OpCode.Read:
                    once = OnceMax32F;
                    break;
                case OpCode.RCRC:
                    once = nums;
                    break;
                default:
                    MessageBox.Show(name);
                    return packs;
            }
            do
            {
                comms.Clear();
                comms.Add(0x02);
                comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
                comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
                comms.Add(Fixed);
                comms.AddRange(BitConverter.GetBytes(UID));
                ushort sendNum = (ushort)(nums - pos);
                if (sendNum > once)
                    sendNum = once;
                string names = string.Format("{0}.0x{1:X}.0x{2:X}", name, offset + pos, sendNum);
                uint Addr = AddrCache + offset + pos;
                comms.Add((byte)op);
                comms.AddRange(BitConverter.GetBytes(Addr));
                comms.AddRange(BitConverter.GetBytes(sendNum));
                if (op == OpCode.Writ)
                {
                    byte[] writData = new byte[sendNum];
                    Array.Copy(prod.paraArea.cache, offset + pos, writData, 0, sendNum);
                    comms.AddRange(writData);
                }
                pos += sendNum;
                comms.Add(Cacl.Eor(comms, comms.Count));
                comms.Add(0x03);
                Pack pack = new Pack(prod, names, TimeMs.Get() + 5, delayms, comms, 5);
                pack = PublicVar.devices.AddPack(prod.io, pack);
                packs.Add(pack);
            } while (pos < nums);
            return packs;
        }
        /// <summary>
        /// Splits a byte array into cache writes. The third Pack argument is the caller's delay
        /// added to the current time, rather than now + 5. Packs go through RelpPack instead of
        /// AddPack.
        /// </summary>
        public static List<Pack> NewPackCacheWrite(ProductDspd prod, uint offset, byte[] data, int delayTime)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            OpCode op = OpCode.Writ;
            ushort data_len = (ushort)data.Length;
            int delayms = TimeMs.Get() + delayTime;
            // op is fixed to Writ, so this always gives 100, and the RCRC and Read branches below
            // never run.
            int delayms2 = op == OpCode.RCRC ? 2000 : 100;
            byte id = prod.id;
            ushort pos = 0;
            string name = PackWName(prod, "Cache");
            ushort once;
            switch (op)
            {
                case OpCode.Writ:
                    once = OnceMax(prod);
                    break;
                case OpCode.Read:
                    once = OnceMax32F;
                    break;
                case OpCode.RCRC:
                    once = data_len;
                    break;
                default:
                    MessageBox.Show(name);
                    return packs;
            }
            do
            {
                comms.Clear();
                comms.Add(0x02);
                comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
                comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
                comms.Add(Fixed);
                comms.AddRange(BitConverter.GetBytes(UID));
                ushort sendNum = (ushort)(data_len - pos);
                if (sendNum > once)
                    sendNum = once;
                string names = string.Format("{0}.0x{1:X}.0x{2:X}", name, offset + pos, sendNum);
                uint Addr = AddrCache + offset + pos;
                comms.Add((byte)op);
                comms.AddRange(BitConverter.GetBytes(Addr));
                comms.AddRange(BitConverter.GetBytes(sendNum));
                if (op == OpCode.Writ)
                {
                    byte[] writData = new byte[sendNum];
                    Array.Copy(data, pos, writData, 0, sendNum);
                    comms.AddRange(writData);
                }
                pos += sendNum;
                comms.Add(Cacl.Eor(comms, comms.Count));
                comms.Add(0x03);
                Pack pack = new Pack(prod, names, delayms, delayms2, comms, 5);
                pack = PublicVar.devices.RelpPack(prod.io, pack);
                packs.Add(pack);
            } while (pos < data_len);
            return packs;
        }
        /// <summary>
        /// Copies a local storage area, no_src (0..4), into device area 4, in chunks of the build's
        /// write size. The whole DspdParaArea.Size is sent.
        /// </summary>
        public static List<Pack> NewPackStorageAreaWrite(ProductDspd prod, int no_src, int no_des)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            if (prod == null)
                return packs;
            byte id = prod.id;
            uint nums = (uint)DspdParaArea.Size;
            uint pos = 0;
            OpCode op = OpCode.Writ;
            ushort once = OnceMax(prod);
            if (no_src >= 5)
            {
                MessageBox.Show("Write StorageArea Src = " + no_src);
                return packs;
            }
            if (no_des != 4)
            {
                MessageBox.Show("Write StorageArea Dest = " + no_des);
                return packs;
            }
            string name = PackOName(prod,op,string.Format("StorageArea[{0}]", no_des));
            do
            {
                comms.Clear();
                comms.Add(0x02);
                comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
                comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
                comms.Add(Fixed);
                comms.AddRange(BitConverter.GetBytes(UID));
                ushort sendNum = (ushort)(nums - pos);
                if (sendNum > once)
                    sendNum = once;
                string names = string.Format("{0}.0x{1:X}.0x{2:X}", name, pos, sendNum);
                uint Addr = AddrPara_ +(uint)(12288 * no_des) + pos;
                comms.Add((byte)op);
                comms.AddRange(BitConverter.GetBytes(Addr));
                comms.AddRange(BitConverter.GetBytes(sendNum));
                byte[] writData = new byte[sendNum];
                Array.Copy(prod.paraArry[no_src].arry, pos, writData, 0, sendNum);
                comms.AddRange(writData);
                pos += sendNum;
                comms.Add(Cacl.Eor(comms, comms.Count));
                comms.Add(0x03);
                Pack pack = new Pack(prod, names, TimeMs.Get() + 5, 0, comms, 5);
                pack = PublicVar.devices.AddPack(prod.io, pack);
                packs.Add(pack);
            } while (pos < nums);
            return packs;
        }
        /// <summary>
        /// Preset command: two bytes, preset then op. op 0 is labelled Swap and gets a 3000 ms
        /// wait; any other value is labelled Copy and gets 8000 ms.
        /// </summary>
        public static List<Pack> NewPackSavePreset(ProductDspd prod, int preset, int op)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            int delayms = op == 0 ? 3000 : 8000;
            string name = PackWName(prod, "Preset" + preset + (op == 0 ? ".Swap" : ".Copy"));
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 2;
            uint addr = AddrSave_;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.Add((byte)preset);
            comms.Add((byte)op);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, delayms, comms, 1);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// Fire-and-forget reset: one zero byte to AddrReset. The queued pack is not returned.
        /// </summary>
        public static void NewPackReset(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "Reset");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 0x01;
            uint addr = AddrReset;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.Add(0);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 1);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        /// <summary>
        /// Calls a preset. The ushort preset is sent as 2 little-endian bytes, and the pack waits
        /// 5000 ms.
        /// </summary>
        public static List<Pack> NewPackCallPreset(ProductDspd prod, ushort preset)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "PresetNum" + preset);
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 0x02;
            uint addr = AddrCall_;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.AddRange(BitConverter.GetBytes(preset));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 5000, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        public static void NewPackIdentify(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "Identify");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 0x02;
            uint addr = AddrIdify;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.AddRange(BitConverter.GetBytes((ushort)0));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 5000, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        public static List<Pack> NewPackWriteSDPSW(ProductDspd prod)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "SDPSW");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 1;
            uint addr = AddrSDPSW;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.Add(prod.remotePower);
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
            return new List<Pack>() { pack };
        }
        /// <summary>
        /// Reads or writes the MCU image. Images up to 131072 bytes use the AVR base and larger
        /// ones the 32F base, so prod.mcu.Size must be set before calling. Reads go in 2048-byte
        /// chunks. A null product or an empty image returns no packs.
        /// </summary>
        public static List<Pack> NewPackMcuArea(ProductDspd prod, uint offset, uint nums, OpCode op)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            if (prod == null || prod.mcu.Size == 0)
                return packs;
            int delayms = OpCode.RCRC == op ? 500 : 0;
            byte id = prod.id;
            uint pos = 0;
            string name = PackOName(prod, op, "McuArea");
            uint once;
            switch (op)
            {
                case OpCode.Writ:
                    once = OnceMax(prod);
                    break;
                case OpCode.Read:
                    once = 2048;
                    break;
                default:
                    MessageBox.Show(name + " opCode Error");
                    return packs;
            }
            do
            {
                comms.Clear();
                comms.Add(0x02);
                comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
                comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
                comms.Add(Fixed);
                comms.AddRange(BitConverter.GetBytes(UID));
                uint sendNum = nums - pos;
                sendNum = sendNum < once ? sendNum : once;
                string names = string.Format("{0}.0x{1:X}.0x{2:X}", name, offset + pos, sendNum);
                uint Addr = (prod.mcu.Size <= 131072 ? AddrAvr__ : Addr32F__) + offset + pos;
                comms.Add((byte)op);
                comms.AddRange(BitConverter.GetBytes(Addr));
                // The count field is 16 bits, so `once` must stay at or below 65535.
                comms.AddRange(BitConverter.GetBytes((ushort)sendNum));
                if (op == OpCode.Writ)
                {
                    byte[] writData = new byte[sendNum];
                    Array.Copy(prod.mcu.arry_mcu, offset + pos, writData, 0, sendNum);
                    comms.AddRange(writData);
                }
                pos += sendNum;
                comms.Add(Cacl.Eor(comms, comms.Count));
                comms.Add(0x03);
                Pack pack = new Pack(prod, names, TimeMs.Get() + 5, delayms, comms, 5);
                pack = PublicVar.devices.AddPack(prod.io, pack);
                packs.Add(pack);
            } while (pos < nums);
            return packs;
        }
        /// <summary>
        /// CRC check of the MCU image. Each frame carries up to 32 records of 4096 bytes, so one
        /// frame covers up to 131072 bytes. Example: 200000 bytes gives two frames, 131072 then
        /// 68928 bytes.
        /// </summary>
        public static List<Pack> NewPackMcuAreaRCRC(ProductDspd prod, uint offset, uint nums)
        {
            List<byte> comms = new List<byte>();
            List<Pack> packs = new List<Pack>();
            if (prod == null || prod.mcu.Size == 0)
                return packs;
            int delayms = 2000;
            byte id = prod.id;
            uint pos = 0;
            uint ret = 0;
            const uint SliceSize = 4096;
            OpCode op = OpCode.RCRC;
            string name = PackOName(prod, op, "McuArea");
            do
            {
                comms.Clear();
                comms.Add(0x02);
                comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
                comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
                comms.Add(Fixed);
                comms.AddRange(BitConverter.GetBytes(UID));
                uint cycle = 0;
                do
                {
                    uint sendNum = nums - pos;
                    sendNum = sendNum < SliceSize ? sendNum : SliceSize;
                    uint Addr = (prod.mcu.Size <= 131072 ? AddrAvr__ : Addr32F__) + offset + pos;
                    comms.Add((byte)op);
                    comms.AddRange(BitConverter.GetBytes(Addr));
                    comms.AddRange(BitConverter.GetBytes((ushort)sendNum));
                    pos += sendNum;
                } while (++cycle < 32 && pos < nums);
                // ret holds the start of the current frame, so the name shows this frame's offset
                // and its byte span.
                string names = string.Format("{0}.0x{1:X5}.0x{2:X5}", name, offset + ret, pos - ret);
                comms.Add(Cacl.Eor(comms, comms.Count));
                comms.Add(0x03);
                Pack pack = new Pack(prod, names, TimeMs.Get() + 5, delayms, comms, 1);
                pack = PublicVar.devices.AddPack(prod.io, pack);
                packs.Add(pack);
                ret = pos;
            } while (pos < nums);
            return packs;
        }
        /// <summary>
        /// Sends MixerA and MixerB, two consecutive parameters each, as four 6-byte safe-load
        /// records (24 bytes). If either index is not found or is 1024 or more, nothing is queued.
        /// GetParameter(index, 1) must return 4 bytes for the declared count to hold.
        /// </summary>
        public static void NewPackMixerAB(ProductDspd prod, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "MixerAB");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 24;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(FuncName.MixerA, 0);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index++;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.MixerB, 0);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index++;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        public static void NewPackMixerNxM(ProductDspd prod, FuncName un, int no, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "MixerNxM[" + no + "]");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 6;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(un, 0);
            if (index < 0 || index >= 1024)
                return;
            // `no` selects the mixer cell relative to the function's first parameter. It is not
            // range-checked against 1024.
            index += no;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        public static void NewPackGain(ProductDspd prod, FuncName un, int ch, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "CH" + ch + "." + un.ToString());
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 6;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(un, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        public static void NewPackInSideDelay(ProductDspd prod, FuncName un, int ch, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "CH" + ch + "." + un.ToString());
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 6;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(un, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        /// <summary>
        /// A filter occupies 5 consecutive parameters, so filter `no` starts at index + 5 * no. All
        /// five are sent as 30 bytes.
        /// </summary>
        public static void NewPackFilter(ProductDspd prod, FuncName un, int ch, int no, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, string.Format("CH{0}.{1}[{2}]", ch, un, no));
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 30;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(un, ch);
            if (index < 0 || index >= 1024)
                return;
            index += no * 5;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index++;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index++;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index++;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index++;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        /// <summary>
        /// Sends PowerR, Power and parameters 34..36 after FRmsCompress08 as five 6-byte records,
        /// 30 bytes in all. If any lookup fails, nothing is sent.
        /// </summary>
        public static void NewPackLimitFRms(ProductDspd prod, int ch, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, string.Format("CH{0}.FRmsLimiter", ch));
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 30;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(FuncName.FRmsLimiterPowerR, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.FRmsLimiterPower, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.FRmsCompress08, ch);
            if (index < 0 || index >= 1024)
                return;
            // The +34..+36 offsets are positions inside the compressor block, fixed by the device
            // layout.
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 34)));
            comms.AddRange(prod.paraArea.GetParameter(index + 34, 1));
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 35)));
            comms.AddRange(prod.paraArea.GetParameter(index + 35, 1));
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 36)));
            comms.AddRange(prod.paraArea.GetParameter(index + 36, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        public static void NewPackLimitRms(ProductDspd prod, int ch, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, string.Format("CH{0}.RmsLimiter", ch));
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 30;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(FuncName.RmsLimiterPowerR, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.RmsLimiterPower, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.RmsCompress0C, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 34)));
            comms.AddRange(prod.paraArea.GetParameter(index + 34, 1));
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 35)));
            comms.AddRange(prod.paraArea.GetParameter(index + 35, 1));
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 36)));
            comms.AddRange(prod.paraArea.GetParameter(index + 36, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        /// <summary>
        /// Peak limiter: PowerR, Power and parameters 33..34 after PeakCompress, four records
        /// totalling 24 bytes.
        /// </summary>
        public static void NewPackLimitPeak(ProductDspd prod, int ch, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, string.Format("CH{0}.PeakLimiter", ch));
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 24;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            int index = prod.paraArea.funcList.FindAddr(FuncName.PeakLimiterPowerR, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.PeakLimiterPower, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)index));
            comms.AddRange(prod.paraArea.GetParameter(index, 1));
            index = prod.paraArea.funcList.FindAddr(FuncName.PeakCompress, ch);
            if (index < 0 || index >= 1024)
                return;
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 33)));
            comms.AddRange(prod.paraArea.GetParameter(index + 33, 1));
            comms.AddRange(BitConverter.GetBytes((ushort)(index + 34)));
            comms.AddRange(prod.paraArea.GetParameter(index + 34, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        /// <summary>
        /// Sends one raw parameter by index, with no range check on regaddr.
        /// </summary>
        public static void NewPackPermer(ProductDspd prod, ushort regaddr, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, string.Format("DSP Para Addr.0x{0:X}", regaddr));
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 6;
            uint addr = AddrSafeL;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.AddRange(BitConverter.GetBytes(regaddr));
            comms.AddRange(prod.paraArea.GetParameter(regaddr, 1));
            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        /// <summary>
        /// Sends the two delay values as 2-byte fields each, 4 bytes in all. paraArea.delay
        /// elements must be 16-bit for GetBytes to give that size.
        /// </summary>
        public static void NewPackOutSideDelay(ProductDspd prod, int sentTime)
        {
            byte id = prod.id;
            List<byte> comms = new List<byte>();
            string name = PackWName(prod, "InDelay(Ext)");
            comms.Add(0x02);
            comms.Add((byte)(id == 0 ? 'F' : id / 10 + '0'));
            comms.Add((byte)(id == 0 ? 'F' : id % 10 + '0'));
            comms.Add(Fixed);
            comms.AddRange(BitConverter.GetBytes(UID));
            ushort nums = 4;
            uint addr = AddrDelay;
            comms.Add((byte)OpCode.Writ);
            comms.AddRange(BitConverter.GetBytes(addr));
            comms.AddRange(BitConverter.GetBytes(nums));
            comms.AddRange(BitConverter.GetBytes(prod.paraArea.delay[0]));
            comms.AddRange(BitConverter.GetBytes(prod.paraArea.delay[1]));

            comms.Add(Cacl.Eor(comms, comms.Count));
            comms.Add(0x03);
            Pack pack = new Pack(prod, name, TimeMs.Get() + 5, 0, comms, 5);
            pack = PublicVar.devices.AddPack(prod.io, pack);
        }
        public static void NewPackF202(ProductDspd prod, uint regaddr, ushort nums, OpCode op)
        {
        }

        #region Ask
        /// <summary>
        /// Handlers for replies from the device. Only Read replies update the product; other op
        /// codes are ignored.
        /// </summary>
        private static void ResOrder_Ident1(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            // Trailing zero padding of the fixed 50-byte field is stripped. Assigning only on
            // change avoids triggering setters that repeat.
            string tmp = System.Text.Encoding.ASCII.GetString(order.data).Replace("\0", "");
            if (product.Ident1 != tmp)
                product.Ident1 = tmp;
        }
        private static void ResOrder_Serial(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            product.SnSet(order.data);
        }
        private static void ResOrder_Ident2(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            string tmp = System.Text.Encoding.ASCII.GetString(order.data).Replace("\0", "");
            if (product.Ident2 != tmp)
                product.Ident2 = tmp;
        }
        private static void ResOrder_Build_(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            string tmp = System.Text.Encoding.ASCII.GetString(order.data).Replace("\0", "");
            if (product.Build.build != tmp)
                product.Build.build = tmp;
        }
        private static void ResOrder_Calc__(ProductDspd product, Order order, ref string message)
        {
            // Clearing bits 20..23 makes replies match whatever the device sets there.
            uint addr = (order.opAddr & ~0x00F00000u);
            if (order.opCode != (byte)OpCode.Read)
                return;
            // Only a full-size reply (CalcParaDspd.Size - 6 bytes) is accepted; partial reads are
            // dropped.
            if (addr != AddrCalc__ || order.nums != CalcParaDspd.Size - 6)
                return;
            // The local copy is rebuilt as start marker, CRC16-1021 of the data, then the data.
            // ArryToData can then validate it like a stored block.
            ushort crc16 = CRC.CRC16_1021(0, order.data, 0, order.nums);
            Buffer.BlockCopy(BitConverter.GetBytes(CalcParaBase.startBlock), 0, product.calcPara.arry, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(crc16), 0, product.calcPara.arry, 4, 2);
            Buffer.BlockCopy(order.data, 0, product.calcPara.arry, 6, order.nums);
            product.calcPara.ArryToData();
        }
        private static void ResOrder_Call__(ProductDspd product, Order order, ref string message)
        {
        }
        private static void ResOrder_Idify_(ProductDspd product, Order order, ref string message)
        {
        }
        private static void ResOrder_Status(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            // The reply is accepted only when its length equals the marshalled StateDspd size.
            // Otherwise the byte count is logged in hex.
            int structSize = Marshal.SizeOf<StateDspd>(product.state);
            if (structSize == order.data.Length)
                product.state = (StateDspd)Converter.BytesToStruct(order.data, structSize, typeof(StateDspd));
            else
                message += "状态监控字节数：" + order.data.Length.ToString("X") + "\n";
        }
        private static void ResOrder_Mute__(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            if (order.nums != 1)
                return;
            product.StatusMute = order.data[0];
        }
        private static void ResOrder_Para__(ProductDspd product, Order order, ref string message)
        {
            // Splits the address into area number (offset / 12288) and offset within the area.
            // Example: offset 0x6010 gives area 2, offset 0x10.
            uint offset = (order.opAddr & ~0x00F00000u) - AddrPara_;
            byte no = (byte)(offset / 12288);
            offset %= 12288;
            if (order.opCode == (byte)OpCode.Read)
            {
                // In read/write mode, replies fill the per-area copy paraArry[no]. Otherwise they
                // fill the working area, except that the name3 offset fills the name list.
                if (product.isReadWrite)
                {
                    product.ParaArraySet(no);
                    byte[] dest = product.paraArry[no].arry;
                    // Out-of-range chunks are skipped, never truncated. The long cast avoids uint
                    // overflow in the sum.
                    if ((long)offset + order.data.Length <= dest.Length)
                        Array.Copy(order.data, 0, dest, offset, order.data.Length);
                }
                else
                {
                    if (offset != (uint)DspdParaArea.Table.name3.addres)
                    {
                        if ((long)offset + order.data.Length <= product.paraArea.arry.Length)
                            Array.Copy(order.data, 0, product.paraArea.arry, offset, order.data.Length);
                    }
                    else
                    {
                        if (order.data.Length >= DspdParaArea.Table.name3.length)
                        {
                            string tmp = System.Text.Encoding.UTF8.GetString(order.data, 0, DspdParaArea.Table.name3.length);
                            // Strips NUL, U+F8F5 and U+FFFD. U+FFFD comes from bytes that are not
                            // valid UTF-8, so blank flash shows as an empty name.
                            tmp = System.Text.RegularExpressions.Regex.Replace(tmp, "(\\0|\uF8F5|\uFFFD)", "");
                            product.paraName[no] = tmp;
                        }
                        // The two bytes after the name hold that area's CRC, read by
                        // NewPackStorageAreaNameRead.
                        if (order.data.Length >= DspdParaArea.Table.name3.length + 2)
                            product.paraPcrc[no] = BitConverter.ToUInt16(order.data, DspdParaArea.Table.name3.length);

                    }
                }
            }
        }
        private static void ResOrder_Cache_(ProductDspd product, Order order, ref string message)
        {
            uint offset = (order.opAddr & ~0x00F00000u) - AddrCache;
            if (order.opCode == (byte)OpCode.Read)
            {
                // Rejects missing data, a declared count larger than the payload, and writes past
                // the cache end.
                if (order.data == null || order.nums > order.data.Length
                    || (long)offset + order.nums > product.paraArea.cache.Length)
                    return;
                Buffer.BlockCopy(order.data, 0, product.paraArea.cache, (int)offset, order.nums);
            }
        }
        private static void ResOrder_SDPSW_(ProductDspd product, Order order, ref string message)
        {
            if (order.opCode != (byte)OpCode.Read)
                return;
            if (order.nums != 1)
                return;
            product.StatusPower = order.data[0];
        }
        private static void ResOrder_Alias_(ProductDspd product, Order order, ref string message)
        {
            uint offset = (order.opAddr & ~0x00F00000u) - AddrAlias;
            if (order.opCode != (byte)OpCode.Read)
                return;
            // Only an exact alias1 read updates the alias. A change raises M_PRODUCT_IDENT so the
            // views refresh the name.
            if (offset == (uint)AlisAreaDspd.Table.alias1.addres && order.nums == AlisAreaDspd.Table.alias1.length)
            {
                string alias1 = System.Text.Encoding.UTF8.GetString(order.data).Replace("\0", "");
                if (product.alisArea.Alias1 != alias1)
                {
                    product.alisArea.Alias1 = alias1;
                    OneValueMessage<ProductBase> msg = new OneValueMessage<ProductBase>(product);
                    product.MessageEvent?.Invoke(new P2P(MsgSource.Product), MSG_TYPE.M_PRODUCT_IDENT, msg);
                }
            }
            if (offset == (uint)AlisAreaDspd.Table.keydir.addres && order.nums == AlisAreaDspd.Table.keydir.length)
            {
                product.alisArea.keyDir = order.data[0];
            }
        }
        /// <summary>
        /// Routes a reply to its area handler. Unknown addresses append a "not handled" line to
        /// message. Save, reset, call, identify, ADAU, delay and MCU replies are accepted silently.
        /// </summary>
        public static void ResOrder(ProductDspd product, Order order, ref string message)
        {
            uint offset = (order.opAddr & ~0x00F00000u);
            if (offset == AddrIdent1)
            {
                ResOrder_Ident1(product, order, ref message);
            }
            else if (offset == AddrSerial)
            {
                ResOrder_Serial(product, order, ref message);
            }
            else if (offset == AddrIdent2)
            {
                ResOrder_Ident2(product, order, ref message);
            }
            else if (offset == AddrBuild_)
            {
                ResOrder_Build_(product, order, ref message);
            }
            else if (offset == AddrCalc__)
            {
                ResOrder_Calc__(product, order, ref message);
            }
            else if (offset == AddrStatus)
            {
                ResOrder_Status(product, order, ref message);
            }
            else if (offset == AddrMute__)
            {
                ResOrder_Mute__(product, order, ref message);
            }
            else if (offset >= AddrPara_ && offset < AddrPara_ + 61440)
            {
                ResOrder_Para__(product, order, ref message);
            }
            else if (offset >= AddrCache && offset < AddrCache + 1536)
            {
                ResOrder_Cache_(product, order, ref message);
            }
            else if (offset == AddrSave_)
            {

            }
            else if (offset == AddrReset)
            {

            }
            else if (offset == AddrCall_)
            {

            }
            else if (offset == AddrIdify)
            {

            }
            else if (offset == AddrADAU_)
            {

            }
            else if (offset == AddrSDPSW)
            {
                ResOrder_SDPSW_(product, order, ref message);
            }
            else if (offset == AddrDelay)
            {

            }
            else if (offset >= AddrAlias && offset < AddrAlias + AlisAreaDspd.Size)
            {
                ResOrder_Alias_(product, order, ref message);
            }
            else if (offset >= AddrAvr__ && offset < AddrAvr__ + 1024 * 64)
            {

            }
            else if (offset >= Addr32F__ && offset < Addr32F__ + 1024 * 256)
            {

            }
            else
            {
                message += "Addr: 0x" + offset.ToString("X") + "未处理\n";
            }
        }
        #endregion

        #region AskOrder
        /// <summary>
        /// Simulator answers. Each handler builds the reply order and appends one log line. A reply
        /// with nums left at 0 signals rejection.
        /// </summary>
        private static Order AskOrder_Ident1(ProductDspd product, Order order, ref string message)
        {
            string hint = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 50)
            {
                hint = string.Format("Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums == 50)
                    {
                        ret.nums = order.nums;
                        ret.data = new byte[ret.nums];
                        byte[] ascBytes = System.Text.Encoding.UTF8.GetBytes(product.Ident1);
                        // Copies at most 50 bytes; the rest of the reply stays zero.
                        int length = ascBytes.Length < ret.nums ? ascBytes.Length : ret.nums;
                        Buffer.BlockCopy(ascBytes, 0, ret.data, 0, length);
                    }
                    break;
                case OpCode.Writ:
                    if (order.nums == 50)
                    {
                        ret.nums = order.nums;
                        product.Ident1 = System.Text.Encoding.ASCII.GetString(order.data).Replace("\0", "");
                    }
                    break;
                default:
                    hint += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Ident1 {1}\n", (OpCode)order.opCode, hint);
            return ret;
        }
        private static Order AskOrder_Serial(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 16)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums == 16)
                    {
                        ret.nums = order.nums;
                        ret.data = new byte[ret.nums];
                        Buffer.BlockCopy(product.snArray, 0, ret.data, 0, ret.nums);
                    }
                    break;
                case OpCode.Writ:
                    if (order.nums == 16)
                    {
                        ret.nums = order.nums;
                        product.SnSet(order.data);
                    }
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.SN {1}\n", (OpCode)order.opCode, info);
            return ret;
        }
        private static Order AskOrder_Ident2(ProductDspd product, Order order, ref string message)
        {
            string hint = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 50)
            {
                hint = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums == 50)
                    {
                        ret.nums = order.nums;
                        ret.data = new byte[ret.nums];
                        byte[] ascBytes = System.Text.Encoding.UTF8.GetBytes(product.Ident2);
                        int length = ascBytes.Length < ret.nums ? ascBytes.Length : ret.nums;
                        Buffer.BlockCopy(ascBytes, 0, ret.data, 0, length);
                    }
                    break;
                case OpCode.Writ:
                    if (order.nums == 50)
                    {
                        ret.nums = order.nums;
                        product.Ident2 = System.Text.Encoding.ASCII.GetString(order.data).Replace("\0", "");
                    }
                    break;
                default:
                    hint += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Ident2 {1}\n", (OpCode)order.opCode, hint);
            return ret;
        }
        private static Order AskOrder_Build_(ProductDspd product, Order order, ref string message)
        {
            string hint = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 128)
            {
                hint = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums == 128)
                    {
                        ret.nums = order.nums;
                        ret.data = new byte[ret.nums];
                        byte[] ascBytes = System.Text.Encoding.UTF8.GetBytes(product.Build.build);
                        int length = ascBytes.Length < ret.nums ? ascBytes.Length : ret.nums;
                        Buffer.BlockCopy(ascBytes, 0, ret.data, 0, length);
                    }
                    break;
                default:
                    hint += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.BuildString {1}\n", (OpCode)order.opCode, hint);
            return ret;
        }
        private static Order AskOrder_Calc__(ProductDspd product, Order order, ref string message)
        {
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - AddrCalc__;
            // Offsets are relative to calc data, which starts at byte 6 of the local array, so the
            // limit is Size - 6.
            if (offset + order.nums > CalcParaDspd.Size - 6)
                msg = "Error:Over ";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (offset + order.nums <= CalcParaDspd.Size - 6)
                    {
                        ret.nums = (ushort)order.nums;
                        ret.data = new byte[ret.nums];
                        Buffer.BlockCopy(product.calcPara.arry, 6 + (int)offset, ret.data, 0, ret.nums);
                    }
                    break;
                case OpCode.Writ:
                    if (offset + order.nums <= CalcParaDspd.Size - 6)
                    {
                        ret.nums = (ushort)order.nums;
                        Buffer.BlockCopy(order.data, 0, product.calcPara.arry, 6 + (int)offset, ret.nums);
                        product.calcPara.ArryToDataNoCheck();
                    }
                    break;
                default:
                    msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.CalcPara.0x{1:X4}.0x{2:X4} {3}\n", (OpCode)order.opCode
                , offset, order.nums, msg);
            return ret;
        }
        private static Order AskOrder_Status(ProductDspd product, Order order, ref string message)
        {
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - AddrStatus;
            // 28 is the status size used in NewPackStatus. Reads slice the marshalled StateDspd.
            if (offset + order.nums > 28)
                msg = string.Format(" Error:num=0x{0:X4}", order.nums);
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (offset + order.nums <= 28)
                    {
                        ret.nums = (ushort)order.nums;
                        ret.data = new byte[ret.nums];
                        Buffer.BlockCopy(Converter.StructToBytes(product.state), (int)offset, ret.data, 0, ret.nums);
                    }
                    break;
                default:
                    msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Status.0x{1:X4}.0x{2:X4} {3}\n", (OpCode)order.opCode, offset
                , order.nums, msg);
            return ret;
        }
        private static Order AskOrder_Mute__(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 1)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums == 1)
                    {
                        ret.nums = order.nums;
                        ret.data = new byte[ret.nums];
                        ret.data[0] = product.StatusMute;
                    }
                    break;
                case OpCode.Writ:
                    if (order.nums == 1)
                    {
                        ret.nums = order.nums;
                        product.StatusMute = order.data[0];
                    }
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.RemoteMute {1}\n", (OpCode)order.opCode, info);
            return ret;
        }
        private static Order AskOrder_Para__(ProductDspd product, Order order, ref string message)
        {
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - AddrPara_;
            byte no = (byte)(offset / 12288);
            offset %= 12288;
            if (offset + order.nums > DspdParaArea.Size)
                msg = "Error:Over ";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    // Reads are limited to 2048 bytes, writes to 256, and writes only to area 4.
                    if (order.nums > 2048)
                    {
                        msg = "Error:num too large ";
                        break;
                    }
                    if (offset + order.nums > DspdParaArea.Size)
                        break;
                    ret.nums = (ushort)order.nums;
                    ret.data = new byte[ret.nums];
                    Buffer.BlockCopy(product.paraArry[no].arry, (int)offset, ret.data, 0, ret.nums);
                    break;
                case OpCode.Writ:
                    if (order.nums > 256)
                    {
                        msg = "Error:num too large ";
                        break;
                    }
                    if (offset + order.nums > DspdParaArea.Size)
                        break;
                    if (no != 4)
                    {
                        msg = string.Format("Error:no={0} ", no);
                        break;
                    }
                    ret.nums = (ushort)order.nums;
                    Buffer.BlockCopy(order.data, 0, product.paraArry[no].arry, (int)offset, ret.nums);
                    break;
                // The CRC reply holds the low 2 bytes (little-endian) of the CRC16-1021 over the
                // requested range of that area.
                case OpCode.RCRC:
                    if (offset + order.nums <= DspdParaArea.Size)
                    {
                        ret.nums = (ushort)order.nums;
                        ret.data = new byte[2];
                        Buffer.BlockCopy(BitConverter.GetBytes((uint)CRC.CRC16_1021(0, product.paraArry[no].arry, (int)offset, order.nums)),
                            0, ret.data, 0, 2);
                    }
                    break;
                default:
                    msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.StorageArea[{1}].0x{2:X4}.0x{3:X4} {4}\n", (OpCode)order.opCode,
                no, offset, order.nums, msg);
            return ret;
        }
        private static Order AskOrder_Cache_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - AddrCache;
            // starAddr turns a cache offset into a parameter-area address, so it can be matched
            // against block Addr values.
            uint starAddr = (uint)(offset + DspdParaArea.Table.para.addres);
            if (offset + order.nums > (ushort)DspdParaArea.Table.para.length)
                msg = "Error:Over ";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (offset + order.nums > (ushort)DspdParaArea.Table.para.length)
                        break;
                    ret.nums = (ushort)order.nums;
                    ret.data = new byte[ret.nums];
                    Buffer.BlockCopy(product.paraArea.cache, (int)offset, ret.data, 0, ret.nums);
                    break;
                case OpCode.Writ:
                    if (order.nums > 256)
                    {
                        msg += "Error:num too large ";
                        break;
                    }
                    if (offset + order.nums > (ushort)DspdParaArea.Table.para.length)
                        break;
                    ret.nums = (ushort)order.nums;
                    Buffer.BlockCopy(order.data, 0, product.paraArea.cache, (int)offset, ret.nums);
                    // After storing the write, the handler finds which block it touched, decodes
                    // it for the log and returns at the first match. The search order is input
                    // gains, input filters, output blocks, then mixers.
                    ModePara modePara = product.paraArea.modePara;
                    for (int i = 0; i < modePara.CountIntMid; i++)
                    {
                        GainBass InGain = modePara.IntPutPart[i].gain;
                        int gainAddr = InGain.Addr;
                        int gainendAddr = gainAddr + InGain.Length;
                        if (starAddr >= gainAddr && starAddr < gainendAddr)
                        {
                            // Gain block layout, 11 bytes: +1 gain as float, +5 delay as float
                            // seconds, +9 mute byte, +10 phase byte. Writes of exactly those
                            // fields are decoded on their own.
                            if (starAddr == gainAddr && order.nums == 11)
                            {
                                byte[] temp = new byte[InGain.Length];
                                Array.Copy(product.paraArea.cache, gainAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                if (InGain.ArryToData(temp))
                                    info += InGain.ToString();
                                else
                                    msg += InGain.Error;
                            }
                            else if (starAddr == gainAddr + 1 && order.nums == 4)
                            {
                                InGain.gain = BitConverter.ToSingle(order.data, 0);
                                info += string.Format(".gain={0:F2}dB", InGain.gain);
                            }
                            else if (starAddr == gainAddr + 5 && order.nums == 4)
                            {
                                InGain.delay = BitConverter.ToSingle(order.data, 0);
                                info += string.Format(".delay={0:F2}mS", InGain.delay * 1000f);
                            }
                            else if (starAddr == gainAddr + 9 && order.nums == 1)
                            {
                                InGain.mute = order.data[0];
                                info += string.Format(".mute={0}", InGain.mute);
                            }
                            else if (starAddr == gainAddr + 10 && order.nums == 1)
                            {
                                InGain.phase = order.data[0];
                                info += string.Format(".phase={0}", InGain.phase);
                            }
                            else
                            {
                                msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                , starAddr, order.nums, gainAddr, InGain.Length);
                            }
                            ret.nums = (ushort)order.nums;
                            message += string.Format("{0}.Cache.inpart[{1}].gain{2} {3}\n", (OpCode)order.opCode, i, info, msg);
                            return ret;
                        }
                        for (int k = 0; k < modePara.IntPutPart[i].CountFt; k++)
                        {
                            FilterIIR filter = modePara.IntPutPart[i].FtArryIIR[k];
                            int filterAddr = filter.Addr;
                            int filterendAddr = filterAddr + 20;
                            if (starAddr >= filterAddr && starAddr < filterendAddr)
                            {
                                // A block write must end at the block end and cover either all of
                                // it or all but its first byte. Example: a filter is 20 bytes, so
                                // 20 from Addr or 19 from Addr+1.
                                if ((starAddr + order.nums) != filterendAddr
                                    || (order.nums != 20 && order.nums != 19))
                                {
                                    msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                        , starAddr, order.nums, filterAddr, 20);
                                }
                                else
                                {
                                    byte[] temp = new byte[20];
                                    Array.Copy(product.paraArea.cache, filterAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    if (filter.ArryToData(temp))
                                        info = filter.ToString();
                                    else
                                        msg = filter.Error;
                                    ret.nums = (ushort)order.nums;
                                }
                                message += string.Format("{0}.Cache.inpart[{1}].PEQ[{2}] {3} {4}\n", (OpCode)order.opCode, i, k, info, msg);
                                return ret;
                            }
                        }
                    }
                    for (int i = 0; i < modePara.CountOutPut; i++)
                    {
                        GainBass OutGain = modePara.OutPutPart[i].gain;
                        int gainAddr = OutGain.Addr;
                        int gainendAddr = gainAddr + OutGain.Length;
                        if (starAddr >= gainAddr && starAddr < gainendAddr)
                        {
                            if (starAddr == gainAddr && order.nums == 11)
                            {
                                byte[] temp = new byte[OutGain.Length];
                                Array.Copy(product.paraArea.cache, gainAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                if (OutGain.ArryToData(temp))
                                    info = OutGain.ToString();
                                else
                                    msg = OutGain.Error;
                            }
                            else if (starAddr == gainAddr + 1 && order.nums == 4)
                            {
                                OutGain.gain = BitConverter.ToSingle(order.data, 0);
                                info += string.Format(".gain={0:F2}dB", OutGain.gain);
                            }
                            else if (starAddr == gainAddr + 5 && order.nums == 4)
                            {
                                OutGain.delay = BitConverter.ToSingle(order.data, 0);
                                info += string.Format(".delay={0:F2}mS", OutGain.delay * 1000);
                            }
                            else if (starAddr == gainAddr + 9 && order.nums == 1)
                            {
                                OutGain.mute = order.data[0];
                                info += string.Format(".mute={0}", OutGain.mute);
                            }
                            else if (starAddr == gainAddr + 10 && order.nums == 1)
                            {
                                OutGain.phase = order.data[0];
                                info += string.Format(".phase={0}", OutGain.phase);
                            }
                            else
                            {
                                msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                , starAddr, order.nums, gainAddr, 20);
                            }
                            ret.nums = (ushort)order.nums;
                            message += string.Format("{0}.Cache.outpart[{1}].gain{2} {3}\n", (OpCode)order.opCode, i, info, msg);
                            return ret;
                        }
                        for (int k = 0; k < modePara.OutPutPart[i].CountFt; k++)
                        {
                            FilterIIR filter = modePara.OutPutPart[i].FtArryIIR[k];
                            int filterAddr = filter.Addr;
                            int filterendAddr = filterAddr + 20;
                            if (starAddr >= filterAddr && starAddr < filterendAddr)
                            {
                                if ((starAddr + order.nums) != filterendAddr
                                    || (order.nums != 20 && order.nums != 19))
                                {
                                    msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                        , starAddr, order.nums, filterAddr, 20);
                                }
                                else
                                {
                                    byte[] temp = new byte[20];
                                    Array.Copy(product.paraArea.cache, filterAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    if (filter.ArryToData(temp))
                                        info = filter.ToString();
                                    else
                                        msg = filter.Error;
                                    ret.nums = (ushort)order.nums;
                                }
                                message += string.Format("{0}.Cache.outpart[{1}].PEQ[{2}] {3} {4}\n", (OpCode)order.opCode, i, k, info, msg);
                                return ret;
                            }
                        }
                        for (int k = 0; k < 2; k++)
                        {
                            FilterHLCBass highlow = modePara.OutPutPart[i].FtArryHL[k];
                            int highlowAddr = highlow.Addr;
                            int highlowendAddr = highlowAddr + highlow.Length;
                            if (starAddr >= highlowAddr && starAddr < highlowendAddr)
                            {
                                if ((starAddr + order.nums) != highlowendAddr
                                    || (order.nums != highlow.Length && order.nums != highlow.Length - 1))
                                {
                                    msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                        , starAddr, order.nums, highlowAddr, highlow.Length);
                                }
                                else
                                {
                                    byte[] temp = new byte[highlow.Length];
                                    Array.Copy(product.paraArea.cache, highlowAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    if (highlow.ArryToData(temp))
                                        info = highlow.ToString();
                                    else
                                        msg = highlow.Error;
                                    ret.nums = (ushort)order.nums;
                                }
                                message += string.Format("{0}.Cache.outpart[{1}].HLC[{2}] {3} {4}\n", (OpCode)order.opCode, i, k, info, msg);
                                return ret;
                            }
                        }
                        if (modePara.OutPutPart[i].rmsl != null)
                        {
                            LimiterRms rmsl = modePara.OutPutPart[i].rmsl;
                            int rmslAddr = rmsl.Addr;
                            int rmslendAddr = rmslAddr + 18;
                            if (starAddr >= rmslAddr && starAddr < rmslendAddr)
                            {
                                if ((starAddr + order.nums) != rmslendAddr
                                    || (order.nums != 18 && order.nums != 17))
                                {
                                    msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                        , starAddr, order.nums, rmslAddr, 18);
                                }
                                else
                                {
                                    byte[] temp = new byte[18];
                                    Array.Copy(product.paraArea.cache, rmslAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    if (rmsl.ArryToData(temp))
                                        info = rmsl.ToString();
                                    else
                                        msg = rmsl.Error;
                                    ret.nums = (ushort)order.nums;
                                }
                                message += string.Format("{0}.Cache.outpart[{1}].RMSL {2} {3}\n", (OpCode)order.opCode, i, info, msg);
                                return ret;
                            }
                        }
                        if (modePara.OutPutPart[i].FtArryRms != null)
                        {
                            for (int k = 0; k < 2; k++)
                            {
                                FilterIIR filterRms = modePara.OutPutPart[i].FtArryRms[k];
                                int filterRmsAddr = filterRms.Addr;
                                int filterRmsendAddr = filterRmsAddr + 20;
                                if (starAddr >= filterRmsAddr && starAddr < filterRmsendAddr)
                                {
                                    if ((starAddr + order.nums) != filterRmsendAddr
                                        || (order.nums != 20 && order.nums != 19))
                                    {
                                        msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                            , starAddr, order.nums, filterRmsAddr, 20);
                                    }
                                    else
                                    {
                                        byte[] temp = new byte[20];
                                        Array.Copy(product.paraArea.cache, filterRmsAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                        if (filterRms.ArryToData(temp))
                                            info = filterRms.ToString();
                                        else
                                            msg = filterRms.Error;
                                        ret.nums = (ushort)order.nums;
                                    }
                                    message += string.Format("{0}.Cache.outpart[{1}].FilterRms[{2}] {3} {4}\n", (OpCode)order.opCode, i, k, info, msg);
                                    return ret;
                                }
                            }
                        }
                        if (modePara.OutPutPart[i].peak != null)
                        {
                            LimiterPeak peak = modePara.OutPutPart[i].peak;
                            int peakAddr = peak.Addr;
                            int peakendAddr = peakAddr + 14;
                            if (starAddr >= peakAddr && starAddr < peakendAddr)
                            {
                                if ((starAddr + order.nums) != peakendAddr
                                    || (order.nums != 14 && order.nums != 13))
                                {
                                    msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                        , starAddr, order.nums, peakAddr, 14);
                                }
                                else
                                {
                                    byte[] temp = new byte[14];
                                    Array.Copy(product.paraArea.cache, peakAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    if (peak.ArryToData(temp))
                                        info = peak.ToString();
                                    else
                                        msg = peak.Error;
                                    ret.nums = (ushort)order.nums;
                                }
                                message += string.Format("{0}.Cache.outpart[{1}].Peak {2} {3}\n", (OpCode)order.opCode, i, info, msg);
                                return ret;
                            }
                        }
                        if (modePara.OutPutPart[i].damp != null)
                        {
                            Damp damp = modePara.OutPutPart[i].damp;
                            int dampAddr = damp.Addr;
                            int dampendAddr = dampAddr + 6;
                            if (starAddr >= dampAddr && starAddr < dampendAddr)
                            {
                                if ((starAddr + order.nums) != dampendAddr
                                    || (order.nums != 6 && order.nums != 5))
                                {
                                    msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                        , starAddr, order.nums, dampAddr, 6);
                                }
                                byte[] temp = new byte[6];
                                Array.Copy(product.paraArea.cache, dampAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                if (damp.ArryToData(temp))
                                    info = damp.ToString();
                                else
                                    msg = damp.Error;
                                ret.nums = (ushort)order.nums;
                                message += string.Format("{0}.Cache.outpart[{1}].Damp {2} {3}\n", (OpCode)order.opCode, i, info, msg);
                                return ret;
                            }
                        }
                    }
                    if (modePara.mixer is MixerAB mixerAB)
                    {
                        int mixerABAddr = mixerAB.Addr;
                        int mixerABendAddr = mixerABAddr + mixerAB.Length;
                        if (starAddr >= mixerABAddr && starAddr < mixerABendAddr)
                        {
                            if ((starAddr + order.nums) != mixerABendAddr
                                || (order.nums != mixerAB.Length))
                            {
                                msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                    , starAddr, order.nums, mixerABAddr, mixerAB.Length);
                            }
                            if (mixerAB.ArryToData(order.data))
                                info = mixerAB.ToString();
                            else
                                msg = mixerAB.Error;
                            ret.nums = (ushort)order.nums;
                            message += string.Format("{0}.Cache.MixerAB {1} {2}\n", (OpCode)order.opCode, info, msg);
                            return ret;
                        }
                    }
                    if (modePara.mixer is MixerNM mixerNM)
                    {
                        // The mixer cells start one byte after Addr and are 6 bytes each. Example:
                        // starAddr = mixerAddr + 12 is cell 2.
                        int mixerAddr = mixerNM.Addr + 1;
                        int mixerendAddr = mixerAddr + mixerNM.Length;
                        if (starAddr >= mixerAddr && starAddr < mixerendAddr)
                        {
                            message += " MixerNxM";
                            uint start = (uint)(starAddr - mixerAddr);
                            if ((starAddr + order.nums) > mixerendAddr
                                || start % 6 != 0 || order.nums != 6)
                            {
                                msg = string.Format("Error: .0x{0:X4}.0x{1:X4} (.0x{2:X4}.0x{3:X4})"
                                    , starAddr, order.nums, mixerAddr, 6);
                            }
                            else
                            {
                                start /= 6;
                                MixerIn mixerInfo = mixerNM.mixer[start];
                                if (mixerInfo.ArrayToData(order.data))
                                    info = mixerInfo.ToString();
                                else
                                    msg = mixerInfo.Error;
                                ret.nums = (ushort)order.nums;
                            }
                            message += string.Format("{0}.Cache.Mixer[{1}] {2} {3}\n", (OpCode)order.opCode, start, info, msg);
                            return ret;
                        }
                    }
                    break;
                case OpCode.RCRC:
                    if (order.nums + offset <= (ushort)DspdParaArea.Table.para.length)
                    {
                        ret.nums = (ushort)order.nums;
                        ret.data = new byte[2];
                        Buffer.BlockCopy(BitConverter.GetBytes((uint)CRC.CRC16_1021(0, product.paraArea.cache, (int)offset, order.nums)),
                            0, ret.data, 0, 2);
                    }
                    break;
                default:
                    msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Cache.0x{1:X4}.0x{2:X4} {3}\n", (OpCode)order.opCode
                , offset, order.nums, msg);
            return ret;
        }
        private static Order AskOrder_Avr___(ProductDspd product, Order order, ref string message)
        {
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - AddrAvr__;
            message += string.Format("{0}.Mcu.0x{1:X4}.0x{2:X4} {3}\n", (OpCode)order.opCode
                , offset, order.nums, msg);
            return ret;
        }

        private static Order AskOrder_32F___(ProductDspd product, Order order, ref string message)
        {
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - Addr32F__;
            message += string.Format("{0}.Mcu.0x{1:X4}.0x{2:X4} {3}\n", (OpCode)order.opCode
                , offset, order.nums, msg);
            return ret;
        }

        /// <summary>
        /// Preset block command. data[0] is the preset, 0..3. data[1] = 0 swaps that preset with
        /// slot ParaMaxSize, and 1 copies the preset into that slot.
        /// </summary>
        private static Order AskOrder_Save__(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 2)
                msg = string.Format("Error:num=0x{0:X4} ", order.nums);
            if (order.opCode == (byte)OpCode.Writ)
            {
                int preset = order.data[0];
                if (order.nums == 2)
                {
                    if (preset >= 4)
                    {
                        msg += string.Format("Error: preset={0} ", order.data[0]);
                    }
                    else if (order.data[1] == 0)
                    {
                        ret.nums = order.nums;
                        info = string.Format("SWAP 4<=>{0}", preset);
                        byte[] temp = new byte[DspdParaArea.Size];
                        Array.Copy(product.paraArry[preset].arry, temp, DspdParaArea.Size);
                        Array.Copy(product.paraArry[ProductDspd.ParaMaxSize].arry, product.paraArry[preset].arry, DspdParaArea.Size);
                        Array.Copy(temp, product.paraArry[ProductDspd.ParaMaxSize].arry, DspdParaArea.Size);
                    }
                    else if (order.data[1] == 1)
                    {
                        ret.nums = order.nums;
                        info = string.Format("COPY 4 =>{0}", preset);
                        byte[] src = product.paraArry[preset].arry;
                        byte[] des = product.paraArry[ProductDspd.ParaMaxSize].arry;
                        Array.Copy(src, des, DspdParaArea.Size);
                    }
                    else
                    {
                        msg += string.Format("Error:({0}{1}) ", preset, order.data[1]);
                    }
                }
            }
            else
            {
                msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
            message += string.Format("{0}.PresetBlock {1} {2}\n", (OpCode)order.opCode, info, msg);
            return ret;
        }
        private static Order AskOrder_Reset_(ProductDspd product, Order order, ref string message)
        {
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            message += string.Format("{0}.Reset\n", (OpCode)order.opCode);
            return ret;
        }
        /// <summary>
        /// Loads preset 0..3 into the working area and cache, and updates state.preset only if
        /// ArryToData returns null. Otherwise it replies with 0 bytes and logs the error.
        /// </summary>
        private static Order AskOrder_Call__(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 2)
                msg = string.Format("Error:num=0x{0:X4} ", order.nums);
            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.nums == 2)
                {
                    if (order.data[0] >= 4)
                    {
                        msg += string.Format("Error: preset={0} ", order.data[0]);
                    }
                    else
                    {
                        byte preset = order.data[0];
                        Buffer.BlockCopy(product.paraArry[preset].arry, 0, product.paraArea.arry, 0, DspdParaArea.Size);
                        Buffer.BlockCopy(product.paraArea.arry, DspdParaArea.Table.para.addres
                            , product.paraArea.cache, 0, DspdParaArea.Table.para.length);
                        string retMsg = product.paraArea.ArryToData();
                        if (retMsg == null)
                        {
                            ret.nums = order.nums;
                            product.state.preset = preset;
                            info = string.Format("[{0}]", order.data[0]);
                        }
                        else
                        {
                            ret.nums = 0;
                            msg += retMsg;
                        }
                    }
                }
            }
            else
            {
                msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
            message += string.Format("{0}.Call Preset {1} {2}\n", (OpCode)order.opCode, info, msg);
            return ret;
        }
        private static Order AskOrder_Idify_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 1)
                msg = string.Format("Error:num=0x{0:X4} ", order.nums);
            if (order.opCode == (byte)OpCode.Writ)
            {
                ret.nums = order.nums;
                info += string.Format("{0:X2}", order.data[0]);
            }
            else
            {
                msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
            message += string.Format("{0}.Idify {1} {2}\n", (OpCode)order.opCode, info, msg);
            return ret;
        }
        private static Order AskOrder_SDPSW_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            if (order.nums != 1)
            {
                msg = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Writ:
                    if (order.nums == 1)
                    {
                        ret.nums = order.nums;
                        product.StatusPower = order.data[0];
                        info = string.Format("{0}", product.StatusPower);
                    }
                    break;
                case OpCode.Read:
                    if (order.nums == 1)
                    {
                        ret.nums = order.nums;
                        ret.data = new byte[1];
                        ret.data[0] = product.StatusPower;
                    }
                    break;
                default:
                    msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.SDPWS \n", (OpCode)order.opCode, info, msg);
            return ret;
        }
        private static Order AskOrder_Inter_(ProductDspd product, Order order, ref string message)
        {
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            message += string.Format("{0}.AddrInterface \n", (OpCode)order.opCode);
            return ret;
        }
        /// <summary>
        /// Decodes safe-load records for the log. Only the first record's address picks the
        /// function, and the first match returns.
        /// </summary>
        private static Order AskOrder_SafeL_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;

            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.nums % 6 != 0)
                {
                    msg = string.Format(" Error:(num % 6) != 0, num=0x{0:X4}", order.nums);
                }
                else
                {
                    int num = order.nums / 6;
                    ushort[] address = new ushort[num];
                    uint[] valueFix = new uint[num];
                    for (int i = 0; i < num; i++)
                    {
                        address[i] = BitConverter.ToUInt16(order.data, i * 6);
                        valueFix[i] = BitConverter.ToUInt32(order.data, 2 + i * 6);
                        // Values are 28-bit two's complement. Bit 27 is sign-extended into the top
                        // 4 bits, so 0x0F800000 becomes 0xFF800000.
                        if ((valueFix[i]&0x08000000) != 0)
                        {
                            valueFix[i] |= 0xF0000000;
                        }
                    }
                    ushort safeAddr = address[0];
                    ModePara modePara = product.paraArea.modePara;
                    for (int i = 0; i < modePara.CountIntMid; i++)
                    {

                        FuncName funcName = FuncName.IntputGain;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            int valFix = (int)valueFix[0];
                            // 5.23 fixed point: 2^23 is 1.0. Example: 0x400000 gives 20·log10(0.5)
                            // ≈ -6.02 dB, and a negative value is shown as 180° phase.
                            double valFtmp = 20f * Math.Log10(Math.Abs(valFix) / Math.Pow(2, 23));
                            info = string.Format(".gain={0:F5}dB .phase={1}°", valFtmp, valFix >= 0 ? "0" : "180");
                            message += string.Format("{0}.SafeLoad.inpart[{1}]{2} {3}\n",
                                (OpCode)order.opCode, i, info, msg);
                            ret.nums = order.nums;
                            return ret;
                        }

                        funcName = FuncName.IntputDelay;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            // The delay field counts 48 per millisecond, after subtracting 1.
                            // Example: 49 gives 1.00 mS.
                            double tmp = (valueFix[0] - 1) / 48.0;
                            message += string.Format("{0}.SafeLoad.inpart[{1}].delay={2:F2}mS {3}\n",
                                (OpCode)order.opCode, i, tmp, msg);
                            ret.nums = order.nums;
                            return ret;
                        }

                        funcName = FuncName.IntputPEQ;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        // The index difference is taken modulo 2^16. Any address below the PEQ
                        // start wraps to a large value and fails the count check.
                        safeAddr = (ushort)(address[0] - safeAddr);
                        int count = safeAddr / 5;
                        if ((safeAddr % 5 == 0) && (count < modePara.IntPutPart[i].CountFt)
                            && (address.Length == 5))
                        {
                            for (int j = 0; j < 5; j++)
                            {
                                double tmp = valueFix[j] / Math.Pow(2, 23);
                                info += string.Format("{0:F10} ", tmp);
                            }
                            message += string.Format("{0}.SafeLoad.inpart[{1}].PEQ[{2}] {3} {4}\n",
                                (OpCode)order.opCode, i, count, info, msg);
                            ret.nums = order.nums;
                            return ret;
                        }
                    }
                    for (int i = 0; i < modePara.CountOutPut; i++)
                    {

                        FuncName funcName = FuncName.OutputGain;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            int valFix = (int)valueFix[0];
                            double valFtmp = 20f * Math.Log10(Math.Abs(valFix) / Math.Pow(2, 23));
                            info = string.Format(".gain={0:F5}dB .phase={1}°", valFtmp, valFix >= 0 ? "0" : "180");
                            message += string.Format("{0}.SafeLoad.outpart[{1}]{2} {3}\n",
                                (OpCode)order.opCode, i, info, msg);
                            ret.nums = order.nums;
                            return ret;
                        }

                        funcName = FuncName.OutputDelay;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            double tmp = (valueFix[0] - 1) / 48.0;
                            message += string.Format("{0}.SafeLoad.outpart[{1}].delay={2:F2}mS {3}\n",
                                (OpCode)order.opCode, i, tmp, msg);
                            ret.nums = order.nums;
                            return ret;
                        }

                        funcName = FuncName.OutputPEQ;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        safeAddr = (ushort)(address[0] - safeAddr);
                        int count = safeAddr / 5;
                        if ((safeAddr % 5 == 0) && (count < modePara.OutPutPart[i].CountFt)
                            && (address.Length == 5))
                        {
                            for (int j = 0; j < 5; j++)
                            {
                                double tmp = valueFix[j] / Math.Pow(2, 23);
                                info += string.Format("{0:F10} ", tmp);
                            }
                            message += string.Format("{0}.SafeLoad.outpart[{1}].PEQ[{2}] {3} {4}\n",
                                (OpCode)order.opCode, i, count, info, msg);
                            ret.nums = order.nums;
                            return ret;
                        }

                        ushort safeAddrTmp = (ushort)product.paraArea.funcList.FindAddr(
                            FuncName.FRmsLimiterPowerR, i + 1);
                        ushort safeAddr2 = (ushort)product.paraArea.funcList.FindAddr(
                            FuncName.RmsLimiterPowerR, i + 1);
                        if (address[0] == safeAddrTmp || address[0] == safeAddr2)
                        {
                            if (address.Length == 5)
                            {
                                double tmp = valueFix[1] / Math.Pow(2, 23);
                                // Output 2 uses twice the scale before the power conversion.
                                if (i == 2)
                                    tmp *= 2;
                                // Shown power is (scale · k)^2, rounded, with one constant for
                                // each of the two variants. Example: a scale of 1.0 gives 52/107.
                                int PowerD = (int)(Math.Pow(tmp * 7.189429, 2) + 0.5);
                                int PowerL = (int)(Math.Pow(tmp * 10.35911, 2) + 0.5);
                                info += string.Format("Power(D/L)={0}/{1} attack={2} hold={3} release={4}",
                                    PowerD, PowerL, valueFix[2], valueFix[3], valueFix[4]);
                                message += string.Format("{0}.SafeLoad.outpart[{1}].Rmsl {2} {3}\n",
                                    (OpCode)order.opCode, i, info, msg);
                                ret.nums = order.nums;
                                return ret;
                            }
                        }
                        bool isGet = false;
                        string lvPEQ = "";
                        safeAddrTmp = (ushort)product.paraArea.funcList.FindAddr(
                            FuncName.FRmsLimiterAPEQ, i + 1);
                        safeAddr2 = (ushort)product.paraArea.funcList.FindAddr(
                            FuncName.FRmsLimiterBPEQ, i + 1);
                        if (address[0] == safeAddrTmp)
                        {
                            lvPEQ = "A[0]";
                            isGet = true;
                        }
                        if (address[0] == safeAddrTmp + 5)
                        {
                            lvPEQ = "A[1]";
                            isGet = true;
                        }
                        if (address[0] == safeAddr2)
                        {
                            lvPEQ = "B[0]";
                            isGet = true;
                        }
                        if (address[0] == safeAddr2 + 5)
                        {
                            lvPEQ = "B[1]";
                            isGet = true;
                        }
                        if (isGet)
                        {
                            for (int j = 0; j < 5; j++)
                            {
                                double tmp = valueFix[j] / Math.Pow(2, 23);
                                info += string.Format("{0:F10} ", tmp);
                            }
                            message += string.Format("{0}.SafeLoad.outpart[{1}].RmslPEQ{2} {3} {4}\n",
                                (OpCode)order.opCode, i, lvPEQ, info, msg);
                            ret.nums = order.nums;
                            return ret;
                        }

                        funcName = FuncName.PeakLimiterPowerR;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr && (address.Length == 4))
                        {
                            double tmp = valueFix[1] / Math.Pow(2, 23);
                            if (i == 2)
                                tmp *= 2;
                            int VoltD = (int)(tmp * 29.0438475 + 0.5);
                            int VoltL = (int)(tmp * 41 + 0.5);
                            info += string.Format("Volt(D/L)={0}/{1} hold={2} release={3}",
                                VoltD, VoltL, valueFix[2], valueFix[3]);
                            message += string.Format("{0}.SafeLoad.outpart[{1}].Peak {2} {3}\n",
                                (OpCode)order.opCode, i, info, msg);
                            ret.nums = order.nums;
                            return ret;
                        }
                        funcName = FuncName.Damp;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr && address.Length == 1)
                        {
                            // Damp value = fixed / 2^23 / -1.2, truncated to tenths. Example:
                            // -0x99999A (≈ -1.2) gives 1.0R.
                            int datatmp = (int)(valueFix[0] / Math.Pow(2, 23) / -1.2 * 10);
                            message += string.Format("{0}.SafeLoad.outpart[{1}].Damp {2:F1}R {3}\n",
                                (OpCode)order.opCode, i, datatmp / 10.0, msg);
                            ret.nums = order.nums;
                            return ret;
                        }
                    }
                    ret.nums = order.nums;
                }
            }
            else
            {
                msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
            message += string.Format("{0}.SafeLoad Unknown {1}\n", (OpCode)order.opCode, msg);
            return ret;
        }
        private static Order AskOrder_Delay_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;

            if (order.nums != 4)
            {
                msg = string.Format(" Error:num=0x{0:X4}", order.nums);
            }

            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.nums == 4)
                {
                    // Each delay is a 16-bit count at 48 per millisecond. Example: 96 gives 2.00
                    // mS.
                    info += " " + (BitConverter.ToUInt16(order.data, 0) / 48.0).ToString("F2") + "mS";
                    info += " " + (BitConverter.ToUInt16(order.data, 2) / 48.0).ToString("F2") + "mS";
                    ret.nums = order.nums;
                }
            }
            else
            {
                msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
            message += string.Format("{0}.InDelay(Outside) {1} {2}\n", (OpCode)order.opCode, info, msg);
            return ret;
        }
        private static Order AskOrder_Alias_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u) - AddrAlias;
            if (offset + order.nums > AlisAreaDspd.Size)
                msg = "Error:Over ";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Writ:
                    if (offset + order.nums <= AlisAreaDspd.Size)
                    {
                        ret.nums = (ushort)order.nums;
                        if (offset == AlisAreaDspd.Table.alias1.addres && order.nums == AlisAreaDspd.Table.alias1.length)
                                product.alisArea.Alias1 = System.Text.Encoding.ASCII.GetString(order.data).Replace("\0", "");
                        if (offset == AlisAreaDspd.Table.keydir.addres && order.nums == AlisAreaDspd.Table.keydir.length)
                            product.alisArea.keyDir = order.data[0];
                    }
                    break;
                case OpCode.Read:
                    if (offset + order.nums <= AlisAreaDspd.Size)
                    {
                        ret.nums = (ushort)order.nums;
                        ret.data = new byte[ret.nums];
                        Buffer.BlockCopy(product.alisArea.arry, (int)offset, ret.data, 0, ret.nums);
                    }
                    break;
                default:
                    msg += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Device.0x{1:X4}.0x{2:X4} {3} {4}\n", (OpCode)order.opCode, offset
                , order.nums, info, msg);
            return ret;
        }
        private static Order AskOrder_Other_(ProductDspd product, Order order, ref string message)
        {
            string msg = "";
            Order ret = new Order();
            ret.opCode = order.opCode;
            ret.opAddr = order.opAddr;
            uint offset = (order.opAddr & ~0x00F00000u);
            string info = string.Format("{0}.0x{1:X5}.0x{2:X4} 未处理\n", (OpCode)order.opCode, offset, order.nums);
            message += string.Format("{0} {1}\n", info, msg);
            return ret;
        }
        /// <summary>
        /// Routes an incoming command to its answer handler. Status matches a 28-byte range, while
        /// ResOrder matches only its start address. Unknown addresses get an empty reply and a "not
        /// handled" log line.
        /// </summary>
        public static Order AskOrder(ProductDspd product, Order order, ref string message)
        {
            uint offset = (order.opAddr & ~0x00F00000u);
            if (offset == AddrIdent1)
            {
                return AskOrder_Ident1(product, order, ref message);
            }
            if (offset == AddrSerial)
            {
                return AskOrder_Serial(product, order, ref message);
            }
            if (offset == AddrIdent2)
            {
                return AskOrder_Ident2(product, order, ref message);
            }
            if (offset == AddrBuild_)
            {
                return AskOrder_Build_(product, order, ref message);
            }
            if (offset == AddrCalc__)
            {
                return AskOrder_Calc__(product, order, ref message);
            }
            if (offset >= AddrStatus && offset < AddrStatus + 28)
            {
                return AskOrder_Status(product, order, ref message);
            }
            if (offset == AddrMute__)
            {
                return AskOrder_Mute__(product, order, ref message);
            }
            if (offset >= AddrPara_ && offset < AddrPara_ + 61440)
            {
                return AskOrder_Para__(product, order, ref message);
            }
            if (offset >= AddrCache && offset < AddrCache + 1536)
            {
                return AskOrder_Cache_(product, order, ref message);
            }
            if (offset >= AddrAvr__ && offset < AddrAvr__ + 1024 * 64)
            {
                return AskOrder_Avr___(product, order, ref message);
            }
            if (offset >= Addr32F__ && offset < Addr32F__ + 1024 * 256)
            {
                return AskOrder_32F___(product, order, ref message);
            }
            if (offset == AddrSave_)
            {
                return AskOrder_Save__(product, order, ref message);
            }
            if (offset == AddrReset)
            {
                return AskOrder_Reset_(product, order, ref message);
            }
            if (offset == AddrCall_)
            {
                return AskOrder_Call__(product, order, ref message);
            }
            if (offset == AddrIdify)
            {
                return AskOrder_Idify_(product, order, ref message);
            }
            if (offset == AddrSDPSW)
            {
                return AskOrder_SDPSW_(product, order, ref message);
            }
            if (offset == AddrInter)
            {
                return AskOrder_Inter_(product, order, ref message);
            }
            if (offset == AddrSafeL)
            {
                return AskOrder_SafeL_(product, order, ref message);
            }
            if (offset == AddrDelay)
            {
                return AskOrder_Delay_(product, order, ref message);
            }
            if (offset >= AddrAlias && offset < AddrAlias + AlisAreaDspd.Size)
            {
                return AskOrder_Alias_(product, order, ref message);
            }
            return AskOrder_Other_(product, order, ref message);
        }
        #endregion

        #region MointorOrder
        /// <summary>
        /// Monitor handlers only append a description to message. Apart from Cache writes, they do
        /// not change the product.
        /// </summary>
        private static void MointorOrder_Ident1(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            if (order.nums != 50)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                case OpCode.Writ:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Ident1 {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Serial(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            if (order.nums != 16)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                case OpCode.Writ:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.SN {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Ident2(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            if (order.nums != 50)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                case OpCode.Writ:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Ident2 {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Build_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            if (order.nums != 128)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.BuildString {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Calc__(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            uint offset = (order.opAddr & ~0x00F00000u) - AddrCalc__;
            if (offset + order.nums > CalcParaDspd.Size - 6)
                info = string.Format(" .0x{0:X4}.0x{1:X4} Error:Over", offset, order.nums);
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                case OpCode.Writ:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.CalcPara {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Status(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            uint offset = (order.opAddr & ~0x00F00000u) - AddrStatus;
            int structSize = Marshal.SizeOf<StateDspd>(product.state);
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (offset + order.nums > structSize)
                    {
                        info = string.Format(" Error:num=0x{0:X4}", order.nums);
                    }
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.Status {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Mute__(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            if (order.nums != 1)
            {
                info = string.Format(" Error:num=0x{0:X4}", order.nums);
            }
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                case OpCode.Writ:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.RemoteMute {1}", (OpCode)order.opCode, info);
        }
        private static void MointorOrder_Para__(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            uint offset = (order.opAddr & ~0x00F00000u) - AddrPara_;
            byte no = (byte)(offset / 12288);
            offset %= 12288;
            if (offset + order.nums > DspdParaArea.Size)
                info = "Error:Over";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums > 2048)
                    {
                        info = "Error:num";
                        break;
                    }
                    break;
                case OpCode.Writ:
                    if (order.nums > 256)
                    {
                        info = "Error:num";
                    }
                    if (no != 4)
                    {
                        info += string.Format("Error:no={0}", no);
                        break;
                    }
                    break;
                case OpCode.RCRC:
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format("{0}.StorageArea[{1}].0x{2:X4}.0x{3:X4} {4}", (OpCode)order.opCode,
                no, offset, order.nums, info);
        }
        private static void MointorOrder_Cache_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            uint offset = (order.opAddr & ~0x00F00000u) - AddrCache;
            uint starAddr = (uint)(offset + DspdParaArea.Table.para.addres);
            switch ((OpCode)order.opCode)
            {
                case OpCode.Read:
                    if (order.nums + offset > (ushort)DspdParaArea.Table.para.length)
                    {
                        message += string.Format(" : Error");
                    }
                    break;
                case OpCode.Writ:
                    if (order.nums > 256 || (offset + order.nums > (ushort)DspdParaArea.Table.para.length))
                    {
                        message += string.Format(" : Error");
                        break;
                    }
                    if (order.data == null)
                        break;
                    // A monitored cache write is also copied into the local cache, so later block
                    // decodes see the new bytes.
                    Buffer.BlockCopy(order.data, 0, product.paraArea.cache, (int)offset, order.nums);
                    ModePara modePara = product.paraArea.modePara;
                    for (int i = 0; i < modePara.CountIntMid; i++)
                    {
                        GainBass InGain = modePara.IntPutPart[i].gain;
                        int gainAddr = InGain.Addr;
                        int gainendAddr = gainAddr + InGain.Length;
                        if (starAddr >= gainAddr && starAddr < gainendAddr)
                        {
                            message += " inpart[" + i + "].gain";
                            if (starAddr == gainAddr && order.nums == 11)
                            {
                                byte[] temp = new byte[InGain.Length];
                                Array.Copy(product.paraArea.cache, gainAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                message += InGain.ArryToData(temp) ? " " + InGain.ToString() : InGain.Error;
                            }
                            else if (starAddr == gainAddr + 1 && order.nums == 4)
                            {
                                message += ".gain=" + BitConverter.ToSingle(order.data, 0) + "dB";
                            }
                            else if (starAddr == gainAddr + 5 && order.nums == 4)
                            {
                                message += ".delay=" + BitConverter.ToSingle(order.data, 0) * 1000 + "mS";
                            }
                            else if (starAddr == gainAddr + 9 && order.nums == 1)
                            {
                                message += ".mute=" + order.data[0];
                            }
                            else if (starAddr == gainAddr + 10 && order.nums == 1)
                            {
                                message += ".phase=" + order.data[0];
                            }
                            else
                            {
                                message += string.Format("addr=0x{0:X} nums={1} Error", offset, order.nums);
                            }
                            return;
                        }
                        for (int k = 0; k < modePara.IntPutPart[i].CountFt; k++)
                        {
                            FilterIIR filter = modePara.IntPutPart[i].FtArryIIR[k];
                            int filterAddr = filter.Addr;
                            int filterendAddr = filterAddr + 20;
                            if (starAddr >= filterAddr && starAddr < filterendAddr)
                            {
                                message += " inpart[" + i + "].Filter[" + k + "]";
                                if ((starAddr + order.nums) != filterendAddr
                                    || (order.nums != 20 && order.nums != 19))
                                {
                                    message += string.Format("addr={0} num={1} : Error", offset, order.nums);
                                }
                                else
                                {
                                    byte[] temp = new byte[20];
                                    Array.Copy(product.paraArea.cache, filterAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    message += filter.ArryToData(temp) ? filter.ToString() : filter.Error;
                                }
                                return;
                            }
                        }
                    }
                    for (int i = 0; i < modePara.CountOutPut; i++)
                    {
                        GainBass OutGain = modePara.OutPutPart[i].gain;
                        int gainAddr = OutGain.Addr;
                        int gainendAddr = gainAddr + OutGain.Length;
                        if (starAddr >= gainAddr && starAddr < gainendAddr)
                        {
                            message += " outpart[" + i + "].gain";
                            if (starAddr == gainAddr && order.nums == 11)
                            {
                                byte[] temp = new byte[OutGain.Length];
                                Array.Copy(product.paraArea.cache, gainAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                message += OutGain.ArryToData(temp) ? " " + OutGain.ToString() : OutGain.Error;
                            }
                            else if (starAddr == gainAddr + 1 && order.nums == 4)
                            {
                                message += ".gain=" + BitConverter.ToSingle(order.data, 0) + "dB";
                            }
                            else if (starAddr == gainAddr + 5 && order.nums == 4)
                            {
                                message += ".delay=" + BitConverter.ToSingle(order.data, 0) * 1000 + "mS";
                            }
                            else if (starAddr == gainAddr + 9 && order.nums == 1)
                            {
                                message += ".mute=" + order.data[0];
                            }
                            else if (starAddr == gainAddr + 10 && order.nums == 1)
                            {
                                message += ".phase=" + order.data[0];
                            }
                            else
                            {
                                message += string.Format("addr=0x{0:X} nums={1} Error", offset, order.nums);
                            }
                            return;
                        }
                        for (int k = 0; k < modePara.OutPutPart[i].CountFt; k++)
                        {
                            FilterIIR filter = modePara.OutPutPart[i].FtArryIIR[k];
                            int filterAddr = filter.Addr;
                            int filterendAddr = filterAddr + 20;
                            if (starAddr >= filterAddr && starAddr < filterendAddr)
                            {
                                message += " outpart[" + i + "].Filter[" + k + "]";
                                if ((starAddr + order.nums) != filterendAddr
                                    || (order.nums != 20 && order.nums != 19))
                                {
                                    message += " : Error";
                                }
                                else
                                {
                                    byte[] temp = new byte[20];
                                    Array.Copy(product.paraArea.cache, filterAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    message += filter.ArryToData(temp) ? filter.ToString() : filter.Error;
                                }
                                return;
                            }
                        }
                        for (int k = 0; k < 2; k++)
                        {
                            FilterHLCBass highlow = modePara.OutPutPart[i].FtArryHL[k];
                            int highlowAddr = highlow.Addr;
                            int highlowendAddr = highlowAddr + highlow.Length;
                            if (starAddr >= highlowAddr && starAddr < highlowendAddr)
                            {
                                message += string.Format(" outpart[{0}].FilterHLC[{1}]", i, k);
                                if ((starAddr + order.nums) != highlowendAddr
                                    || (order.nums != highlow.Length && order.nums != highlow.Length - 1))
                                {
                                    message += " : Error";
                                }
                                else
                                {
                                    byte[] temp = new byte[highlow.Length];
                                    Array.Copy(product.paraArea.cache, highlowAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    message += highlow.ArryToData(temp) ? " " + highlow.ToString() : highlow.Error;
                                }
                                return;
                            }
                        }
                        if (modePara.OutPutPart[i].rmsl != null)
                        {
                            LimiterRms rmsl = modePara.OutPutPart[i].rmsl;
                            int rmslAddr = rmsl.Addr;
                            int rmslendAddr = rmslAddr + 18;
                            if (starAddr >= rmslAddr && starAddr < rmslendAddr)
                            {
                                message += " outpart[" + i + "].limiterRms";
                                if ((starAddr + order.nums) != rmslendAddr
                                    || (order.nums != 18 && order.nums != 17))
                                {
                                    message += " : Error";
                                }
                                else
                                {
                                    byte[] temp = new byte[18];
                                    Array.Copy(product.paraArea.cache, rmslAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    message += rmsl.ArryToData(temp) ? " " + rmsl.ToString() : rmsl.Error;
                                }
                                return;
                            }
                        }
                        if (modePara.OutPutPart[i].FtArryRms != null)
                        {
                            for (int k = 0; k < 2; k++)
                            {
                                FilterIIR filterRms = modePara.OutPutPart[i].FtArryRms[k];
                                int filterRmsAddr = filterRms.Addr;
                                int filterRmsendAddr = filterRmsAddr + 20;
                                if (starAddr >= filterRmsAddr && starAddr < filterRmsendAddr)
                                {
                                    message += " outpart[" + i + "].FilterRms[" + k + "]";
                                    if ((starAddr + order.nums) != filterRmsendAddr
                                        || (order.nums != 20 && order.nums != 19))
                                    {
                                        message += " : Error";
                                    }
                                    else
                                    {
                                        byte[] temp = new byte[20];
                                        Array.Copy(product.paraArea.cache, filterRmsAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                        message += filterRms.ArryToData(temp) ? filterRms.ToString() : filterRms.Error;
                                    }
                                    return;
                                }
                            }
                        }
                        if (modePara.OutPutPart[i].peak != null)
                        {
                            LimiterPeak peak = modePara.OutPutPart[i].peak;
                            int peakAddr = peak.Addr;
                            int peakendAddr = peakAddr + 14;
                            if (starAddr >= peakAddr && starAddr < peakendAddr)
                            {
                                message += " outpart[" + i + "].limiterPeak";
                                if ((starAddr + order.nums) != peakendAddr
                                    || (order.nums != 14 && order.nums != 13))
                                {
                                    message += string.Format("addr={0} num={1} : Error", offset, order.nums);
                                }
                                else
                                {
                                    byte[] temp = new byte[14];
                                    Array.Copy(product.paraArea.cache, peakAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                    message += peak.ArryToData(temp) ? " " + peak.ToString() : peak.Error;
                                }
                                return;
                            }
                        }
                        if (modePara.OutPutPart[i].damp != null)
                        {
                            Damp damp = modePara.OutPutPart[i].damp;
                            int dampAddr = damp.Addr;
                            int dampendAddr = dampAddr + 6;
                            if (starAddr >= dampAddr && starAddr < dampendAddr)
                            {
                                message += " outpart[" + i + "].damp";
                                if ((starAddr + order.nums) != dampendAddr
                                    || (order.nums != 6 && order.nums != 5))
                                {
                                    message += string.Format("addr={0} num={1} : Error", offset, order.nums);
                                    return;
                                }
                                byte[] temp = new byte[6];
                                Array.Copy(product.paraArea.cache, dampAddr - DspdParaArea.Table.para.addres, temp, 0, temp.Length);
                                message += damp.ArryToData(temp) ? " " + damp.ToString() : damp.Error;
                                return;
                            }
                        }
                    }
                    if (modePara.mixer is MixerAB mixerAB)
                    {
                        int mixerABAddr = mixerAB.Addr;
                        int mixerABendAddr = mixerABAddr + mixerAB.Length;
                        if (starAddr >= mixerABAddr && starAddr < mixerABendAddr)
                        {
                            message += " MixerAB";
                            if ((starAddr + order.nums) != mixerABendAddr
                                || (order.nums != mixerAB.Length))
                            {
                                message += string.Format("addr={0} num={1} : Error", offset, order.nums);
                                return;
                            }
                            mixerAB.ArryToData(order.data);
                            message += " " + mixerAB.ToString();
                            return;
                        }
                    }
                    if (modePara.mixer is MixerNM mixerNM)
                    {
                        int mixerAddr = mixerNM.Addr + 1;
                        int mixerendAddr = mixerAddr + mixerNM.Length;
                        if (starAddr >= mixerAddr && starAddr < mixerendAddr)
                        {
                            message += " MixerNxM";
                            uint start = (uint)(starAddr - mixerAddr);
                            if ((starAddr + order.nums) > mixerendAddr
                                || start % 6 != 0 || order.nums != 6)
                            {
                                message += " : Error";
                            }
                            else
                            {
                                start /= 6;
                                mixerNM.mixer[start].ArrayToData(order.data);
                                message += ".mix[" + start + "] " + mixerNM.mixer[start].ToString();
                            }
                            return;
                        }
                    }
                    break;
                case OpCode.RCRC:
                    // The CRC range limit here is the full 1536-byte cache window, not the para
                    // length used by AskOrder_Cache_.
                    if (order.nums + offset > 1536)
                    {
                        info = string.Format(" Error:num=0x{0:X4}", order.nums);
                    }
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
            message += string.Format(" {0}.Cache.0x{1:X4}.0x{2:X4} {3}", (OpCode)order.opCode
                , offset, order.nums, info);
        }
        private static void MointorOrder_Save__(ProductDspd product, Order order, ref string message)
        {
            message += " " + (OpCode)order.opCode + ".PresetBlock";
            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.data != null)
                {
                    int preset = order.data[0];
                    message += " " + preset;
                    if (preset >= 4)
                    {
                        message += " :Error";
                        return;
                    }
                }
                if (order.nums != 2)
                {
                    message += " num=" + order.nums + ": Error";
                    return;
                }
            }
            else
            {
                message += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
        }
        private static void MointorOrder_Call__(ProductDspd product, Order order, ref string message)
        {
            message += " " + (OpCode)order.opCode + ".Call Preset";
            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.data != null)
                {
                    byte preset = order.data[0];
                    message += " " + preset + (preset >= 4 ? ": Error" : "");
                }
                if (order.nums != 2)
                {
                    message += " num=" + order.nums + ": Error";
                    return;
                }
            }
            else
            {
                message += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
        }
        private static void MointorOrder_SDPSW_(ProductDspd product, Order order, ref string message)
        {
            message += " " + (OpCode)order.opCode + ".SDPWS";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Writ:
                    if (order.nums != 1)
                    {
                        message += string.Format(" Error:num=0x{0:X4}", order.nums);
                    }
                    break;
                case OpCode.Read:
                    if (order.nums != 1)
                    {
                        message += string.Format(" Error:num=0x{0:X4}", order.nums);
                    }
                    break;
                default:
                    message += string.Format(" Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
        }
        private static void MointorOrder_SafeL_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            message += " " + (OpCode)order.opCode + ".SafeLoad";
            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.nums % 6 != 0)
                {
                    info = string.Format(" Error:num=0x{0:X4}", order.nums);
                }
                else if (order.data != null && order.data.Length > 0)
                {
                    ushort[] address = new ushort[order.nums / 6];
                    uint[] valueFix = new uint[order.nums / 6];
                    for (int i = 0; i < order.nums / 6; i++)
                    {
                        address[i] = BitConverter.ToUInt16(order.data, i * 6);
                        valueFix[i] = BitConverter.ToUInt32(order.data, 2 + i * 6);
                        if ((valueFix[i]&0x08000000) != 0)
                        {
                            valueFix[i] |= 0xF0000000;
                        }
                    }
                    ushort safeAddr = address[0];
                    ModePara modePara = product.paraArea.modePara;
                    for (int i = 0; i < modePara.CountIntMid; i++)
                    {

                        FuncName funcName = FuncName.IntputGain;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            int valFix = (int)valueFix[0];
                            double valFtmp = 20f * Math.Log10(Math.Abs(valFix) / Math.Pow(2, 23));
                            message += " inpart[" + i + "].gain=" + valFtmp.ToString("F5");
                            if (valFix < 0)
                                message += " phase=180°";
                            return;
                        }

                        funcName = FuncName.IntputDelay;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            double valFtmp = (valueFix[0] - 1) / 48.0;
                            message += " inpart[" + i + "].delay=" + valFtmp.ToString("F2") + "mS";
                            return;
                        }

                        funcName = FuncName.IntputPEQ;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        safeAddr = (ushort)(address[0] - safeAddr);
                        int count = safeAddr / 5;
                        if ((safeAddr % 5 == 0) && (count < modePara.IntPutPart[i].CountFt)
                            && (address.Length == 5))
                        {
                            message += " inpart[" + i + "].Filter[" + count + "]:";
                            for (int j = 0; j < 5; j++)
                            {
                                double valFtmp = valueFix[j] / Math.Pow(2, 23);
                                message += valFtmp.ToString("F10") + " ";
                            }
                            return;
                        }
                    }
                    for (int i = 0; i < modePara.CountOutPut; i++)
                    {

                        FuncName funcName = FuncName.OutputGain;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            int valFix = (int)valueFix[0];
                            double valFtmp = 20f * Math.Log10(Math.Abs(valFix) / Math.Pow(2, 23));
                            message += " outinpart[" + i + "].gain=" + valFtmp.ToString("F5");
                            if (valFix < 0)
                                message += " phase=180°";
                            return;
                        }

                        funcName = FuncName.OutputDelay;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr)
                        {
                            double valFtmp = (valueFix[0] - 1) / 48.0;
                            message += " outpart[" + i + "].delay=" + valFtmp.ToString("F2") + "mS";
                            return;
                        }

                        funcName = FuncName.OutputPEQ;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        safeAddr = (ushort)(address[0] - safeAddr);
                        int count = safeAddr / 5;
                        if ((safeAddr % 5 == 0) && (count < modePara.OutPutPart[i].CountFt)
                            && (address.Length == 5))
                        {
                            message += " outpart[" + i + "].Filter[" + count + "]:";
                            for (int j = 0; j < 5; j++)
                            {
                                double valFtmp = valueFix[j] / Math.Pow(2, 23);
                                message += valFtmp.ToString("F10") + " ";
                            }
                            return;
                        }

                        ushort safeAddrTmp = (ushort)product.paraArea.funcList.FindAddr(
                            FuncName.FRmsLimiterPowerR, i + 1);
                        ushort safeAddr2 = (ushort)product.paraArea.funcList.FindAddr(
                            FuncName.RmsLimiterPowerR, i + 1);
                        if ((address[0] == safeAddrTmp || address[0] == safeAddr2)
                            && (address.Length == 5))
                        {
                            message += " outpart[" + i + "].LimiterRMS";
                            double tmp = valueFix[1] / Math.Pow(2, 23);
                            if (i == 2)
                                tmp *= 2;
                            int PowerD = (int)(Math.Pow(tmp * 7.189429, 2) + 0.5);
                            int PowerL = (int)(Math.Pow(tmp * 10.35911, 2) + 0.5);
                            message += " DSPD Power=" + PowerD;
                            message += " DSPL Power=" + PowerL;
                            message += " attack=" + valueFix[2];
                            message += " hold=" + valueFix[3];
                            message += " release=" + valueFix[4];
                            return;
                        }
                        funcName = FuncName.PeakLimiterPowerR;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr && (address.Length == 4))
                        {
                            message += " outpart[" + i + "].LimiterPeak";
                            double tmp = valueFix[1] / Math.Pow(2, 23);
                            if (i == 2)
                                tmp *= 2;
                            int VoltD = (int)(tmp * 29.0438475 + 0.5);
                            int VoltL = (int)(tmp * 41 + 0.5);
                            message += " DSPD Volt=" + VoltD;
                            message += " DSPL Volt=" + VoltL;
                            message += " hold=" + valueFix[2];
                            message += " release=" + valueFix[3];
                            return;
                        }
                        funcName = FuncName.Damp;
                        safeAddr = (ushort)product.paraArea.funcList.FindAddr(funcName, i + 1);
                        if (address[0] == safeAddr && address.Length == 1)
                        {
                            message += " outpart[" + i + "].Damp";
                            int datatmp = (int)(valueFix[0] / Math.Pow(2, 23) / -1.2 * 10);
                            message += "=" + (datatmp / 10.0).ToString() + "R";
                            return;
                        }
                    }
                }
            }
            else
            {
                info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
        }
        private static void MointorOrder_Delay_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            message += " " + (OpCode)order.opCode + ".OutsideDelay ";
            if (order.opCode == (byte)OpCode.Writ)
            {
                if (order.nums != 4)
                {
                    info = string.Format(" Error:num=0x{0:X4}", order.nums);
                }
                else if (order.data != null && order.data.Length > 0)
                {
                    double outDelay = (BitConverter.ToUInt16(order.data, 0) / 48.0);
                    message += " " + outDelay.ToString("F2") + "mS";
                    outDelay = (BitConverter.ToUInt16(order.data, 2) / 48.0);
                    message += " " + outDelay.ToString("F2") + "mS";
                }
            }
            else
            {
                info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
            }
        }
        private static void MointorOrder_Alias_(ProductDspd product, Order order, ref string message)
        {
            string info = "";
            uint offset = (order.opAddr & ~0x00F00000u) - AddrAlias;
            message += " " + (OpCode)order.opCode  + ".Device ";
            switch ((OpCode)order.opCode)
            {
                case OpCode.Writ:
                    if (offset + order.nums > AlisAreaDspd.Size)
                    {
                        info = string.Format(" Error:num=0x{0:X4}", order.nums);
                    }
                    break;
                case OpCode.Read:
                    if (offset + order.nums > AlisAreaDspd.Size)
                    {
                        info = string.Format(" Error:num=0x{0:X4}", order.nums);
                    }
                    break;
                default:
                    info += string.Format("Error:opCode=0x{0:X2} ", order.opCode);
                    break;
            }
        }
        private static void MointorOrder_(ProductDspd product, Order order, ref string message)
        {
            
        }
        /// <summary>
        /// Routes a monitored command. MCU, reset and interface addresses add nothing, and unknown
        /// addresses log "not handled".
        /// </summary>
        public static void MointorOrder(ProductDspd product, Order order, ref string message)
        {
            uint offset = (order.opAddr & ~0x00F00000u);
            if (offset == AddrIdent1)
            {
                MointorOrder_Ident1(product, order, ref message);
                return;
            }
            if (offset == AddrSerial)
            {
                MointorOrder_Serial(product, order, ref message);
                return;
            }
            if (offset == AddrIdent2)
            {
                MointorOrder_Ident2(product, order, ref message);
                return;
            }
            if (offset == AddrBuild_)
            {
                MointorOrder_Build_(product, order, ref message);
                return;
            }
            if (offset == AddrCalc__)
            {
                MointorOrder_Calc__(product, order, ref message);
                return;
            }
            if (offset == AddrStatus)
            {
                MointorOrder_Status(product, order, ref message);
                return;
            }
            if (offset == AddrMute__)
            {
                MointorOrder_Mute__(product, order, ref message);
                return;
            }
            if (offset >= AddrPara_ && offset < AddrPara_ + 61440)
            {
                MointorOrder_Para__(product, order, ref message);
                return;
            }
            if (offset >= AddrCache && offset < AddrCache + 1536)
            {
                MointorOrder_Cache_(product, order, ref message);
                return;
            }
            if (offset >= AddrAvr__ && offset < AddrAvr__ + 1024 * 64)
            {
                return;
            }
            if (offset >= Addr32F__ && offset < Addr32F__ + 1024 * 256)
            {
                return;
            }
            if (offset == AddrSave_)
            {
                MointorOrder_Save__(product, order, ref message);
                return;
            }
            if (offset == AddrReset)
            {
                return;
            }
            if (offset == AddrCall_)
            {
                MointorOrder_Call__(product, order, ref message);
                return;
            }
            if (offset == AddrSDPSW)
            {
                MointorOrder_SDPSW_(product, order, ref message);
                return;
            }
            if (offset == AddrInter)
            {
                return;
            }
            if (offset == AddrSafeL)
            {
                MointorOrder_SafeL_(product, order, ref message);
                return;
            }
            if (offset == AddrDelay)
            {
                MointorOrder_Delay_(product, order, ref message);
                return;
            }
            if (offset >= AddrAlias && offset < AddrAlias + AlisAreaDspd.Size)
            {
                MointorOrder_Alias_(product, order, ref message);
                return;
            }
            message += " " + (OpCode)order.opCode + " Addr: 0x"+offset.ToString("X5") + "未处理";
        }
        #endregion
    }
}
