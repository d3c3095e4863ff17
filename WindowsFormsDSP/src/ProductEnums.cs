namespace WindowsFormsDSP
{
    /// <summary>
    /// Where a product lives: found by a scan (Remote), built offline or unbound (Virtual), or
    /// being taken off the scan list (RemoteToVirtual).
    /// </summary>
    public enum EntityState : int
    {
        None = 0,
        Remote,
        Virtual,
        RemoteToVirtual
    }

    /// <summary>
    /// Status of a tile in the workspace.
    /// </summary>
    public enum DeviceEntityStatus : int
    {
        None = 0,
        Virtual,
        Leave,
        Busy,
        Inited
    }

    /// <summary>
    /// Product family of a DSP device; only DSPD has a page (FormDSP).
    /// </summary>
    public enum DspClass : int
    {
        DSPD = 0,
        AMPP
    }
}
