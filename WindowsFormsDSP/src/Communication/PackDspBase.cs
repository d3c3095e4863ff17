/*
 * Hands out request UIDs from a static counter. Each read returns the current value and then
 * increments it, skipping any value whose low 16 bits are 0x3044.
 */
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// PackDSPDBase DSP设备的基础数据包，添加了基础的数据包功能
    /// </summary>
    public class PackDspBase
    {
        protected static uint uid = 0;
        public static uint UID
        {
            get
            {
                uint tmp;
                if ((uid & 0xffff) == 0x3044)
                    uid++;
                tmp = uid;
                uid++;
                return tmp;
            }
        }
    }
}
