/*
 * Holds a pair of double coefficients k and c, which stay zero unless the two-argument constructor
 * sets them.
 */
namespace WindowsFormsDSP
{
    public class KC
    {
        public double k, c;
        public KC()
        {

        }
        public KC(double k, double c)
        {
            this.k = k;
            this.c = c;
        }
    }
}
