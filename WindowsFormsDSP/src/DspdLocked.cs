
/*
 * Packs DSP-D lock flags into bits of the inherited lockValue word, with shortUnLock forcing most
 * reads to false.
 */
namespace WindowsFormsDSP
{
    public class DspdLocked : Locked
    {
        public DspdLocked()
            : base()
        {
        }
        public DspdLocked(Locked source)
        {
            pwcrc = source.pwcrc;
            lockValue = source.lockValue;
            shortUnLock = source.shortUnLock;
        }
        /// <summary>
        /// Key is bit 7 and is the only flag read without checking shortUnLock. Signal owns no bit
        /// and always reads false.
        /// </summary>
        public override bool Key { get { return (lockValue & 128u) != 0; } set { lockValue = value ? lockValue | 128u : lockValue & ~128u; } }
        public override bool Route { get { return !shortUnLock && (lockValue & 64u) != 0; } set { lockValue = value ? lockValue | 64u : lockValue & ~64u; } }
        public override bool Signal { get { return false; } set { } }
        /// <summary>
        /// Input EQ bits count down from bit 5 (no 0 → 32, no 1 → 16); output EQ bits count down
        /// from bit 3.
        /// </summary>
        public override void SetInEQ(int no, bool value) { uint i = 32u >> no; lockValue = value ? lockValue | i : lockValue & ~(uint)i; }
        public override bool GetIntEQ(int no) { uint i = 32u >> no; return !shortUnLock && (lockValue & i) != 0; }
        public override void SetOutEQ(int no, bool value) { uint i = 8u >> no; lockValue = value ? lockValue | i : lockValue & ~(uint)i; }
        public override bool GetOutEQ(int no) { uint i = 8u >> no; return !shortUnLock && (lockValue & i) != 0; }
        /// <summary>
        /// Because + binds tighter than &gt;&gt;, the shift is 2·no, so RMS and peak take
        /// interleaved bits. no 1 gives RMS 8192 (bit 13) and peak 4096 (bit 12).
        /// </summary>
        public override void SetRms(int no, bool value) { uint i = 32768u >> no + no; lockValue = value ? lockValue | i : lockValue & ~(uint)i; }
        public override bool GetRmsl(int no) { uint i = 32768u >> no + no; return !shortUnLock && (lockValue & i) != 0; }
        public override void SetPeak(int no, bool value) { uint i = 16384u >> no + no; lockValue = value ? lockValue | i : lockValue & ~i; }
        public override bool GetPeak(int no)
        { uint i = 16384u >> no + no; return !shortUnLock && (lockValue & i) != 0; }
        /// <summary>
        /// Damp flags count down from bit 23.
        /// </summary>
        public override void SetDamp(int no, bool value) { uint i = 8388608u >> no; lockValue = value ? lockValue | i : lockValue & ~i; }
        public override bool GetDamp(int no)
        { return !shortUnLock && ((lockValue & (8388608u >> no)) != 0); }

        public override Locked Clone()
        {
            return new DspdLocked(this);
        }
    }
}
