/*
 * Maps a free-form device type string to a DSP family and an amplifier model. It then turns that
 * pair into a pipe-delimited name and a pair of scan-key fragments. Distinguish produces the pair
 * that Combination and GetScanKey consume. Each of those two falls back to a fixed placeholder
 * ("|Null|Null|", "DSPN_", "ModN") for values it has no case for. TypeList holds thirteen type
 * strings, all of which Distinguish resolves to a known pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WindowsFormsDSP
{
    public class DspAndDeviceName
    {
        public static string[] TypeList = new string[] {"DSPD DigiMod3002","DSPD DigiMod3004", "DSPL DigiMod3002", "DSPL DigiMod3004", "DSPL LiteMod LV","DSPL LiteMod HV", "DSPL LiteMod SV", "DSPL LiteMod CV",
            "DSPL LiteMod 4HC","DSPL LiteMod 4HV","DSPL LiteMod 4SV","DSPL LiteMod 4CV","DSPL MiniMod 4",
        };
        /// <summary>
        /// Both outputs start as "UnKnown" and take the first substring that matches, checked
        /// case-sensitively in the order written. More specific strings must therefore stay ahead
        /// of ones they contain, such as "DigiMod 3004 PFC4" before "DigiMod 3004". type must not
        /// be null. Example: "DSPL LiteMod 4HV" gives dsp "DSP-Lite" and amp "LiteMod 4HV".
        /// </summary>
        public static void Distinguish(string type, out string dsp, out string amp)
        {
            dsp = "UnKnown";
            amp = "UnKnown";

            // A type containing "AMP" is classed as "AMP" even if it also names a family; "CCnD"
            // sets both outputs.
            if (type.Contains("AMP")) dsp = "AMP";
            else if (type.Contains("CCnD")) dsp = "CCnD";
            else if (type.Contains("DSP-T")) dsp = "DSP-T";
            else if (type.Contains("DSP-D")) dsp = "DSP-D";
            else if (type.Contains("DSP-X")) dsp = "DSP-X";
            else if (type.Contains("DSP-PRO")) dsp = "DSP-PRO";
            else if (type.Contains("DSP-P25")) dsp = "DSP-P25";
            else if (type.Contains("DSPMini")) dsp = "DSPMini";
            else if (type.Contains("DSP-Lite")) dsp = "DSP-Lite";
            else if (type.Contains("DSPD")) dsp = "DSP-D";
            else if (type.Contains("DSPL")) dsp = "DSP-Lite";
            else if (type.Contains("DSPT")) dsp = "DSP-T";
            else if (type.Contains("DSPX")) dsp = "DSP-X";
            else if (type.Contains("DSPP")) dsp = "DSP-PRO";
            else if (type.Contains("DSP25")) dsp = "DSP-P25";
            if (type.Contains("CCnD")) amp = "CCnD";
            else if (type.Contains("M50QH")) amp = "M50QH";
            else if (type.Contains("M68QH")) amp = "M68QH";
            else if (type.Contains("DA5")) amp = "DA5";
            else if (type.Contains("DA4300")) amp = "DA4300";
            else if (type.Contains("DA4600")) amp = "DA4600";
            else if (type.Contains("DA4800")) amp = "DA4800";
            else if (type.Contains("DA4A00")) amp = "DA4A00";
            else if (type.Contains("DA4C00")) amp = "DA4C00";
            else if (type.Contains("DigiMod 3004 PFC4")) amp = "DigiMod3004PFC4";
            else if (type.Contains("DigiMod 3004")) amp = "DigiMod3004PFC2";
            else if (type.Contains("DigiMod3004PFC4")) amp = "DigiMod3004PFC4";
            else if (type.Contains("DigiMod3004PFC2")) amp = "DigiMod3004PFC2";
            else if (type.Contains("DigiMod3004")) amp = "DigiMod3004PFC4";
            else if (type.Contains("DigiMod3002")) amp = "DigiMod3004PFC2";
            else if (type.Contains("LA4X")) amp = "LA4X";
            else if (type.Contains("LiteMod 4HC")) amp = "LiteMod 4HC";
            else if (type.Contains("LiteMod 4HV")) amp = "LiteMod 4HV";
            else if (type.Contains("LiteMod 4SV")) amp = "LiteMod 4SV";
            else if (type.Contains("LiteMod 4CV")) amp = "LiteMod 4CV";
            else if (type.Contains("LiteMod SV")) amp = "LiteMod SV";
            else if (type.Contains("LiteMod CV")) amp = "LiteMod CV";
            else if (type.Contains("LiteMod HV")) amp = "LiteMod HV";
            else if (type.Contains("LiteMod LV")) amp = "LiteMod";
            else if (type.Contains("LiteMod")) amp = "LiteMod";
            else if (type.Contains("MiniMod")) amp = "MiniMod";

        }
        /// <summary>
        /// Families without an inner switch splice amp in directly, even "UnKnown". DSP-D, DSPMini
        /// and DSP-Lite accept only their listed models and otherwise keep "|Null|Null|", as does
        /// any unlisted dsp. ("DSP-Lite", "LiteMod 4HV") yields "|DSPL|LiteMod 4HV-DSP-L|".
        /// </summary>
        public static string Combination(string dsp, string amp)
        {
            string name = "|Null|Null|";
            switch (dsp)
            {
                case "CCnD":
                    name = "|CCnD|" + amp + "|";
                    break;
                case "DSP-D":
                    switch(amp)
                    {
                        case "DigiMod3004PFC2":
                            name = "|DSPD|DigiMod 3004 DSP-D|";
                            break;
                        case "DigiMod3004PFC4":
                            name = "|DSPD|DigiMod 3004 PFC4 DSP-D|";
                            break;
                        case "M50QH":
                            // Unlike every other result, this one fills the field before the first
                            // pipe.
                            name = "Powersoft|M-Series|M50QH|";
                            break;
                    }
                    break;
                case "DSP-X":
                    name = "|DSPX|" + amp + " DSP-X|";
                    break;
                case "DSP-T":
                    name = "|DSPT|" + amp + " DSP-T|";
                    break;
                case "AMP":
                    name = "|AMP|" + amp + "|";
                    break;
                case "DSPMini":
                    // DSPMini accepts only the plain LiteMod model and gives it the same name
                    // DSP-Lite does.
                    if (amp == "LiteMod") name = "|DSPL|LiteMod DSP-L|";
                    break;
                case "DSP-PRO":
                    name = "|DSPPRO|" + amp + " DSP-PRO|";
                    break;
                case "DSP-P25":
                    name = "|DSPP25|" + amp + " DSP-P25|";
                    break;
                case "DSP-Lite":
                    switch (amp)
                    {
                        case "LiteMod":
                            name = "|DSPL|LiteMod DSP-L|";
                            break;
                        case "LiteMod SV":
                            name = "|DSPL|LiteMod SV-DSP-L|";
                            break;
                        case "LiteMod CV":
                            name = "|DSPL|LiteMod CV-DSP-L|";
                            break;
                        case "LiteMod HV":
                            name = "|DSPL|LiteMod HV-DSP-L|";
                            break;
                        case "LiteMod 4HV":
                            name = "|DSPL|LiteMod 4HV-DSP-L|";
                            break;
                        case "LiteMod 4CV":
                            name = "|DSPL|LiteMod 4CV-DSP-L|";
                            break;
                        case "LiteMod 4HC":
                            name = "|DSPL|LiteMod 4HC-DSP-L|";
                            break;
                        case "LiteMod 4SV":
                            name = "|DSPL|LiteMod 4SV-DSP-L|";
                            break;
                        case "DigiMod3004PFC2":
                            name = "|DSPL|DigiMod 3004 PFC2 DSP-L|";
                            break;
                        case "DigiMod3004PFC4":
                            name = "|DSPL|DigiMod 3004 PFC4 DSP-L|";
                            break;
                        case "MiniMod":
                            name = "|DSPL|MiniMod 4-DSP-L|";
                            break;
                    }
                    break;
            }
            return name;
        }
        /// <summary>
        /// Always returns two fragments: the family key, then the model key. Several models share a
        /// key; "LiteMod SV", "LiteMod CV" and "DigiMod3004PFC2" all give "_DM3004P2_".
        /// ("DSP-Lite", "LiteMod 4HV") gives {"DSPL", "_LiteMod4HV_"}.
        /// </summary>
        public static string[] GetScanKey(string dsp, string amp)
        {
            List<string> list = new List<string>();
            switch (dsp)
            {
                case "DSP-X":
                    list.Add("DSPX_");
                    break;
                case "DSP-T":
                    list.Add("DSPT_");
                    break;
                case "DSP-D":
                    list.Add("DSPD_");
                    break;
                case "DSP-Lite":
                    list.Add("DSPL");
                    break;
                case "DSPMini":
                    list.Add("DSPMini_");
                    break;
                case "DSP-PRO":
                    list.Add("DSPP_");
                    break;
                case "DSP-P25":
                    list.Add("DSP25_");
                    break;
                // "AMP" and "CCnD" have no case here and get "DSPN_".
                default:
                    list.Add("DSPN_");
                    break;
            }
            switch (amp)
            {
                case "LiteMod SV":
                case "LiteMod CV":
                case "DigiMod3004PFC2":
                    list.Add("_DM3004P2_");
                    break;
                case "LiteMod 4HV":
                    list.Add("_LiteMod4HV_");
                    break;
                case "DigiMod3004PFC4":
                case "LiteMod 4CV":
                case "LiteMod 4SV":
                    list.Add("_DM3004P4_");
                    break;
                case "LiteMod HV":
                    list.Add("_LiteModHV_");
                    break;
                case "LiteMod 4HC":
                    list.Add("_LiteMod4HC_");
                    break;
                case "LiteMod":
                    list.Add("_LiteMod_");
                    break;
                case "MiniMod":
                    list.Add("_MiniMod4_");
                    break;
                default:
                    list.Add("ModN");
                    break;
            }
            return list.ToArray();
        }
    }
}
