/*
 * Derives a 32-bit authorization key from a device UID. A 24-hex-character UID string is parsed
 * into 12 bytes, and a 32-bit secret is appended lowest byte first. The standard reflected CRC-32
 * of those 16 bytes is the key. The lookup table is built once, when the class is first used, and
 * is only read after that. ParseUID and CalculateAuthKey can be called separately or together
 * through GenerateAuthKey, while FormatAuthKey and AuthKeyToBytes only change how a finished key
 * is presented.
 */
using System;
using System.Text.RegularExpressions;

namespace Audio_FIRMWARE_UPGRADE
{
    /// <summary>
    /// 授权密钥生成器
    /// 使用CRC32算法计算授权密钥
    /// </summary>
    public static class AuthKeyGenerator
    {
        /// <summary>
        /// 默认SECRET值（32位）
        /// 必须与设备端保持一致
        /// </summary>
        public const uint DEFAULT_SECRET = 0x12345678;

        /// <summary>
        /// CRC32查找表（预计算，提高性能）
        /// 使用标准CRC32多项式：0xEDB88320（反射式）
        /// </summary>
        private static readonly uint[] CRC32_TABLE = GenerateCRC32Table();

        /// <summary>
        /// 生成CRC32查找表
        /// </summary>
        /// <returns>CRC32查找表</returns>
        private static uint[] GenerateCRC32Table()
        {
            // Entry i is the CRC remainder of the single byte i after eight shift steps. For
            // example, i = 0x80 shifts right seven times down to 1, and the eighth step XORs in
            // the polynomial, so table[128] = 0xEDB88320.
            uint[] table = new uint[256];
            uint polynomial = 0xEDB88320;  // 反射式多项式（LSB first）

            for (uint i = 0; i < 256; i++)
            {
                uint crc = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 1) != 0)
                        crc = (crc >> 1) ^ polynomial;
                    else
                        crc = crc >> 1;
                }
                table[i] = crc;
            }

            return table;
        }

        /// <summary>
        /// 计算CRC32值（使用查找表加速）
        /// </summary>
        /// <param name="data">输入数据</param>
        /// <returns>CRC32值</returns>
        private static uint CalculateCRC32(byte[] data)
        {
            // Starting from all ones and XORing with all ones at the end gives the usual CRC-32
            // result. An empty array would yield 0, but CalculateAuthKey always passes 16 bytes.
            uint crc = 0xFFFFFFFF;  // 初始值

            foreach (byte b in data)
            {
                // The low byte of the running CRC, mixed with the input byte, selects one table
                // entry that stands in for eight bitwise steps.
                byte tableIndex = (byte)((crc ^ b) & 0xFF);
                crc = (crc >> 8) ^ CRC32_TABLE[tableIndex];
            }

            return crc ^ 0xFFFFFFFF;  // 最终异或
        }

        /// <summary>
        /// 解析UID字符串，转换为12字节数组
        /// </summary>
        /// <param name="uidStr">UID字符串（24个十六进制字符）</param>
        /// <returns>12字节的UID数组</returns>
        /// <exception cref="ArgumentException">UID格式错误时抛出</exception>
        public static byte[] ParseUID(string uidStr)
        {
            // Null or whitespace-only input fails here. Afterwards only spaces, '-', ':' and ','
            // are stripped, so "01:23:..." or "01 23 ..." is accepted, but tabs or a 0x prefix
            // make the length or hex check fail.
            if (string.IsNullOrWhiteSpace(uidStr))
                throw new ArgumentException("UID 不能为空");

            // 移除可能的空格和分隔符
            uidStr = uidStr.Replace(" ", "").Replace("-", "").Replace(":", "").Replace(",", "");

            // 验证长度
            if (uidStr.Length != 24)
                throw new ArgumentException($"UID 长度错误，期望24个十六进制字符，实际 {uidStr.Length} 个");

            // 验证格式（必须是十六进制字符）
            if (!Regex.IsMatch(uidStr, "^[0-9A-Fa-f]{24}$"))
                throw new ArgumentException("UID 包含非十六进制字符");

            // 每2个hex字符对应1个字节
            byte[] uid = new byte[12];
            for (int i = 0; i < 12; i++)
            {
                // Each byte takes two characters in order, so "0A1B..." gives uid[0] = 0x0A and
                // uid[1] = 0x1B. The regex check above guarantees that Convert.ToByte cannot fail.
                uid[i] = Convert.ToByte(uidStr.Substring(i * 2, 2), 16);
            }

            return uid;
        }

        /// <summary>
        /// 计算授权密钥（使用CRC32算法）
        /// 算法：key = CRC32(UID_12byte + SECRET_4byte)
        /// </summary>
        /// <param name="uidBytes">UID字节数组（12字节）</param>
        /// <param name="secret">SECRET值（32位），默认0x12345678</param>
        /// <returns>授权密钥（32位）</returns>
        /// <exception cref="ArgumentException">UID为null或长度不是12字节时抛出</exception>
        public static uint CalculateAuthKey(byte[] uidBytes, uint secret = DEFAULT_SECRET)
        {
            if (uidBytes == null || uidBytes.Length != 12)
                throw new ArgumentException("UID 必须是 12 字节");

            // 将SECRET附加到UID后面（小端序）
            byte[] dataToCalculate = new byte[16];
            System.Array.Copy(uidBytes, 0, dataToCalculate, 0, 12);
            // The secret fills bytes 12 to 15 lowest byte first, so a secret of 0xAABBCCDD is
            // appended as DD CC BB AA. A matching key needs the same 16 bytes in the same order.
            dataToCalculate[12] = (byte)(secret & 0xFF);
            dataToCalculate[13] = (byte)((secret >> 8) & 0xFF);
            dataToCalculate[14] = (byte)((secret >> 16) & 0xFF);
            dataToCalculate[15] = (byte)((secret >> 24) & 0xFF);

            // 计算CRC32（使用查找表加速）
            uint crc = CalculateCRC32(dataToCalculate);

            return crc;
        }

        /// <summary>
        /// 从UID字符串生成授权密钥（一次性完成）
        /// </summary>
        /// <param name="uidStr">UID字符串</param>
        /// <param name="secret">SECRET值（32位），默认0x12345678</param>
        /// <returns>授权密钥（32位）</returns>
        public static uint GenerateAuthKey(string uidStr, uint secret = DEFAULT_SECRET)
        {
            byte[] uidBytes = ParseUID(uidStr);
            return CalculateAuthKey(uidBytes, secret);
        }

        /// <summary>
        /// 格式化授权密钥为十六进制字符串
        /// </summary>
        /// <param name="authKey">授权密钥</param>
        /// <returns>格式化的字符串（0xXXXXXXXX）</returns>
        public static string FormatAuthKey(uint authKey)
        {
            // X8 pads to eight uppercase digits, so 0x1F prints as 0x0000001F.
            return $"0x{authKey:X8}";
        }

        /// <summary>
        /// 将授权密钥转换为字节数组（小端序）
        /// </summary>
        /// <param name="authKey">授权密钥</param>
        /// <returns>4字节数组（小端序）</returns>
        public static byte[] AuthKeyToBytes(uint authKey)
        {
            // Uses the same little-endian order as the secret above: 0xAABBCCDD becomes { 0xDD,
            // 0xCC, 0xBB, 0xAA }.
            return new byte[]
            {
                (byte)(authKey & 0xFF),
                (byte)((authKey >> 8) & 0xFF),
                (byte)((authKey >> 16) & 0xFF),
                (byte)((authKey >> 24) & 0xFF)
            };
        }
    }
}
