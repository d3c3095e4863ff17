/*
 * Pairs display labels with command strings by position: Ident[i] names Commend[i]. Both hold ten
 * entries, so a new command must be added to both at the same index.
 */
using System.Windows.Forms;


namespace WindowsFormsDSP
{
    public class CmdList
    {
        public static readonly string[] Ident =
       { "状态",
         "环境变量","环境变量复位","环境变量复位", "字创建",
          "字读","复位","休眠","Oled","固定音量"};
        public static readonly string[] Commend =
       { "StateRead",
         "VariaRead","VariaRest DPAM IDL","VariaRest 3823719188 3006678620","WordCread 3823719188 3006678620",
         "SafeRead","ResetWrite","IdleFunc","OledFunc","FixedVol"};
        public CmdList()
        {

        }
    }
}
