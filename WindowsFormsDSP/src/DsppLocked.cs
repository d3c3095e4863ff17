/*
 * Stores lock switches as bits of one lockValue word, with shortUnLock overriding most of them.
 * Bit 0 is Route, bit 1 Signal and bit 7 Key, and the per-channel groups start at bit 8 for input
 * EQ, 12 for output EQ, 16 for Rms, 20 for Peak and 24 for Damp, each shifted by the channel
 * number. Every getter except Key returns false while shortUnLock is set, although the setters
 * still change the stored bits.
 */
namespace WindowsFormsDSP
{
    public class DsppLocked : Locked
    {

        public DsppLocked() { }

        /// <summary>
        /// Copies the three lock fields from any Locked, which is how Clone produces an independent
        /// DsppLocked.
        /// </summary>
        public DsppLocked(Locked source)
        {
            this.pwcrc = source.pwcrc;
            this.lockValue = source.lockValue;
            this.shortUnLock = source.shortUnLock;
        }

        /// <summary>
        /// Key ignores shortUnLock, unlike the other getters.
        /// </summary>
        public override bool Key { get => (this.lockValue & 0x80) != 0; set { this.lockValue = value ? (this.lockValue | 0x80) : (this.lockValue & ~0x80U); } }
       
        public override bool Route { get => !this.shortUnLock && (this.lockValue & 1) != 0; set { this.lockValue = value ? (this.lockValue | 1) : (this.lockValue & ~1U); } }
        public override bool Signal { get => !this.shortUnLock && (this.lockValue & 0x02) != 0; set { this.lockValue = value ? (this.lockValue | 0x02) : (this.lockValue & ~0x02U); } }
      

        /// <summary>
        ///  用户InEQ
        /// </summary>
        public override void SetInEQ(int no,bool value)
        {
            // For example, no = 2 gives 256 << 2 = 1024, which is bit 10; numbers 0 to 3 stay
            // inside the four input EQ bits below the output EQ group.
            uint note = 256u << no;
            this.lockValue = value ? (this.lockValue | note) : (this.lockValue & ~note);
        }
        /// <summary>
        /// Named GetIntEQ, but it reads the same bits that SetInEQ writes.
        /// </summary>
        public override bool GetIntEQ(int no) { uint note = 256u << no; return !this.shortUnLock && (this.lockValue & note) != 0; }


        /// <summary>
        ///  用户OutEQ
        /// </summary>
        public override void SetOutEQ(int no,bool value) {
            uint note = 4096u << no; this.lockValue = value ? (this.lockValue | note) : (this.lockValue & ~note);
        }
        public override bool GetOutEQ(int no) { uint note = 4096u << no; return !this.shortUnLock && (this.lockValue & note) != 0; }

        /// <summary>
        /// 用户Rms
        /// </summary>
        public override void SetRms(int no, bool value) { uint note = 65536u << no; this.lockValue = value ? (this.lockValue | note) : (this.lockValue & ~note); }
        public override bool GetRmsl(int no) { uint note = 65536u << no; return !this.shortUnLock && (this.lockValue & note) != 0; }

        /// <summary>
        /// 用户Peak
        /// </summary>
        public override void SetPeak(int no, bool value)  { uint note = 1048576u << no; this.lockValue = value ? (this.lockValue | note) : (this.lockValue & ~note); }
        public override bool GetPeak(int no) { uint note = 1048576u << no; return !this.shortUnLock && (this.lockValue & note) != 0; }

        /// <summary>
        /// 用户Damp
        /// </summary>
        public override void SetDamp(int no, bool value) { uint note = 16777216u << no; this.lockValue = value ? (this.lockValue | note) : (this.lockValue & ~note); }
        public override bool GetDamp(int no) { uint note = 16777216u << no; return !this.shortUnLock && (this.lockValue & note) != 0; }

        public override Locked Clone()
        {
            return new DsppLocked(this);
        }
    }
}
