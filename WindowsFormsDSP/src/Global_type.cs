/*
 * Declares two callback types, one taking text and one taking a product by reference, and a fixed
 * byte layout for a block of device state values.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public delegate void ShowMsg(string msg);

    public delegate void ShowProdForm(ref ProductDspBase prod);

    /// <summary>
    /// Pack = 1 removes padding, so the struct is 28 bytes in declaration order: twelve 2-byte
    /// fields, then four bytes. Reordering or resizing a field shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StateDspd
    {
        public short iout1;
        public short vout1;
        public short iout2;
        public short vout2;
        public short temperature;
        public short ioutrms1;
        public short ioutrms2;
        public short rLoad1;
        public short rLoad2;
        public ushort fault;
        public short p12v;
        public short n12v;
        public byte npc5;
        public byte ready;
        public byte extpower;
        public byte preset;
    }
}
