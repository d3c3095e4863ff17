/*
 * Converts between the calibration fields inherited from CalcParaBase and a fixed-size byte block
 * protected by a CRC. UpDataToArry writes every field into a scratch buffer, computes CRC16_1021
 * over the field area, stores it after the start marker and copies the result into arry.
 * ArryToData decodes arry, but only after the length, start marker and CRC all match. CheckArry
 * runs the same three tests on any array without touching an instance, and ArryToDataNoCheck tests
 * only the length. The three static arrays are preset blocks in the same layout.
 */
using DPAM_SDK;
using System;
using System.Text;

namespace WindowsFormsDSP
{
    /// <summary>
    /// The field values and crc live in the base class; this class fixes their byte offsets and the
    /// Size of the block they travel in.
    /// </summary>
    public class CalcParaDspd : CalcParaBase
    {
        /// <summary>
        /// Block layout: bytes 0-3 hold the start marker, 4-5 the CRC, and 6-61 the fields, which are
        /// 16-bit except the 4-byte float weights at offsets 30 and 46.
        /// The CRC covers 56 bytes, from offset 6 up to Size.
        /// </summary>
        public static int Size = 62;
        /// <summary>
        /// Packed image of the fields. UpDataToArry writes it whole, and ArryToData and
        /// ArryToDataNoCheck read it; both readers reject it unless its length equals Size.
        /// </summary>
        public byte[] arry;
        /// <summary>
        /// Preset block in the same layout as arry, with the start marker in bytes 0-3 and a CRC in
        /// bytes 4-5.
        /// </summary>
        public static readonly byte[] CalcDspd3004Array =
           {0xe3,0x58,0x01,0x00,0x7e,0xeb,0x00,0x00,0x18,0x0B,0x00,0x00,0x86,0x05,0x24,0x04,0x10,
                    0xFF,0x00,0x00,0x66,0x08,0xFB,0xF2,0xF4,0x01,0x46,0x00,0x8C,0x00,0x40,0xE1,0x7A,0x3F,
                    0xEE,0x02,0x20,0x03,0x52,0x03,0x14,0x00,0x20,0x03,0x14,0x00,0x80,0xBE,0x7F,0x3f,0xfa,
                    0x00,0x14,0x00,0x38,0x04,0xA4,0x06,0x5C,0xF9,0xC8,0xFB };

        public static readonly byte[] CalcDspdM50QArray =
          {0xe3,0x58,0x01,0x00,0xFE,0xeb,0x00,0x00,0x18,0x0B,0x00,0x00,0x49,0x08,0x24,0x04,0x10,
                    0xFF,0x00,0x00,0x66,0x08,0xFB,0xF2,0xF4,0x01,0x69,0x00,0xD2,0x00,0x48,0xE1,0x7A,0x3F,
                    0xEE,0x02,0x20,0x03,0x52,0x03,0x14,0x00,0x20,0x03,0x14,0x00,0x77,0xBE,0x7F,0x3f,0xfa,
                    0x00,0x14,0x00,0x38,0x04,0xA4,0x06,0x5C,0xF9,0xC8,0xFB, };

        public static readonly byte[] CalcDsplLiteModArray =
           {0xe3,0x58,0x01,0x00,0xFC,0xE4,0x00,0x00,0x6F,0x0B,0x00,0x00,0x0f,0x06,0xB0,0x04,0x6A,
                    0xFF,0x00,0x00,0x20,0x08,0x42,0xF5,0xF4,0x01,0x46,0x00,0x8C,0x00,0x40,0xE1,0x7A,0x3F,
                    0x34,0x03,0x48,0x03,0x5C,0x03,0x14,0x00,0x20,0x03,0x14,0x00,0x80,0xBE,0x7F,0x3f,0xfa,
                    0x00,0x0f,0x00,0x38,0x04,0xA4,0x06,0x5C,0xF9,0xC8,0xFB };


        public CalcParaDspd()
        {
            // Starts arry as Size zero bytes; it carries real content only after UpDataToArry runs
            // or the caller assigns a received block.
            arry = new byte[Size];
        }

        /// <summary>
        /// Packs the fields into arry. BitConverter uses machine byte order, which is little-endian
        /// on Windows x86/x64. The weights at offsets 30 and 46 are written as 4-byte floats.
        /// </summary>
        public void UpDataToArry()
        {
            // Builds into a fresh buffer so arry is overwritten in one copy at the end, after the
            // CRC is known; bytes 4-5 stay zero until the CRC is written.
            byte[] arryNoCrc = new byte[Size];

            // CheckArry and ArryToData compare the marker with ToUInt32 at offset 0, so the 4
            // bytes copied here must be the marker's full machine form.
            Buffer.BlockCopy(BitConverter.GetBytes(startBlock), 0, arryNoCrc, 0, 4);
            // Each 2-byte copy takes the first two bytes of the value's machine form. ArryToData
            // reads them back with ToInt16 at the same offset, so the offsets here and there must
            // stay in step.
            Buffer.BlockCopy(BitConverter.GetBytes(vpeak_a), 0, arryNoCrc, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(vpeak_b), 0, arryNoCrc, 8, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(ipeak_a), 0, arryNoCrc, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(ipeak_b), 0, arryNoCrc, 12, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(temp_a), 0, arryNoCrc, 14, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(temp_b), 0, arryNoCrc, 16, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(paux_a), 0, arryNoCrc, 18, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(paux_b), 0, arryNoCrc, 20, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(naux_a), 0, arryNoCrc, 22, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(naux_b), 0, arryNoCrc, 24, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(z_a), 0, arryNoCrc, 26, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(z_b), 0, arryNoCrc, 28, 2);
            // The weight takes 4 bytes, which pushes the next field to offset 34; ArryToData reads
            // it back with ToSingle.
            Buffer.BlockCopy(BitConverter.GetBytes(S1E_weight), 0, arryNoCrc, 30, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(S22_temp_75), 0, arryNoCrc, 34, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(S24_temp_80), 0, arryNoCrc, 36, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(S26_temp_85), 0, arryNoCrc, 38, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(S28_temp_hold), 0, arryNoCrc, 40, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(S2A_fan_80), 0, arryNoCrc, 42, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(S2C_fan_hold), 0, arryNoCrc, 44, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(S2E_weight), 0, arryNoCrc, 46, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(rload_limit_max), 0, arryNoCrc, 50, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(vout_limit_min), 0, arryNoCrc, 52, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(p12v_min), 0, arryNoCrc, 54, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(p12v_max), 0, arryNoCrc, 56, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(n12v_min), 0, arryNoCrc, 58, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(n12v_max), 0, arryNoCrc, 60, 2);

            // Runs only after every field is written, with initial value 0. The marker and the CRC
            // slot lie outside the covered range, so changing startBlock does not change the CRC.
            crc = CRC.CRC16_1021(0, arryNoCrc, 6, Size-6);
            // Stores the CRC's first two bytes at offset 4, where the checks read it back with
            // ToUInt16.
            Buffer.BlockCopy(BitConverter.GetBytes(crc), 0, arryNoCrc, 4, 2);
            // Copies into the existing arry instead of replacing it, so any other reference to
            // that array sees the new block; an arry shorter than Size makes the copy throw.
            Buffer.BlockCopy(arryNoCrc, 0, arry, 0, Size);
        }
        /// <summary>
        /// Validates a block without decoding it and returns null when it passes, otherwise the
        /// message of the first failing test. Length is tested first so the marker read at 0 and
        /// the CRC over the field area stay inside the array. A null argument throws on
        /// arry.Length. Being static, it compares against startBlock, which must therefore be a
        /// static member of the base class.
        /// </summary>
        public static string CheckArry(byte[] arry)
        {
            if (arry.Length != CalcParaDspd.Size)
            {
                return "数组长度错误";
            }
            if (startBlock != BitConverter.ToUInt32(arry, 0))
            {
                return "起始标识错误";
            }
            ushort checkcrc = CRC.CRC16_1021(0, arry, 6, CalcParaDspd.Size - 6);
            if (checkcrc != BitConverter.ToUInt16(arry, 4))
            {
                return "CRC校验错误";
            }
            return null;
        }
        /// <summary>
        /// Runs the same three tests as CheckArry on this instance's arry, with messages prefixed
        /// by Calc. If any test fails it returns at once and no field changes, so a bad block never
        /// half-overwrites the fields.
        /// </summary>
        public string ArryToData()
        {
            if (arry.Length != Size)
            {
                return "Calc数组长度错误";
            }
            if (startBlock != BitConverter.ToUInt32(arry, 0))
            {
                return "Calc起始标识错误";
            }
            ushort checkcrc = CRC.CRC16_1021(0, arry, 6, CalcParaDspd.Size - 6);
            if (checkcrc != BitConverter.ToUInt16(arry, 4))
            {
                return "Calc校验错误";
            }
            // The weights at offsets 30 and 46 are read as 4-byte floats.
            crc = checkcrc;

            // Offsets mirror UpDataToArry exactly. 16-bit fields are read as signed, so a stored
            // FF FF comes back as -1.
            vpeak_a = BitConverter.ToInt16(arry, 6);
            vpeak_b = BitConverter.ToInt16(arry, 8);
            ipeak_a = BitConverter.ToInt16(arry, 10);
            ipeak_b = BitConverter.ToInt16(arry, 12);
            temp_a = BitConverter.ToInt16(arry, 14);
            temp_b = BitConverter.ToInt16(arry, 16);
            paux_a = BitConverter.ToInt16(arry, 18);
            paux_b = BitConverter.ToInt16(arry, 20);
            naux_a = BitConverter.ToInt16(arry, 22);
            naux_b = BitConverter.ToInt16(arry, 24);
            z_a = BitConverter.ToInt16(arry, 26);
            z_b = BitConverter.ToInt16(arry, 28);
            S1E_weight = BitConverter.ToSingle(arry, 30);
            S22_temp_75 = BitConverter.ToInt16(arry, 34);
            S24_temp_80 = BitConverter.ToInt16(arry, 36);
            S26_temp_85 = BitConverter.ToInt16(arry, 38);
            S28_temp_hold = BitConverter.ToInt16(arry, 40);
            S2A_fan_80 = BitConverter.ToInt16(arry, 42);
            S2C_fan_hold = BitConverter.ToInt16(arry, 44);
            S2E_weight = BitConverter.ToSingle(arry, 46);
            rload_limit_max = BitConverter.ToInt16(arry, 50);
            vout_limit_min = BitConverter.ToInt16(arry, 52);
            p12v_min = BitConverter.ToInt16(arry, 54);
            p12v_max = BitConverter.ToInt16(arry, 56);
            n12v_min = BitConverter.ToInt16(arry, 58);
            n12v_max = BitConverter.ToInt16(arry, 60);

            return null;
        }
        /// <summary>
        /// Decodes arry after checking only its length. The marker and CRC are not compared, so a
        /// corrupt block still loads and crc takes whatever bytes 4-5 hold. Returns null on success
        /// or the length message.
        /// </summary>
        public string ArryToDataNoCheck()
        {
            if (arry.Length != CalcParaDspd.Size)
            {
                return "数组长度错误";
            }

            // Takes the stored CRC as-is, unlike ArryToData, which stores the recomputed and
            // verified one.
            crc = BitConverter.ToUInt16(arry, 4);

            vpeak_a = BitConverter.ToInt16(arry, 6);
            vpeak_b = BitConverter.ToInt16(arry, 8);
            ipeak_a = BitConverter.ToInt16(arry, 10);
            ipeak_b = BitConverter.ToInt16(arry, 12);
            temp_a = BitConverter.ToInt16(arry, 14);
            temp_b = BitConverter.ToInt16(arry, 16);
            paux_a = BitConverter.ToInt16(arry, 18);
            paux_b = BitConverter.ToInt16(arry, 20);
            naux_a = BitConverter.ToInt16(arry, 22);
            naux_b = BitConverter.ToInt16(arry, 24);
            z_a = BitConverter.ToInt16(arry, 26);
            z_b = BitConverter.ToInt16(arry, 28);
            S1E_weight = BitConverter.ToSingle(arry, 30);
            S22_temp_75 = BitConverter.ToInt16(arry, 34);
            S24_temp_80 = BitConverter.ToInt16(arry, 36);
            S26_temp_85 = BitConverter.ToInt16(arry, 38);
            S28_temp_hold = BitConverter.ToInt16(arry, 40);
            S2A_fan_80 = BitConverter.ToInt16(arry, 42);
            S2C_fan_hold = BitConverter.ToInt16(arry, 44);
            S2E_weight = BitConverter.ToSingle(arry, 46);
            rload_limit_max = BitConverter.ToInt16(arry, 50);
            vout_limit_min = BitConverter.ToInt16(arry, 52);
            p12v_min = BitConverter.ToInt16(arry, 54);
            p12v_max = BitConverter.ToInt16(arry, 56);
            n12v_min = BitConverter.ToInt16(arry, 58);
            n12v_max = BitConverter.ToInt16(arry, 60);

            return null;
        }
    }
}
