namespace WindowsFormsDSP
{
    /// <summary>
    /// One block of the scheme diagram: whether the scheme has it and the column it is drawn in.
    /// </summary>
    public class SchmeFuncUnit
    {
        public bool enable;
        public int col;
    }
}
