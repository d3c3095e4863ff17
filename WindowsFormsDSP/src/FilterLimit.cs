/*
 * Collects the allowed maximum, minimum and step for up to six filter parameters: three
 * frequencies fc, fa and fb, two widths sa and sb, and gain. Each Set method writes one Limit.
 * Each filter's GetParaLimit fills only the slots it uses, so a slot the current filter skips
 * keeps whatever values it had before.
 */
namespace WindowsFormsDSP
{
    public class FilterLimit
    {
        public Limit fc = new Limit();
        public Limit fa = new Limit();
        public Limit fb = new Limit();
        public Limit sa = new Limit();
        public Limit sb = new Limit();
        public Limit gain = new Limit();

        /// <summary>
        /// Arguments are in max, min, step order, the reverse of the usual min–max order; the same
        /// holds for every setter below.
        /// </summary>
        public void Setfc(float max, float min, float step)
        {
            fc.max = max;
            fc.min = min;
            fc.step = step;
        }
        public void Setfa(float max, float min, float step)
        {
            fa.max = max;
            fa.min = min;
            fa.step = step;
        }
        public void Setfb(float max, float min, float step)
        {
            fb.max = max;
            fb.min = min;
            fb.step = step;
        }
        public void Setsa(float max, float min, float step)
        {
            sa.max = max;
            sa.min = min;
            sa.step = step;
        }
        public void Setsb(float max, float min, float step)
        {
            sb.max = max;
            sb.min = min;
            sb.step = step;
        }

        public void Setgain(float max, float min, float step)
        {
            gain.max = max;
            gain.min = min;
            gain.step = step;
        }
    }
};
