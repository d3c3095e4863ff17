/*
 * Converts between byte arrays and marshalled structures through a temporary unmanaged buffer, and
 * between byte arrays and hex text. Each struct conversion allocates with AllocHGlobal, copies
 * across, then frees the buffer before returning. The short overloads forward to the length-taking
 * ones with the full array length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace WindowsFormsDSP
{
    public class Converter
    {
        /// <summary>
        /// Zeroes unmanaged memory from managed code: kernel32's RtlZeroMemory is not there under Mono.
        /// </summary>
        private static void ZeroMemory(IntPtr dest, IntPtr size)
        {
            // A new managed array starts zeroed, so copying it over the buffer clears size bytes;
            // size must fit in an int.
            Marshal.Copy(new byte[(int)size], 0, dest, (int)size);
        }

        public static byte[] StructToBytes(object obj)
        {
            int size = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            // fDeleteOld is false because the buffer is freshly allocated and holds no earlier
            // structure to release.
            Marshal.StructureToPtr(obj, buffer, false);
            byte[] rtn = new byte[size];
            Marshal.Copy(buffer, rtn, 0, size);
            Marshal.FreeHGlobal(buffer);
            return rtn;
        }

        public static object BytesToStruct(byte[] buf, int len, Type type)
        {
            IntPtr buffer = Marshal.AllocHGlobal(len);
            // Zero-filling first means that when buf is shorter than len, the fields past its end
            // read as zero; e.g. len 8 with a 6-byte buf leaves the last two bytes 0.
            ZeroMemory(buffer, (IntPtr)len);
            Marshal.Copy(buf, 0, buffer, Math.Min(buf.Length, len));
            object rtn = Marshal.PtrToStructure(buffer, type);
            Marshal.FreeHGlobal(buffer);
            return rtn;
        }

        public static void BytesToStruct(byte[] buf, int len, ref object rtn)
        {
            IntPtr buffer = Marshal.AllocHGlobal(len);
            // Unlike the Type overload there is no zero-fill or Math.Min here: len must not exceed
            // buf.Length or Marshal.Copy throws, and rtn must already hold an instance to fill.
            Marshal.Copy(buf, 0, buffer, len);
            Marshal.PtrToStructure(buffer, rtn);
            Marshal.FreeHGlobal(buffer);
        }

        public static void BytesToStruct(byte[] buf, ref object rtn)
        {
            BytesToStruct(buf, buf.Length, ref rtn);
        }

        public static object BytesToStruct(byte[] buf, Type type)
        {
            return BytesToStruct(buf, buf.Length, type);
        }

        // "01 02,0AH" 형태의 16진 문자열을 바이트 배열로 변환
        public static byte[] GetBytes(string str)
        {
            List<byte> rtn = new List<byte>();
            if (string.IsNullOrWhiteSpace(str))
            {
                return rtn.ToArray();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            string hex = "";
            int count = str.Length;
            for (int i = 0; i < count; i++)
            {
                char ch = (char)bytes[i];
                if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'F') || (ch >= 'a' && ch <= 'f'))
                {
                    hex += ch.ToString();
                    if (hex.Length == 2)
                    {
                        rtn.Add(byte.Parse(hex, NumberStyles.HexNumber));
                        hex = "";
                    }
                }
                // Bytes that are neither hex digits nor separators skip the flush, so "1x2" gives
                // 0x12; a space, comma, 'H' or the final character ends a run, so "01 02,0AH"
                // gives 01 02 0A.
                if (ch != ' ' && ch != ',' && ch != 'H' && i + 1 != count)
                {
                    continue;
                }
                if (hex != "")
                {
                    // A run longer than two hex digits is split into pairs above, so "123" yields
                    // 12, 03.
                    rtn.Add(byte.Parse(hex, NumberStyles.HexNumber));
                }
                hex = "";
            }
            return rtn.ToArray();
        }

        public static string BytesToString(byte[] data)
        {
            if (data == null)
            {
                return "Null";
            }
            string rtn = "";
            int count = data.Length;
            for (int i = 0; i < count; i++)
            {
                // Each byte becomes two uppercase hex digits plus a space, so {0x0A, 0xFF} gives
                // "0A FF " with a trailing space.
                rtn = rtn + data[i].ToString("X2") + " ";
            }
            return rtn;
        }
    }
}
