/*
 * Parses an IPv4 string into a uint whose most significant byte is the first octet, on
 * little-endian hosts.
 */
using System;
namespace WindowsFormsDSP.Communication
{
    public class IVP4
    {
        public static uint
        GetAddress(string txt)
        {
            byte[] addr = System.Net.IPAddress.Parse(txt).GetAddressBytes();
            Array.Reverse(addr);
            return BitConverter.ToUInt32(addr, 0);
        }
    }
}
