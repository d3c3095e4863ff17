/*
 * Checks the frames that LCommand builds and the firmware segments that XCoreData returns, against
 * byte layouts written out in the tests. In every frame, the byte before the last is the XOR of
 * all earlier bytes, as xorBefore recomputes, and the last byte is 0x55. The firmware test stores
 * an image in a transformed form and undoes the transform as the loader does. It then joins the
 * segments to check that they rebuild the image.
 */
using System;
using System.IO;
using System.Linq;
using CommLibrary;
using MatrixUpdate;
using Xunit;

namespace Tests
{
    public class MatrixUpdateTests
    {
        /// <summary>
        /// Skips the last two bytes, the checksum slot and the end byte; for a 15-byte frame it
        /// XORs bytes 0 to 12.
        /// </summary>
        private static byte xorBefore(byte[] frame)
        {
            byte x = 0;
            for (int i = 0; i < frame.Length - 2; i++)
                x ^= frame[i];
            return x;
        }

        [Fact]
        public void ScanCommandFrameAsMainWindowSendsIt()
        {
            // As CMDSender.sendCMD_scanDevicesID builds it for port C.
            LCommand cmd = new LCommand(15, 20);
            cmd.ID_Machine = 65535;
            cmd.Device_ID = 65535;
            byte[] frame = cmd.getPackage_withDataArray(new byte[] { 0, 2 });

            // 16-bit IDs appear high byte first: each 65535 gives 0xFF 0xFF. The length 15 comes
            // from 13 header and data bytes, the checksum and 0x55.
            Assert.Equal(new byte[] { 0xCC, 0x20, 0x03, 0x00, 15, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 20, 0x00, 2 },
                frame.Take(13).ToArray());
            Assert.Equal(15, frame.Length);
            Assert.Equal(xorBefore(frame), frame[13]);
            Assert.Equal(0x55, frame[14]);
        }

        [Fact]
        public void SegmentFrameCarriesIndexAsTheDeviceAsksForIt()
        {
            // The device asks for segment high*100 + low; segment 307 of an amplifier on port B.
            byte[] seg = Enumerable.Range(0, 1024).Select(i => (byte)(i * 7)).ToArray();
            LCommand cmd = new LCommand(FinalConst.Firmware_MCU_TransLen, FinalConst.CMD_MCU_DO_PROGRAM);
            cmd.ID_Machine = 35;
            cmd.Device_ID = 0x0B03;
            // The index 307 appears as 3 and 7 (307 / 100 and 307 % 100). The length 1039 is 13
            // header bytes, 1024 data bytes and two trailing bytes.
            byte[] frame = cmd.getPackage_withDataArray(seg, 307);

            Assert.Equal(1039, frame.Length);
            Assert.Equal(new byte[] { 0x04, 0x0F, 0x00, 35, 0x0B, 0x03, 0x00, 0xF0, 3, 7 }, frame.Skip(3).Take(10).ToArray());
            Assert.Equal(seg, frame.Skip(13).Take(1024).ToArray());
            Assert.Equal(xorBefore(frame), frame[1037]);
            Assert.Equal(0x55, frame[1038]);
        }

        [Theory]
        [InlineData(3 * 1024)]
        [InlineData(2500)]
        public void FirmwareSegmentsGiveBackTheFile(int len)
        {
            // A lib\ image is stored a byte at a time as swap-nibbles(rotate-left-5(b)); loaded as
            // FirmwareProcess.readFileFromLocal does it, the segments it sends rebuild the image.
            byte[] image = Enumerable.Range(0, len).Select(i => (byte)(i * 31 + i / 256)).ToArray();
            byte[] stored = image.Select(b =>
            {
                // For b = 1, rotating left by 5 gives 0x20 and swapping nibbles gives 0x02.
                int r = ((b << 5) | (b >> 3)) & 0xFF;
                return (byte)(((r << 4) | (r >> 4)) & 0xFF);
            }).ToArray();
            string path = Path.Combine(Path.GetTempPath(), "FW_LA_AMP_" + len);
            File.WriteAllBytes(path, stored);
            int flag = 1;
            XCoreData.shareData();
            XCoreData data = XCoreData.coreData;
            try
            {
                int filelen = (int)IOBinaryOperation.FileLength(path);
                data.firmware_segment[flag] = IOBinaryOperation.CalcDataSegments_fromFileLen(filelen);
                data.initFirmwareData(filelen, flag);
                byte[] tmp = IOBinaryOperation.ReadBinaryFile(path, filelen);
                for (int i = 0; i < filelen; i++)
                {
                    // Undoes the stored form in reverse order: swap the nibbles, then rotate right
                    // by 5. For example 0x02 becomes 0x20, then 0x01.
                    int s = ((tmp[i] >> 4) | (tmp[i] << 4)) & 0xFF;
                    data.m_fileWare[flag][i] = (byte)(((s >> 5) | (s << 3)) & 0xFF);
                }
            }
            finally
            {
                File.Delete(path);
            }

            // The segment count is len / 1024 rounded up, so 3072 and 2500 both give 3.
            Assert.Equal((len + 1023) / 1024, data.firmware_segment[flag]);
            byte[] sent = Enumerable.Range(0, data.firmware_segment[flag])
                .SelectMany(i => data.getArayData(flag, i)).ToArray();
            Assert.Equal(image, sent.Take(len).ToArray());
            // For 2500 the last segment holds 572 bytes past the image (3 × 1024 − 2500), and all
            // of them must be zero.
            Assert.All(sent.Skip(len), b => Assert.Equal(0, b));
        }
    }
}
