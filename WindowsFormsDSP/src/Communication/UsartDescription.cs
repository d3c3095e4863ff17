namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// One serial port as listed by CommDevices.
    /// </summary>
    public class UsartDescription
    {
        public string Name;
        public string Description;
        public string Manufacturer;
    }
}
