/*
 * Holds integer minimum and maximum bounds for gain, phase and frequency. The constructor leaves
 * them all at 0.
 */
namespace WindowsFormsDSP
{
    public class ViewSetPara
    {
        public int Gain_Max;
        public int Gain_Min;
        public int PhaseMax;
        public int PhaseMin;
        public int FrequMax;
        public int FrequMin;

        public ViewSetPara()
        {

        }
    }
}
