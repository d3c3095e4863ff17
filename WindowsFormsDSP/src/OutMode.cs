/*
 * Lookup tables for the output schemes. They hold display names, a Code enum, and per-scheme Flag
 * and Mixr bitmasks, and every table is indexed by the enum value.
 */
namespace WindowsFormsDSP
{
    public class OutMode
    {
        /// <summary>
        /// 2通道SE输出,1通道BTL输出
        /// </summary>
        public const string Schme_2xSE_BT = "2xSE+1xBTL";
        public const string Schme_4xSE___ = "4xSE";
        public const string Schme_2xSE___ = "2xSE";

        public const string Schme_2xPTL__ = "2xPTL";
        public const string Schme_2xBTL__ = "2xBTL";
        public const string Schme_1xBTL__ = "1xBTL";
        public const string Schme_1xPBTL_ = "1xPBTL";
        public const string Schme_1xSE___ = "1xSE";
        /// <summary>
        /// Each value is the index into Name, Flag and Mixr, so all three arrays must keep this
        /// order. For example, Code.Schme_2xSE_BT is 1, and Name[1] is 2xSE+1xBTL.
        /// </summary>
        public enum Code
        {
            Schme_4xSE___ = 0,
            Schme_2xSE_BT = 1,
            Schme_2xSE___ = 2,
            Schme_2xPTL__ = 3,
            Schme_2xBTL__ = 4,
            Schme_1xBTL__ = 5,
            Schme_1xPBTL_ = 6,
            Schme_1xSE___ = 7,
        }
        public static readonly string[] Name = new string[]
        {
            Schme_4xSE___,
            Schme_2xSE_BT,
            Schme_2xSE___,
            Schme_2xPTL__,
            Schme_2xBTL__,
            Schme_1xBTL__,
            Schme_1xPBTL_,
            Schme_1xSE___,
        };
        /// <summary>
        /// The number of set bits equals the channel total in the scheme name. 0x0f has four bits
        /// for 4xSE, 0x07 has three for 2xSE+1xBTL, 0x03 has two, and 0x01 has one.
        /// </summary>
        public static readonly uint[] Flag = new uint[]
        {
            0x0f,   //Schme_4xSE___
            0x07,   //Schme_2xSE_BT
            0x03,   //Schme_2xSE___
            0x03,   //Schme_2xPTL__
            0x03,   //Schme_2xBTL__
            0x01,   //Schme_1xBTL__
            0x01,   //Schme_1xPBTL_
            0x01,   //Schme_1xSE___
        };
        /// <summary>
        /// Shifts bind tighter than |, so each entry is a sum of single bits. For example, the 4xSE
        /// entry is 1 + 0x20 + 0x400 + 0x8000 = 0x8421, and the 2xBTL entry is 0x2211.
        /// </summary>
        public static readonly uint[] Mixr = new uint[]
        {
            0x01<<0 | 0x01<<5 | 0x01<<10 | 0x01<<15,    //Schme_4xSE___ 
            0x01 << 0 | 0x01 << 5 | 0x01 << 10 | 0x01 << 14, //Schme_2xSE_BT 
            0x01 << 0 | 0x01 << 5,                      //Schme_2xSE___ 
            0x01 << 0 | 0x01 << 5,                      //Schme_2xPTL__ 
            0x01 << 0 | 0x01 << 4 | 0x01 << 9 | 0x01 << 13, //Schme_2xBTL__ 
            0x01 << 0 | 0x01 << 4,                      //Schme_1xBTL__ 
            0x01 << 0 | 0x01 << 4,                      //Schme_1xPBTL_ 
            0x01 << 0,                                  //Schme_1xSE___ 
        };
    }
}
