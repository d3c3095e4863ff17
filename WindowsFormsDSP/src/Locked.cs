/*
 * Gives lock settings a base class: the key, route and signal flags and the per-channel EQ, RMS,
 * peak and damp flags are left to subclasses, while the shared part handles a 7-byte record. The
 * record holds pwcrc in two bytes, a start marker of 0x02, then lockValue in four bytes. Set reads
 * the record from a byte array and GetBytes writes it, both in the host's BitConverter byte order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WindowsFormsDSP
{
    public abstract class Locked
    {
        public readonly byte start = 0x02;
        public ushort pwcrc;
        public uint lockValue;
        /// <summary>
        /// Record length: 2 bytes for pwcrc, 1 for the marker and 4 for lockValue.
        /// </summary>
        public readonly int Size = 7;
        public abstract bool Key { get; set;}

        public abstract bool Route { get;  set;}

        public abstract bool Signal { get; set;}

        public bool shortUnLock;
        public abstract void SetInEQ(int no,bool value);
        public abstract void SetOutEQ(int no, bool value);

        public abstract void SetRms(int no, bool value);
        public abstract void SetPeak(int no, bool value);
        public abstract void SetDamp(int no, bool value);

        public abstract bool GetIntEQ(int no);
        public abstract bool GetOutEQ(int no);

        public abstract bool GetRmsl(int no);
        public abstract bool GetPeak(int no);
        public abstract bool GetDamp(int no);
        protected Locked()
        {
        }
        public abstract Locked Clone();
        /// <summary>
        /// Returns null on success or an error message otherwise. The fields are read before the
        /// marker is checked, so a record with a wrong marker still overwrites pwcrc and lockValue.
        /// </summary>
        public string Set(byte[] bp, int startIndex)
        {
            if (bp.Length < startIndex + Size)
            {
                return "设置Locked的数组太小";
            }
            

            pwcrc = BitConverter.ToUInt16(bp, startIndex);
            lockValue = BitConverter.ToUInt32(bp, startIndex + 3);
            if (bp[startIndex + 2] != 2)
            {
                return "设置Locked时start不是2";
            }
            return null;
        }
        /// <summary>
        /// Copies pwcrc, lockValue and shortUnLock from another instance, leaves the subclass flags
        /// untouched, and always returns null.
        /// </summary>
        public string Set(Locked ls)
        {
            pwcrc = ls.pwcrc;
            lockValue = ls.lockValue;
            shortUnLock = ls.shortUnLock;
            
            return null;
        }
        public byte[] GetBytes()
        {
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(pwcrc));
            list.Add(start);
            list.AddRange(BitConverter.GetBytes(lockValue));
            return list.ToArray();
        }

        public override string ToString()
        {
            return "pwcrc=0x" + pwcrc.ToString("X4") + "  start =" + start.ToString() + " lockValue=0x" + lockValue.ToString("X8");
        }

    }
}
