/*
 * Holds a polyline and, for each segment i between points i and i+1, the line y = k[i]*x + c[i].
 */
namespace WindowsFormsDSP
{
    /// <summary>
    /// 计算边界限制
    /// </summary>
    public class UnitMult
    {
        public double[] x;
        public double[] y;
        public double[] k;
        public double[] c;
        public UnitMult()
        {

        }
        public UnitMult(double[] x, double[] y)
        {
            this.x = x;
            this.y = y;
            // n points give n - 1 segments. x must have at least one element, and y must be at
            // least as long as x.
            k = new double[x.Length - 1];
            c = new double[x.Length - 1];
            for (int i = 0; i < x.Length - 1; i++)
            {
                // A vertical or flat segment is stored as the constant y[i]. Example: (1,2) to
                // (3,6) gives k = 2, c = 0.
                if (x[i] == x[i + 1] || y[i] == y[i + 1])
                {
                    k[i] = 0;
                    c[i] = y[i];
                }
                else
                {
                    k[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]);
                    c[i] = y[i] - x[i] * k[i];
                }
            }
        }
    }
}
