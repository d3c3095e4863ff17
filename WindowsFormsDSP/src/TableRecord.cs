/*
 * Pairs an integer address with a length, both set by the constructor.
 */
namespace WindowsFormsDSP
{
    public class TableRecord
    {
        public int addres;
        public int length;
        public TableRecord(int a, int l)
        {
            addres = a;
            length = l;
        }
    }
}
