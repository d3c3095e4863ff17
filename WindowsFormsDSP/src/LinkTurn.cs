/*
 * Keeps per-channel link groups for the input side and the output side, and packs them into a
 * 16-byte block guarded by a CRC. Each channel holds a group number: channels with the same number
 * are linked, and 0xff means the channel is linked to nothing. GetGroup reads a group and Change
 * links or unlinks a pair of channels. GetBytes and ArryToData convert the groups to and from the
 * block, and Clone copies through them. The counts must be set before groups are read or changed,
 * because the arrays exist only after a count setter runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WindowsFormsDSP
{
    public class LinkTurn
    {
        /// <summary>
        /// Size of the serialized block in bytes: two CRC bytes, two count bytes, then the group
        /// bytes padded with 0xff.
        /// </summary>
        public static readonly int Length = 16;
        /// <summary>
        /// CRC last computed by GetBytes or accepted by ArryToData; only ToString reads it.
        /// </summary>
        private ushort crc;
        private int countInt;
        private int countOut;
        /// <summary>
        /// Group number per channel; stays null until the matching count setter receives a value
        /// different from the current one.
        /// </summary>
        byte[] GroupInt;
        byte[] GroupOut;

        public LinkTurn()
        {
        }
        public LinkTurn(int inch,int ouch)
        {
            CountInt = inch;
            CountOut = ouch;
        }

        public int CountInt
        {
            get
            {
                return countInt;
            }

            set
            {
                // Assigning the same count keeps the existing groups; any change discards them and
                // starts every channel unlinked (0xff).
                if (countInt != value)
                {
                    countInt = value;
                    GroupInt = new byte[value];
                    for (int i = 0; i < value; i++)
                    {
                        GroupInt[i] = 0xff;
                    }
                }
            }
        }

        public int CountOut
        {
            get
            {
                return countOut;
            }

            set
            {
                if (countOut != value)
                {
                    countOut = value;
                    GroupOut = new byte[value];
                    for (int i = 0; i < value; i++)
                    {
                        GroupOut[i] = 0xff;
                    }
                }
            }
        }

        /// <summary>
        /// 返回和此通道链接的所有通道
        /// </summary>
        public int[] GetGroup(DestGrop dest,int chan)
        {
            List<int> ret = new List<int>();
            // DestGrop values up to OUT1_LINE2 select the input side, and all later values select
            // the output side.
            int cnt = dest <= DestGrop.OUT1_LINE2 ? countInt : countOut;
            byte[] grouplist = dest <= DestGrop.OUT1_LINE2 ? GroupInt : GroupOut;
            byte group = grouplist[chan];
            // Example: with groups {0, 0xff, 0, 1} and chan 2 the result is {0, 2}; with chan 1,
            // which is unlinked, it is just {1}.
            for (int i = 0; i<cnt;i++)
            {
                if(group!=0xff && grouplist[i]==group)
                {
                    ret.Add(i);
                }
                if (group == 0xff && chan == i)
                {
                    ret.Add(i);
                }
            }
            return ret.ToArray();
        }
        public void Change(DestGrop dest, bool linked, int ch_sour, int ch_dest)
        {

            byte[] grouplist = dest <= DestGrop.OUT1_LINE2 ? GroupInt : GroupOut;
            // Unlinking clears the destination, then also clears the source if the source has no
            // partner left. Example: groups {0, 0}, source 0, destination 1 gives {0, 0xff};
            // GetGroup(0) then has length 1, so the result is {0xff, 0xff}.
            if (linked==false)
            {
                grouplist[ch_dest] = 0xff;
                if(GetGroup(dest, ch_sour).Length < 2)
                {
                    grouplist[ch_sour] = 0xff;
                }
                
            }
            else 
            {
                // 进行链接功能
                if (grouplist[ch_dest] != 0xff)   
                {
                    int[] dest_list = GetGroup(dest, ch_dest);
                    int cnt = dest_list.Length;
                    // Taking one member out of a pair would leave a lone member, so both members
                    // are cleared; a larger group only loses the destination.
                    if(cnt==2)
                    {
                        //已经是链接的，首先断开目的链接
                        grouplist[dest_list[0]] = 0xff;
                        grouplist[dest_list[1]] = 0xff;
                    }
                    else
                    {
                        //目的通道链接数比2多，目的设为无链接
                        grouplist[ch_dest] = 0xff;
                    }
                }
                // The destination joins the source's existing group.
                if(grouplist[ch_sour]!=0xff)
                {
                    grouplist[ch_dest] = grouplist[ch_sour];
                }
                else
                {
                    //源通道未链接，取一个未使用的群组号
                    List<byte> val = new List<byte>();
                    // The candidates run from 0 to the channel count minus one; removing every
                    // number in use leaves the lowest free number first. Example: {0, 0, 0xff,
                    // 0xff}, linking 2 to 3, removes 0 and picks 1, giving {0, 0, 1, 1}.
                    for (int i=0;i<grouplist.Length;i++)
                    {
                        val.Add((byte)i);
                    }
                    foreach(byte v in grouplist)
                    {
                        val.Remove(v);
                    }
                    grouplist[ch_sour] = val[0];
                    grouplist[ch_dest] = val[0];
                }
            }
        }

        public byte[] GetBytes()
        {
            // Layout: bytes 0-1 hold the CRC low byte first, bytes 2-3 the counts, then the input
            // groups and the output groups, with unused bytes set to 0xff. Both counts together
            // must fit in the 12 bytes after the header.
            byte[] ret = new byte[Length];
            //ret[0] crc低字节
            //ret[1] crc高的字节
            ret[2] = (byte)countInt;
            ret[3] = (byte)countOut;
            Buffer.BlockCopy(GroupInt, 0, ret, 4, countInt);
            Buffer.BlockCopy(GroupOut, 0, ret, 4 + countInt, countOut);
            for (int i = 4 + countInt + countOut; i < Length; i++)
            {
                ret[i] = 0xff;
            }
            // The CRC covers bytes 2 to 15, starts from 0xFFFF, and is also cached in the crc
            // field.
            crc = CRC.CRC16_1021(0xFFFF, ret, 2, Length - 2);
            ret[0] = (byte)crc;
            ret[1] = (byte)(crc >> 8);

            return ret;
        }

        /// <summary>
        /// Loads a block made by GetBytes; null or wrong-length input is ignored and leaves the
        /// state unchanged.
        /// </summary>
        public void ArryToData(byte[] value)
        {
            if (value == null)
            {
                return;
            }
            if (value.Length != Length)
            {
                return;
            }
            ushort crc1 = BitConverter.ToUInt16(value, 0);
            ushort crc2 = CRC.CRC16_1021(0xFFFF, value, 2, Length - 2);
            // On a CRC mismatch the current counts stay as they are and only the groups reset to
            // unlinked.
            if (crc1 == crc2)
            {
                this.crc = crc1;
                // The counts go through the setters so the arrays are resized before copying;
                // equal counts keep the arrays and overwrite their contents.
                CountInt = value[2];
                CountOut = value[3];
                Buffer.BlockCopy(value, 4, GroupInt, 0, countInt);
                Buffer.BlockCopy(value, 4 + countInt, GroupOut, 0, countOut);
            }
            else
            {
                // 不成功，使用默认值
                for (int i=0;i<countInt;i++)
                {
                    GroupInt[i] = 0xff;
                }
                for (int i = 0; i < countOut;i++)
                {
                    GroupOut[i] = 0xff;
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Link crc:{0:X4}\n",crc));
            sb.Append(string.Format("Link Int cnt:{0}", countInt));
            // Only the first four channels of each side are listed.
            if(countInt>0)
                sb.Append(string.Format(" 0:{0:X2}", GroupInt[0]));
            if (countInt > 1)
                sb.Append(string.Format(" 1:{0:X2}", GroupInt[1]));
            if (countInt > 2)
                sb.Append(string.Format(" 2:{0:X2}", GroupInt[2]));
            if (countInt > 3)
                sb.Append(string.Format(" 3:{0:X2}", GroupInt[3]));
            sb.Append("\n");
            sb.Append(string.Format("Link Out cnt:{0}", countOut));
            if (countOut > 0)
                sb.Append(string.Format(" 0:{0:X2}", GroupOut[0]));
            if (countOut > 1)
                sb.Append(string.Format(" 1:{0:X2}", GroupOut[1]));
            if (countOut > 2)
                sb.Append(string.Format(" 2:{0:X2}", GroupOut[2]));
            if (countOut > 3)
                sb.Append(string.Format(" 3:{0:X2}", GroupOut[3]));
            return sb.ToString();
        }

        public LinkTurn Clone()
        {
            // Copies by serializing and loading back, so the clone gets the same counts, groups
            // and CRC; as a side effect, GetBytes also refreshes this instance's crc.
            LinkTurn ls = new LinkTurn(this.CountInt, this.CountOut);
            ls.ArryToData(GetBytes());
            return ls;
        }
    }
}
