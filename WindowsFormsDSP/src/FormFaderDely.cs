using SyveTro;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Delay page: the gain page's faders set for the channel delays (code PEQOPerator.Dely, the
    /// 302 the page sends), shown in mS and m, with no mute or phase. Changes go out from OnlyDelay.
    /// </summary>
    public class FormFaderDely : FormFaderGain
    {
        public FormFaderDely(ref ProductDspBase prod) : base(ref prod)
        {
            msgSource = MsgSource.OnlyDelay;
        }
        protected override void InitFader(PictureBoxFaderGain f)
        {
            f.Code = (int)PEQOPerator.Dely;
            float max = product.GetDelayMax((DestGrop)f.Group, 0, f.Chan);
            f.SetMaxMin(max, 0, 0.00001f, f.Code, "{0:0.##}{1}", "mS", "m");
            // Both boxes show the stored delay: 0.01 reads 10 mS and 3.43 m.
            f.AvA = 1000f;
            f.AvB = 343f;
            f.SetKeDuLine(new string[] { string.Format("{0:0.##}mS", max * 1000), "0mS" });
            f.VisibleM = false;
        }
        protected override void ShowFader(PictureBoxFaderGain f)
        {
            ChanPara cp = Part((DestGrop)f.Group, f.Chan);
            if (cp != null) f.Value = cp.gain.delay;
        }
        protected override GainOp Apply(ChanPara cp, int code, float value, out MSG_TYPE cmd)
        {
            cp.gain.delay = value;
            cmd = MSG_TYPE.PEQ_DELY;
            return GainOp.OpDelay;
        }
    }
}
