namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// Called from the scan thread once a HelperScan has finished.
    /// </summary>
    public delegate void DelegateHelperScan(HelperScan scan);

    /// <summary>
    /// Progress text of a batch preset operation on the device with this sid.
    /// </summary>
    public delegate void DelegateProgress(int sid, string text);

    /// <summary>
    /// A batch preset operation on the device with this sid has ended.
    /// </summary>
    public delegate void DelegateOperStop(int sid);
}
