namespace WindowsFormsDSP
{
    public class DeviceGain
    {
        /// <summary>
        /// Stored as float, unlike the short power and vpeak values.
        /// </summary>
        public float gain;		//DAC DVC
        public short power;		//headphone out power
        public short vpeak;	//measure vpeak
        public DeviceGain()
        {
        }
    }
}
