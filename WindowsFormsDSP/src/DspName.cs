/*
 * Maps DSP product names to DspCode values by array position. SName holds the short names and
 * AName the display names, both in the same order, so a name found at index i becomes (DspCode)i.
 */
namespace WindowsFormsDSP
{
    public static class DspName
    {
        public const string UnKnown = "UnKnown";
        public const string DSPD = "DSP-D";
        public const string DSPL = "DSP-Lite";
        public const string DSPMini = "DSPMini";
        public const string DSPPRO = "DSP-PRO";
        public const string DSPP25 = "DSP-P25";
        public const string DSPT = "DSP-T";
        public const string DSPX = "DSP-X";
        public const string CCnD = "CCnD";
        public const string AMP = "AMP";


        public const string SDSPD = "DSPD";
        public const string SDSPL = "DSPL";
        /// <summary>
        /// SDSPMini, SCCnD and SAMP hold the same text as their display names, so those three match
        /// in either list.
        /// </summary>
        public const string SDSPMini = "DSPMini";
        public const string SDSPPRO = "DSPP";
        public const string SDSPP25 = "DSP25";
        public const string SDSPT = "DSPT";
        public const string SDSPX = "DSPX";
        public const string SCCnD = "CCnD";
        public const string SAMP = "AMP";

        /// <summary>
        /// The order of both arrays must follow DspCode, since the lookups cast the index; for
        /// example "DSPT" sits at index 6 and becomes (DspCode)6.
        /// </summary>
        public static string[] SName = {UnKnown,SDSPD,SDSPL,SDSPMini,SDSPPRO,SDSPP25,SDSPT,SDSPX,SCCnD,SAMP };
        public static string[] AName = {UnKnown,DSPD,DSPL,DSPMini,DSPPRO,DSPP25,DSPT,DSPX,CCnD,AMP };

        public static DspCode SNameToCode(string dsp)
        {
            // Searching from the end returns the highest matching index; an unmatched name, null
            // included, falls through to DspCode.UnKnown.
            for (int i = SName.Length - 1; i >= 0; i--)
            {
                if (SName[i] == dsp)
                {
                    return (DspCode)i;
                }
            }
            return DspCode.UnKnown;
        }
        public static DspCode ANameToCode(string dsp)
        {
            for (int i = AName.Length - 1; i >= 0; i--)
            {
                if (AName[i] == dsp)
                {
                    return (DspCode)i;
                }
            }
            return DspCode.UnKnown;
        }

    }
}
