/*
 * Parses one received frame into a Part: header fields, a UID, and a list of orders. Each order
 * has an op code, a 4-byte address, a 2-byte count and, depending on direction, data bytes. Decode
 * keeps a copy of the raw bytes in data, so Clone can rebuild a Part by decoding them again.
 * Faults are reported through error and message instead of being thrown. Header, length and
 * checksum faults return at once, while faults inside an order are added to error and parsing goes
 * on.
 */
using System;
using System.Collections.Generic;
using static System.BitConverter;

namespace WindowsFormsDSP.Communication
{
    public class Part
    {
        public byte ID;//Multi Bus id=1~65 broadcast 0
        public byte Fixed;//固定号
        public bool Resp;//有应答 true=有，false为无
        /// <summary>
        /// Read from the four bytes right after the header with BitConverter, so it is in the
        /// machine's byte order.
        /// </summary>
        public uint UID;
        //以上皆为包头，其后数据为包数据
        public List<Order> Orders = new List<Order>();
        public byte Eor;//=包头后面数据的异或
                        //数据,其后的数量与Order中包括的数量相关
        public PackError error;//解码时若发生问题
        public string message;//解码时信息,包含问题         
        //为解码前的完整数据//UDP_
        public byte[] data;
        // Fixed bytes that Decode accepts: 'N' and 'M' frames carry no ID, DSPD frames do.
        public const byte FIXED_COMMON_ORDER = 0x4E;
        public const byte FIXED_COMMON_BIG = 0x4D;
        public const byte FIXED_DSPD = PackDspd.Fixed;

        //格式如下
        /*
        对应Order.
        [82] [op0 addr0 len0] [] [op1 addr1 len1] [data1]....[cntNeed] [Eor]
        [86] [op0 addr0 len0] [data0] [op1 addr1 len1] [data1]....[cntNeed]
        [43] [op0 addr0 len0] [] [op1 addr1 len1] [cmd1 cmd2]....[cntNeed] [Eor]
        [44] [op0 addr0 len0] [data0] [op1 addr1 len1] [cmd1 cmd2]....[cntNeed]
        */
        //若只有包头，则后面操作Order=null,也不包含Eor
        //各种包，解码整理为对象Part，或从对象编码为字符
        public static Part Decode(byte[] resd)
        {
            // A null input yields a Part with no error, no data and no orders.
            Part p = new Part();
            p.error = PackError.None;
            p.message = "";

            if (resd == null) return p;
            //UDP_
            p.data = new byte[resd.Length];
            Buffer.BlockCopy(resd, 0, p.data, 0, resd.Length);

            int reslen = resd.Length;
            // The shortest frame accepted has 8 bytes; frames must also begin with 0x02 and end
            // with 0x03.
            if (reslen < 8)
            {
                p.error = PackError.ErrorLength;
                p.message += $"数据包错误: Length={reslen}\n";
                return p;
            }

            if (resd[0] != 0x02 || resd[reslen - 1] != 0x03)
            {
                p.error = PackError.ErrorFixed;
                return p;
            }
            int ichar = 0;//idchar
            // When one of these three Fixed values appears at index 3, two ID bytes come before
            // Fixed, and a 0x46 in either ID byte gives ID 0. Otherwise Fixed sits at index 1.
            if (resd[3] == 0x4A || resd[3] == 0x4B || resd[3] == 0x4C)
            {
                if (resd[1] == 0x46 || resd[2] == 0x46)//无ID号，广播包
                {
                    p.ID = 0;
                }
                else
                {
                    p.ID = (byte)(resd[1] * 10 + resd[2] - 16);
                }
                p.Fixed = resd[3];
                // Resp is true when the two bytes after Fixed are 0x44 0x30, and those bytes are
                // skipped. Example: a frame without ID bytes starts its UID at index 4 when it is
                // a response and at index 2 when it is a request.
                p.Resp = resd[4] == 0x44 && resd[5] == 0x30;
                ichar = p.Resp ? 6 : 4;
            }
            else
            {
                if ((resd[1] != 0x4E && resd[1] != 0x80 && resd[1] != 0x4D))//N,0x80,M
                {
                    p.error = PackError.ErrorFixed;
                    return p;
                }
                p.Fixed = resd[1];
                p.Resp = resd[2] == 0x44 && resd[3] == 0x30;
                ichar = p.Resp ? 4 : 2;
            }

            // A response frame needs at least 12 bytes.
            if (p.Resp && reslen < 12)
            {
                p.error = PackError.ErrorLength;
                p.message += $"数据包错误: Length={reslen}\n";
                return p;
            }
            // The checksum byte sits just before the end marker and is checked before any order is
            // read.
            byte eor = Cacl.Eor(resd, reslen - 2);
            if (resd[reslen - 2] != eor)
            {
                p.error = PackError.ErrorEor;
                p.message += $"数据包错误: EOR=0x{resd[reslen - 2]:X2} 0x{eor:X2}\n";
                return p;
            }
            p.UID = ToUInt32(resd, ichar);
            ichar += 4;

            // Orders run until the checksum byte; each consumes a 7-byte header plus any data
            // bytes.
            for (; ichar < reslen - 2;)
            {
                // Fewer than 7 bytes left cannot hold an order header. Example: with reslen 20 and
                // ichar 8, 10 bytes remain, so one more order header fits.
                if ((reslen - 2 - ichar) < 7)
                {//单操作指令 7: 操作代码 操作地址 数据长度
                    p.error = PackError.ErrorLength;
                    p.message += $"数据包错误: 命令长度={reslen - 2 - ichar}\n";
                    return p;
                }
                Order o = new Order();

                o.opCode = resd[ichar];
                o.opAddr = ToUInt32(resd, ichar + 1);
                o.nums = ToUInt16(resd, ichar + 5);
                ichar += 7;

                // W carries data only in requests and R only in responses; C carries two bytes
                // only in responses. Example: a request W with count 4 consumes 7 + 4 = 11 bytes.
                switch (o.opCode)
                {
                    case 0x57://'W':
                        if (!p.Resp)
                        {//请求
                            // The data plus the checksum byte and the end marker must fit in the
                            // frame. Otherwise the error is recorded, data stays null and parsing
                            // moves on to the next order header.
                            if ((ichar + o.nums + 2) > reslen)
                            {
                                p.error |= PackError.ErrorLength;
                                p.message += $"数据包长度和命令不符\n";
                                break;
                            }
                            else
                            {
                                o.data = new byte[o.nums];
                                Buffer.BlockCopy(resd, ichar, o.data, 0, o.nums);
                                ichar += o.nums;
                            }
                        }
                        break;
                    case 0x52://'R':
                        if (p.Resp)
                        {//应答
                            if ((ichar + o.nums + 2) > reslen)
                            {
                                p.error |= PackError.ErrorLength;
                                p.message += $"数据包长度和命令不符\n";
                                break;
                            }
                            else
                            {
                                o.data = new byte[o.nums];
                                Buffer.BlockCopy(resd, ichar, o.data, 0, o.nums);
                                ichar += o.nums;
                            }
                        }
                        break;
                    case 0x43://'C':
                        if (p.Resp)
                        {
                            o.data = new byte[2];
                            Buffer.BlockCopy(resd, ichar, o.data, 0, 2);
                            ichar += 2;
                        }
                        break;
                    // An unknown op code is recorded, and parsing continues from the byte after
                    // its 7-byte header.
                    default:
                        p.error |= PackError.ErrorCode;
                        p.message += $"数据包错误：操作代码0x{o.opCode:X2}\n";
                        break;
                }

                // Orders are added even when flagged, so callers must check error.
                p.Orders.Add(o);
            }
            return p;
        }

        /// <summary>
        /// Decodes the stored raw bytes again instead of copying fields; a Part with null data
        /// yields an empty Part.
        /// </summary>
        public Part Clone()
        {
            return Decode(this.data);
        }
    }
}
