namespace WindowsFormsDSP
{
    /// <summary>
    /// 计算边界限制
    /// </summary>
    public class Unit
    {
        public double x0;
        public double x1;
        public double y0;
        public double y1;
        public double k;
        public double c;
        public Unit()
        {

        }
        /// <summary>
        /// Stores two points and the line y = k*x + c through them. If the x values or the y values
        /// are equal, k = 0 and c = y0, giving a flat line. Example: (0,0) and (2,4) give k = 2, c
        /// = 0.
        /// </summary>
        public Unit(double x0, double x1, double y0, double y1)
        {
            this.x0 = x0;
            this.x1 = x1;
            this.y0 = y0;
            this.y1 = y1;
            if (x0 == x1 || y0 == y1)
            {
                k = 0;
                c = y0;
            }
            else
            {
                k = (y1 - y0) / (x1 - x0);
                c = y0 - x0 * k;
            }
        }
    }
}
