/*
 * Pairs a product with a uint channel flag value, and chanNums is a shared constant of 4.
 */
namespace WindowsFormsDSP
{
    public class LinkDevice
    {
        public static readonly int chanNums = 4;
        public ProductDspBase prod;
        public uint chanFlag;
    }
}
