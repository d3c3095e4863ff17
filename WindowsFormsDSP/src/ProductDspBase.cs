/*
 * Holds the identity, display text and per-channel limit selection shared by DSP products. Setting
 * Ident1 splits the identity text through DspAndDeviceName.Distinguish into a DSP model name and
 * an amplifier name, and the display properties build their text from those names, Sn and Alias.
 * Setting SchmeMode re-runs SetLimit, which uses DspMode, AmpMode and the scheme string to choose
 * a ChannelLimit[] table from DeviceLimit; an overload chooses by OutMode.Code instead. Ident1, or
 * IdentModify, must run before SchmeMode, because the limit choice reads both mode names.
 * ProductInit builds a ready DSPD product.
 */
using SyveTro;
using DPAM_SDK;
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace WindowsFormsDSP
{
    public abstract partial class ProductDspBase : ProductBase
    {
        public String PresetManagerState;
        public DspClass DspClass;

        //--------------------------------------------------------------------------------------------
        private string dspMode;
        /// <summary>
        /// Read-only to callers. Only SetDspAndAmpMode and IdentModify write the backing field, so
        /// it stays null until one of them runs.
        /// </summary>
        public string DspMode
        {
            get
            {
                return dspMode;
            }
        }
        private string ampMode;
        /// <summary>
        /// Written together with DspMode and under the same rules. Both must be non-null before
        /// TextTwo or the scheme-string limit path reads them.
        /// </summary>
        public string AmpMode
        {
            get
            {
                return ampMode;
            }
        }

        public Byte StatusPower = 1;
        public Byte remotePower = 1;
        public Byte StatusMute = 0;
        public Byte remoteMute = 0;
        /// <summary>
        /// Current per-channel limit table. Only the SetLimit overloads and their helpers write it.
        /// It holds whichever DeviceLimit array they pick, and no copy is made here. It stays null
        /// until one of them runs.
        /// </summary>
        public ChannelLimit[] limits;

        /// <summary>
        /// Backing field for SchmeMode. Writing it directly skips SetLimit, so limits would keep
        /// the table chosen for the old scheme.
        /// </summary>
        protected string schmemode;

        public abstract LinkTurn Link { get; }

        /// <summary>
        /// Every instance takes the next value of the static ProductBase.Count as its sid. If Count
        /// starts at 0, the first three products get sids 1, 2 and 3. Sn shows sid when no serial
        /// has been read.
        /// </summary>
        public ProductDspBase()
        {
            ProductBase.Count++;
            //去掉sn之后需要分配序号
            sid = ProductBase.Count;
        }

        public int SampleRate;

        /// <summary>
        /// Accepts a serial block only when it is exactly 16 bytes long and the same 32-bit value
        /// appears twice in it. Any other input returns without touching snArray or sn. A null
        /// argument throws at the Length check.
        /// </summary>
        public override void SnSet(Byte[] s)
        {
            if (s.Length != 16)
                return;
            // BitConverter reads bytes 5–8 and 9–12 in the machine's byte order. On a
            // little-endian machine, bytes 01 00 00 00 in both places give sn1 = sn2 = 1.
            uint sn1 = BitConverter.ToUInt32(s, 5);
            uint sn2 = BitConverter.ToUInt32(s, 9);
            if (sn1 != sn2)
                return;
            // The whole 16-byte block is kept, not just the decoded number. snArray must already
            // hold at least 16 elements, or Array.Copy throws.
            Array.Copy(s, snArray, 16);
            sn = sn1;
        }

        public override string Ident1
        {
            get
            {
                return ident1;
            }
            set
            {
                ident1 = value;
                // Every assignment re-derives DspMode and AmpMode, even when the text is
                // unchanged. It does not recompute limits, so SchmeMode or SetLimit has to be
                // applied again after the identity changes.
                SetDspAndAmpMode();
            }
        }
        public override string Ident2
        {
            get
            {
                return ident2;
            }
            set
            {
                // Plain store. Unlike Ident1, it derives nothing.
                ident2 = value;
            }
        }
        /// <summary>
        /// sn=0时显示（sid）
        /// </summary>
        public override String Sn
        {
            // With sn = 0 and sid = 3 this returns "(3)". With sn = 1234 it returns "1234".
            get
            {
                if (sn == 0)
                {
                    return string.Format("({0})", sid);
                }
                else
                {
                    return string.Format("{0}", sn);
                }
            }
        }

        /// <summary>
        /// 用于设备视图连接视图的后2列显示
        /// </summary>
        public override string NameDspAmpSn
        {
            get
            {
                // Joins the three parts with single spaces. DspMode "DSP-Lite", AmpMode "MiniMod",
                // sn 0 and sid 3 give "DSP-Lite MiniMod (3)".
                return string.Format("{0} {1} {2}", new object[] { DspMode, AmpMode, Sn });
            }
        }

        public override String NameDspAliasSn
        {
            get
            {
                // A non-empty Alias takes the place of the amplifier name. A null or empty Alias
                // falls back to AmpMode.
                return string.Format("{0} {1} {2}", new object[] { DspMode, string.IsNullOrEmpty(Alias) ? AmpMode : Alias,  Sn });
            }
        }

        public override string NameDspAmp
        {
            get
            {
                return string.Format("{0} {1}", new object[] { DspMode, AmpMode });
            }
        }

        /// <summary>
        /// Checked in order: the "UnKnown" marker in either mode wins; then an empty Alias, or one
        /// equal to AmpMode, gives DspMode plus Sn; otherwise Alias is shown alone. Equals is
        /// case-sensitive, and both modes must be non-null or the first test throws.
        /// </summary>
        public override string TextTwo
        {
            get
            {

                if ((DspMode.Equals("UnKnown")) || (AmpMode.Equals("UnKnown")))
                    return "UnKnown";
                else if (string.IsNullOrEmpty(Alias) || Alias.Equals(AmpMode))
                    return DspMode + " " + Sn;
                else
                    return Alias;
            }
        }

        public virtual ParaAreaBass ParaArea
        {
            get
            {
                // The base returns null, so callers must handle null unless the runtime type
                // overrides this property.
                return null;
            }
        }

        /// <summary>
        /// 确定DSPmode和AmpMode
        /// </summary>
        protected void SetDspAndAmpMode()
        {
            // Both names come from the same Distinguish call and are stored together, so DspMode
            // and AmpMode always describe the same Ident1.
            string dsp, device;
            DspAndDeviceName.Distinguish(Ident1, out dsp, out device);
            dspMode = dsp;
            ampMode = device;
        }

        /// <summary>
        /// 修改主界面中显示的名称，其中amp为LiteMod,DigiMod,MiniMod...
        /// </summary>
        /// <param name="dsp">型号名称</param>
        /// <param name="amp">功放名称</param>
        public virtual void IdentModify(string dsp, string amp)
        {
            // Sets both names directly from the arguments rather than parsing them back out of the
            // combined text, so they stay exactly as given.
            ampMode = amp;
            dspMode = dsp;
            string combinRes = DspAndDeviceName.Combination(dsp, amp);
            // Writes the field, not Ident1, so SetDspAndAmpMode does not run and cannot replace
            // the dsp and amp just stored with its own split of the combined text.
            this.ident1 = (combinRes.Clone()) as string;
            // Appends the raw sn with no separator. If Combination returns "X" and sn is 1234,
            // Ident2 becomes "X1234"; with sn 0 it ends in "0", not the "(sid)" form that Sn
            // shows.
            Ident2 = (combinRes.Clone() as string) + sn.ToString();
        }
        
        /// <summary>
        /// SchmeMode模式
        /// </summary>
        public string SchmeMode
        {
            get => schmemode;
            // Every assignment, even of the same value, recomputes limits and may show a message
            // box from the scheme-string path.
            set
            {
                // Stored before SetLimit runs, because SetLimitForDspLite reads SchmeMode back
                // through the property.
                schmemode = value;
                SetLimit();
            }
        }

        /// <summary>
        /// Dispatches on exact, case-sensitive DspMode text. "DSP-D" and "DSPMini" each get one
        /// fixed table whatever the amp or scheme. "DSP-PRO" and "DSP-T" depend on the amp only,
        /// and "DSP-Lite" on both amp and scheme. Any other value, including null (string ==
        /// accepts null), gets the generic four-channel table.
        /// </summary>
        public void SetLimit()
        {
            string dspMode = DspMode;
            if (dspMode == "DSP-D")
            {
                limits = DeviceLimit.DspdDigiMod_2xSE_BT;
            }
            else if (dspMode == "DSP-Lite")
            {
                SetLimitForDspLite();
            }
            else if (dspMode == "DSPMini")
            {
                limits = DeviceLimit.LiteMod4HC_2xSE_BT;
            }
            else if (dspMode == "DSP-PRO" || dspMode == "DSP-T")
            {
                SetLimitForDspProOrT();
            }
            else
            {
                limits = DeviceLimit.DspdDigiMod_4xSE___;
            }
        }

        /// <summary>
        /// AmpMode must be non-null, or StartsWith throws. An amp name that begins with "LiteMod"
        /// but matches no branch in SetLimitForLiteMod leaves limits as it was.
        /// </summary>
        private void SetLimitForDspLite()
        {
            string ampMode = AmpMode;
            string schmeMode = SchmeMode;
            if (ampMode.StartsWith("LiteMod"))
            {
                SetLimitForLiteMod(ampMode, schmeMode);
            }
            else if (ampMode == "DigiMod3004PFC2" || ampMode == "DigiMod3004PFC4")
            {
                // Both DigiMod 3004 variants share one set of tables.
                SetLimitForDigiMod(schmeMode);
            }
            else if (ampMode == "MiniMod")
            {
                SetLimitForMiniMod(schmeMode);
            }
            else { limits = DeviceLimit.DspdDigiMod_4xSE___; }
        }
/*
        LA4X 4xSE___
        DA5 4xSE___
        M68QH 4xSE___
        MiniMod 4xSE___
        LiteMod 4HC 4xSE___
        LiteMod 4SV 4xSE___
        LiteMod 4CV 4xSE___
        LiteMod 4HV 4xSE___
        DA4A00 4xSE___
        DA4C00 4xSE___
        DA4800 4xSE___
        DA4300 4xSE___
        DA4600 4xSE___
 */
        private void SetLimitForDspProOrT()
        {
            // Ignores the scheme entirely, and every branch picks a 4xSE table. Several names
            // share a table: "DA4600", "LiteMod HV" and "LiteMod 4HV" all use the 4HV table.
            // "LA4X", "DA5", "M68QH" and any unlisted amp use the generic one.
            string ampMode = AmpMode;
            if (ampMode == "DA4600") { limits = DeviceLimit.LiteMod4HV_4xSE___;}
            else if (ampMode == "DA4C00") { limits = DeviceLimit.LiteMod4EV_4xSE___; }
            else if (ampMode == "DA4A00") { limits = DeviceLimit.LiteMod4CV_4xSE___; }
            else if (ampMode == "DA4800") { limits = DeviceLimit.LiteMod4SV_4xSE___; }
            else if (ampMode == "DA4300") { limits = DeviceLimit.LiteMod4HC_4xSE___; }
            else if (ampMode == "LiteMod 4CV") { limits = DeviceLimit.LiteMod4CV_4xSE___; }
            else if (ampMode == "LiteMod HV") { limits = DeviceLimit.LiteMod4HV_4xSE___; }
            else if (ampMode == "LiteMod 4HV") { limits = DeviceLimit.LiteMod4HV_4xSE___; }
            else if (ampMode == "LA4X") { limits = DeviceLimit.DspdDigiMod_4xSE___; }
            else if (ampMode == "LiteMod 4HC") { limits = DeviceLimit.LiteMod4HC_4xSE___; }
            else if (ampMode == "MiniMod") { limits = DeviceLimit.MiniMod_4xSE___; }
            else if (ampMode == "LiteMod 4SV") { limits = DeviceLimit.LiteMod4SV_4xSE___; }
            else if (ampMode == "LiteMod") { limits = DeviceLimit.LiteMod4HC_4xSE___; }
            else if (ampMode == "DA5") { limits = DeviceLimit.DspdDigiMod_4xSE___; }
            else if (ampMode == "M68QH") { limits = DeviceLimit.DspdDigiMod_4xSE___; }
            else { limits = DeviceLimit.DspdDigiMod_4xSE___; }
        }

        /// <summary>
        /// Chooses by exact amp name, then by scheme string. Both matches are case-sensitive and
        /// ordinal. The single-channel names ("LiteMod SV", "LiteMod CV", "LiteMod HV", "LiteMod")
        /// accept only 1xBTL, 2xSE and 2xSE+1xBTL. The "4" names also accept 1xPBTL, 2xPTL, 2xBTL
        /// and 4xSE. An unmatched scheme, including null, assigns that branch's default table and
        /// then shows a message saying no suitable limit was found.
        /// </summary>
        private void SetLimitForLiteMod(string ampMode, string schmeMode)
        {
            if (ampMode == "LiteMod SV")
            {
                switch (schmeMode)
                {
                    case "1xBTL":
                        limits = DeviceLimit.LiteModSV__1xBTL__; break;
                    case "2xSE":
                        limits = DeviceLimit.LiteModSV__2xSE___; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4SV_2xSE_BT; break;
                    default:
                        limits = DeviceLimit.LiteMod4SV_2xSE_BT;
                        // The table is assigned before the message is shown, so limits is already
                        // set whatever the dialog does.
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod CV")
            {
                switch (schmeMode)
                {
                    case "1xBTL":
                        limits = DeviceLimit.DsplDigiMod_1xBTL__; break;
                    case "2xSE":
                        limits = DeviceLimit.DsplDigiMod_2xSE___; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.DsplDigiMod_2xSE_BT; break;
                    default:
                        limits = DeviceLimit.LiteMod4SV_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod 4HV")
            {
                switch (schmeMode)
                {
                    case "1xPBTL":
                        limits = DeviceLimit.LiteMod4HV_1xPBTL_; break;
                    case "2xPTL":
                        limits = DeviceLimit.LiteMod4HV_2xPTL__; break;
                    case "2xBTL":
                        limits = DeviceLimit.LiteMod4HV_2xBTL__; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4HV_2xSE_BT; break;
                    case "4xSE":
                        limits = DeviceLimit.LiteMod4HV_4xSE___; break;
                    default:
                        limits = DeviceLimit.LiteMod4HV_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod HV")
            {
                switch (schmeMode)
                {
                    case "1xBTL":
                        limits = DeviceLimit.LiteModHV__1xBTL__; break;
                    case "2xSE":
                        limits = DeviceLimit.LiteModHV__2xSE___; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4HV_2xSE_BT; break;
                    default:
                        limits = DeviceLimit.LiteMod4HV_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod 4CV")
            {
                switch (schmeMode)
                {
                    case "1xPBTL":
                        limits = DeviceLimit.LiteMod4CV_1xPBTL_; break;
                    case "2xPTL":
                        limits = DeviceLimit.LiteMod4CV_2xPTL__; break;
                    case "2xBTL":
                        limits = DeviceLimit.LiteMod4CV_2xBTL__; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4CV_2xSE_BT; break;
                    case "4xSE":
                        limits = DeviceLimit.LiteMod4CV_4xSE___; break;
                    default:
                        limits = DeviceLimit.LiteMod4CV_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod 4HC")
            {
                switch (schmeMode)
                {
                    case "1xPBTL":
                        limits = DeviceLimit.LiteMod4HC_1xPBTL_; break;
                    case "2xPTL":
                        limits = DeviceLimit.LiteMod4HC_2xPTL__; break;
                    case "2xBTL":
                        limits = DeviceLimit.LiteMod4HC_2xBTL__; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4HC_2xSE_BT; break;
                    case "4xSE":
                        limits = DeviceLimit.LiteMod4HC_4xSE___; break;
                    default:
                        limits = DeviceLimit.LiteMod4HC_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod")
            {
                switch (schmeMode)
                {
                    case "1xBTL":
                        limits = DeviceLimit.LiteModLV__1xBTL__; break;
                    case "2xSE":
                        limits = DeviceLimit.LiteModLV__2xSE___; break;
                        case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4HC_2xSE_BT; break;
                    default:
                        limits = DeviceLimit.LiteMod4HC_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
            else if (ampMode == "LiteMod 4SV")
            {
                switch (schmeMode)
                {
                    case "1xPBTL":
                        limits = DeviceLimit.LiteMod4SV_1xPBTL_; break;
                    case "2xPTL":
                        limits = DeviceLimit.LiteMod4SV_2xPTL__; break;
                    case "2xBTL":
                        limits = DeviceLimit.LiteMod4SV_2xBTL__; break;
                    case "2xSE+1xBTL":
                        limits = DeviceLimit.LiteMod4SV_2xSE_BT; break;
                    case "4xSE":
                        limits = DeviceLimit.LiteMod4SV_4xSE___; break;
                    default:
                        limits = DeviceLimit.LiteMod4HV_2xSE_BT;
                        MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                        break;
                }
            }
        }
        
        /// <summary>
        /// Accepts 1xBTL, 2xBTL, 2xSE and 2xSE+1xBTL. There is no 4xSE case, so "4xSE" takes the
        /// default branch: the 2xSE+1xBTL table plus the message.
        /// </summary>
        private void SetLimitForDigiMod(string schmeMode)
        {
            switch (schmeMode)
            {
                case "1xBTL":
                    limits = DeviceLimit.DsplDigiMod_1xBTL__; break;
                case "2xBTL":
                    limits = DeviceLimit.DsplDigiMod_2xBTL__; break;
                case "2xSE":
                    limits = DeviceLimit.DsplDigiMod_2xSE___; break;
                case "2xSE+1xBTL":
                    limits = DeviceLimit.DsplDigiMod_2xSE_BT; break;
                default: 
                    limits = DeviceLimit.DsplDigiMod_2xSE_BT;
                    MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                    break;
            }
        }

        /// <summary>
        /// Accepts 1xPBTL, 2xBTL, 2xPTL, 2xSE+1xBTL and 4xSE. "1xBTL" and "2xSE" are not cases
        /// here, so they take the default branch with its message.
        /// </summary>
        private void SetLimitForMiniMod(string schmeMode)
        {
            switch (schmeMode)
            {
                case "1xPBTL":
                    limits = DeviceLimit.MiniMod_1xPBTL_; break;
                case "2xBTL":
                    limits = DeviceLimit.MiniMod_2xBTL__; break;
                case "2xPTL":
                    limits = DeviceLimit.MiniMod_2xPTL__; break;
                case "2xSE+1xBTL":
                    limits = DeviceLimit.MiniMod_2xSE_BT; break;
                case "4xSE":
                    limits = DeviceLimit.MiniMod_4xSE___; break;
                default: 
                    limits = DeviceLimit.MiniMod_2xSE_BT;
                    MessageBoxEx.Show(schmeMode + " 未找到合适的Limit");
                    break;
            }
        }

        /// <summary>
        /// Picks limits from an OutMode.Code instead of a scheme string, and ignores DspMode. It
        /// looks up AmpMode case-insensitively, then the code. If either lookup misses, it uses the
        /// generic map, and if the code is missing there too, limits is left unchanged. No message
        /// is shown on this path, and a null AmpMode makes TryGetValue throw.
        /// </summary>
        public void SetLimit(OutMode.Code code)
        {
            // Rebuilt on every call. In each amp row, 2xSE, 2xPTL and 1xSE reuse that amp's 4xSE
            // table, and 1xBTL and 1xPBTL reuse its 2xBTL table. "LiteMod HV" shares the 4HV
            // tables, and "LiteMod" shares the 4HC tables.
            var byAmp = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>>(StringComparer.OrdinalIgnoreCase)
            {
                ["LiteMod 4CV"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.LiteMod4CV_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.LiteMod4CV_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.LiteMod4CV_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.LiteMod4CV_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.LiteMod4CV_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.LiteMod4CV_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.LiteMod4CV_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.LiteMod4CV_4xSE___,
                },
                ["LiteMod 4HV"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.LiteMod4HV_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.LiteMod4HV_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.LiteMod4HV_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.LiteMod4HV_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.LiteMod4HV_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.LiteMod4HV_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.LiteMod4HV_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.LiteMod4HV_4xSE___,
                },
                ["LiteMod HV"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.LiteMod4HV_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.LiteMod4HV_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.LiteMod4HV_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.LiteMod4HV_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.LiteMod4HV_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.LiteMod4HV_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.LiteMod4HV_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.LiteMod4HV_4xSE___,
                },
                ["LiteMod 4SV"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.LiteMod4SV_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.LiteMod4SV_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.LiteMod4SV_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.LiteMod4SV_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.LiteMod4SV_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.LiteMod4SV_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.LiteMod4SV_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.LiteMod4SV_4xSE___,
                },
                ["LiteMod 4HC"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.LiteMod4HC_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.LiteMod4HC_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.LiteMod4HC_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.LiteMod4HC_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.LiteMod4HC_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.LiteMod4HC_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.LiteMod4HC_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.LiteMod4HC_4xSE___,
                },
                ["MiniMod"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.MiniMod_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.MiniMod_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.MiniMod_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.MiniMod_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.MiniMod_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.MiniMod_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.MiniMod_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.MiniMod_4xSE___,
                },
                ["LiteMod"] = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
                {
                    [OutMode.Code.Schme_4xSE___]  = DeviceLimit.LiteMod4HC_4xSE___,
                    [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.LiteMod4HC_2xSE_BT,
                    [OutMode.Code.Schme_2xSE___]  = DeviceLimit.LiteMod4HC_4xSE___,
                    [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.LiteMod4HC_4xSE___,
                    [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.LiteMod4HC_2xBTL__,
                    [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.LiteMod4HC_2xBTL__,
                    [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.LiteMod4HC_2xBTL__,
                    [OutMode.Code.Schme_1xSE___]  = DeviceLimit.LiteMod4HC_4xSE___,
                },
            };

            // Same pattern as the amp rows, built on the DspdDigiMod tables. For example, AmpMode
            // "DA4600" with Schme_2xSE_BT is not in byAmp, so it resolves here to
            // DspdDigiMod_2xSE_BT.
            var defaultMap = new System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]>
            {
                [OutMode.Code.Schme_4xSE___]  = DeviceLimit.DspdDigiMod_4xSE___,
                [OutMode.Code.Schme_2xSE_BT]  = DeviceLimit.DspdDigiMod_2xSE_BT,
                [OutMode.Code.Schme_2xSE___]  = DeviceLimit.DspdDigiMod_4xSE___,
                [OutMode.Code.Schme_2xPTL__]  = DeviceLimit.DspdDigiMod_4xSE___,
                [OutMode.Code.Schme_2xBTL__]  = DeviceLimit.DspdDigiMod_2xBTL__,
                [OutMode.Code.Schme_1xBTL__]  = DeviceLimit.DspdDigiMod_2xBTL__,
                [OutMode.Code.Schme_1xPBTL_]  = DeviceLimit.DspdDigiMod_2xBTL__,
                [OutMode.Code.Schme_1xSE___]  = DeviceLimit.DspdDigiMod_4xSE___,
            };

            System.Collections.Generic.Dictionary<OutMode.Code, ChannelLimit[]> map;
            ChannelLimit[] limitArray;

            // The code lookup runs only when the amp is found. AmpMode "minimod" with
            // Schme_1xPBTL_ matches the "MiniMod" row and yields MiniMod_2xBTL__.
            if (byAmp.TryGetValue(AmpMode, out map) && map.TryGetValue(code, out limitArray))
                limits = limitArray;
            else if (defaultMap.TryGetValue(code, out limitArray))
                limits = limitArray;
        }

        /// <summary>
        /// 构造低配版DSP
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ProductDspBase ProductInit(DspClass type)
        {
            // Only DspClass.DSPD produces a product. Every other value returns null, and callers
            // must check for it. The new ProductDspd still runs this class's constructor, so it
            // takes the next sid.
            if (type == DspClass.DSPD)
            {
                // Built as read/write, with an MCU update helper created with the APP_PUBLIC flag.
                ProductDspd product = new ProductDspd()
                {
                    isReadWrite = true,
                    mcu = new DPAM_SDK.McuUpdata(McuFlag.APP_PUBLIC)
                };
                // ParaArraySet runs before the product is returned, so callers receive it with
                // this step already applied.
                product.ParaArraySet(-1);
                return product;
            }
            return null;
        }

        /// <summary>
        /// The base Import returns null and the base Export writes nothing. They only do work where
        /// the runtime type overrides them.
        /// </summary>
        public virtual string Import(XmlNode node) { return null; }
        public virtual void Export(ImExportXml ex) { }

    }
}
