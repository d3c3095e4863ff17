/*
 * Carries a preset operation's settings: op code, two flag masks, folder, stop flag, source
 * product and callbacks.
 */
namespace WindowsFormsDSP.Communication
{
    public class PresetManagePara
    {
        public ParaOpCode opear;
        public ulong ParaFlag;
        public ulong EnvrFlag;
        public string Folder;
        public bool stop;
        public ProductDspBase pd_sour;
        public DelegateProgress delegateProgress;
        public DelegateOperStop delegateOperStop;
    }
}
