using WindowsFormsDSP;

namespace DPAM_SDK
{
    /// <summary>
    /// Firmware image for the public application area.
    /// </summary>
    public class McuUpdata : ProductMcu
    {
        public McuFlag Flag;

        public McuUpdata(McuFlag flag)
        {
            Flag = flag;
        }
    }
}
