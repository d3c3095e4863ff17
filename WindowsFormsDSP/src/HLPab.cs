/*
 * Holds the three a and three b coefficients of a digital filter, starting as unity (1, 0, 0).
 * Both Set overloads overwrite elements in place, so the arrays remain the same objects.
 */
namespace WindowsFormsDSP
{
    public class HLPab
    {
        public double[] a = { 1f, 0, 0 };//数字滤波a系数
        public double[] b = { 1f, 0, 0 };//数字滤波b系数
        public void Set(HLPab ps)
        {
            this.a[0] = ps.a[0];
            this.a[1] = ps.a[1];
            this.a[2] = ps.a[2];
            this.b[0] = ps.b[0];
            this.b[1] = ps.b[1];
            this.b[2] = ps.b[2];
        }
        public void Set(double a0, double a1, double a2, double b0, double b1, double b2)
        {
            this.a[0] = a0;
            this.a[1] = a1;
            this.a[2] = a2;
            this.b[0] = b0;
            this.b[1] = b1;
            this.b[2] = b2;
        } 
    }
}
