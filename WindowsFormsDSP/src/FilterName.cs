/*
 * Maps filter codes to display names in English and Chinese and to short captions, and maps names
 * back to codes. The main tables are indexed by the PEQcode value; blank entries fill codes that
 * have no name. The _HLC tables do the same for HLCCode. The static Language setting chooses
 * Chinese only when it equals "zh-CN".
 */
namespace WindowsFormsDSP
{
    /// <summary>
    /// 滤波器名称
    /// </summary>
    public class FilterName
    {
        /// <summary>
        /// Checked by GetName and GetHLCName; any value other than "zh-CN" selects English.
        /// </summary>
        public static string Language = "";
        public static string[] English =
                    {
                "Peaking","Mesa", "", "AllPass1ST",
                "", "", "", "",
                "", "",
                "", "LowShelving", "HighShelving",
                "LowPass","HighPass"  ,"BandPass",
                "BandStop" ,"AllPass"
            };

        public static string[] Chinese =
                    {
                        "峰值", "Mesa", "", "一阶全通",
                        "", "", "", "",
                        "", "",
                        "", "低架", "高架",
                        "低通", "高通", "带通",
                        "带阻", "全通"
                    };

        /// <summary>
        /// Short captions shown on filter buttons, aligned index for index with English and
        /// Chinese; the three-space entries keep captions the same width.
        /// </summary>
        public static string[] Simple =
                    {
                        "PEQ","MESA", "   ", "PF1",
                        "   ", "   ", "   ", "   ",
                        "   ", "   ",
                        "   ", "LSH", "HSH",
                        "LPF", "HPF", "BPF",
                        "BSF", "PF"
                    };

        public static string[] English_HLC =
                    {
                      "Butterworth", "Bessel", "Linkwitz-Riley"
                    };

        public static string[] Chinese_HLC =
                    {
                        "巴特沃斯", "贝塞尔", "林克维茨-赖利"
                    };

        public static string[] Simple_HLC = { "BTW", "BES", "L-R" };
        /// <summary>
        /// 通过滤波器代码,获得滤波器名称, 根据当前系统的语言按顺序提取滤波器名字
        /// </summary>
        /// <param name="code">滤波器代码,顺序为英文->中文</param>
        /// <returns></returns>
        public static string GetName(int code)
        {

            // code is used directly as an array index, so a value outside 0..17 throws
            // IndexOutOfRangeException.
            if (FilterName.Language == "zh-CN")
                return FilterName.Chinese[code];

            return FilterName.English[code];
        }

        public static string GetHLCName(int code)
        {
            if (FilterName.Language == "zh-CN")
                return FilterName.Chinese_HLC[code];

            return FilterName.English_HLC[code];
        }


        /// <summary>
        /// 将过滤器名字转换为代码
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static PEQcode NameToCode(string name)
        {
            // Matches either language and casts the array index straight to PEQcode, so each table
            // position must equal its enum value. An unknown name falls back to Peaking.
            for (uint i = 0; i < FilterName.English.Length; i++)
            {
                if (name == FilterName.English[i] || name == FilterName.Chinese[i])
                    return (PEQcode)i;
            }
            return PEQcode.Peaking;
        }

        /// <summary>
        /// An unknown name falls back to Bessel, which is index 1 in the HLC tables.
        /// </summary>
        public static HLCCode NameToHLCCode(string name)
        {
            for (uint i = 0; i < FilterName.English_HLC.Length; i++)
            {
                if (name == FilterName.English_HLC[i] || name == FilterName.Chinese_HLC[i])
                    return (HLCCode)i;
            }

            return HLCCode.Bessel;
        }

    }
};
