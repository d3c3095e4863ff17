/*
 * Two matching overloads XOR the first count bytes of a list or an array into one check byte, then
 * raise the results 0, 2 and 3 by 10.
 */
using System.Collections.Generic;

namespace WindowsFormsDSP.Communication
{
public class Cacl
{
    public static byte Eor(List<byte> data, int count)
    {
        byte bcc = 0;
        for(int i = 0; i < count; i++)
        {
            bcc ^= data[i];
        }

        // Example: bytes 0x01, 0x03 XOR to 2, which is returned as 12. A raw 12 is also returned
        // as 12, so the two cases can't be told apart afterwards.
        switch(bcc)
        {
            case 0:
            case 2:
            case 3:
                bcc += 10;
                break;
        }
        return bcc;
    }

    public static byte Eor(byte[] data, int count)
    {
        byte bcc = 0;
        for(int i = 0; i < count; i++)
        {
            bcc ^= data[i];
        }

        switch(bcc)
        {
            case 0:
            case 2:
            case 3:
                bcc += 10;
                break;
        }
        return bcc;
    }
}
}
