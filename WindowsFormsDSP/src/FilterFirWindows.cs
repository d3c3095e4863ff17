/*
 * Extends the FIR filter with a code field and an f0 field defaulting to 200. Its static lookup
 * maps four filter-type names to FIRcode values by their position in EQname.
 */
namespace WindowsFormsDSP
{
    /// <summary>
    /// FIR滤波器
    /// </summary>
    public class FilterFirWindows : FilterFir
    {
        /// <summary>
        /// 滤波器代码
        /// </summary>
        public FIRcode code;

        /// <summary>
        /// 短通点，固定的保护频带
        /// </summary>
        public float f0 = 200;


        private static string[] EQname = { "BandPass", "BandStop", "HighPass", "LowPass" };

        /// <summary>
        /// 新建一个FIR实例
        /// </summary>
        public FilterFirWindows()
        {

        }

        /// <summary>
        /// 新建一个FIR实例
        /// </summary>
        /// <param name="num">抽头数</param>
        public FilterFirWindows(int num)
        {
            if (num != 0)
            {
                HnDsp = new double[num];
                HnCac = new double[num];
                HnDsp[num - 1] = 1;
                HnCac[0] = 1;
            }
        }

        /// <summary>
        /// 名称->代码
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static FIRcode NameToCode(string name)
        {
            // The index is cast straight to FIRcode, so the enum values 0 to 3 must follow the
            // EQname order; a null or unknown name falls back to BandPass.
            for (uint i = 0; i < 4; i++)
            {
                if (name == EQname[i])
                    return (FIRcode)i;
            }
            return FIRcode.BandPass;
        }
    }

}
