namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// Kind of communication interface a helper stands for.
    /// </summary>
    public enum HardwareEnum : int
    {
        Win32_SerialPort,
        Win32_NetworkAdapter
    }
}
