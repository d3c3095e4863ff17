using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Dynamic EQ bands of a group's output template (FtArryDEQ). A band's filter index follows
    /// the IIR bands, the two cuts and the FIR, as in OutPutPara's layout.
    /// </summary>
    public class FormGroupOutDEQ : FormGroupPEQBass
    {
        public FormGroupOutDEQ(ref GroupBase group)
        {
            this.group = group;
            dest = DestGrop.OutMid;
            MsgSource = MsgSource.OutPutDEQ;
            this.Text = group.Ident;
            ParaUpdata();
            Show();
        }
        private OutPutPara Put { get { return (OutPutPara)chanPara; } }
        protected override FilterIIR[] Bands { get { return Put.FtArryDEQ; } }
        protected override int CountBands { get { return Put.CountFtDEQ; } }
        protected override int BandIndex(int n)
        {
            return Put.CountFt + 3 + n;
        }
    }
}
