/*
 * Holds a float range, max and min, and a step size, with no logic of its own.
 */
namespace WindowsFormsDSP
{
    public class Limit
    {
        public float max;
        public float min;
        public float step;
        public Limit() { }
    }
}
