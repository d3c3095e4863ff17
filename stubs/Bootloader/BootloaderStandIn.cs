// Stand-in for the device's bootloader, for tests only: it plays the device on the master side of a
// pseudo-terminal (libc posix_openpt), so that the real SerialPort of 002 talks to it on the slave path.
// Enter-upgrade command, "UID?" answer, 'A' key request checked against its own CRC-32 of
// UID + secret, then YMODEM reception (CRC-16); it writes the received file into a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Tests
{
    internal sealed class BootloaderStandIn : IDisposable
    {
        private const byte SOH = 0x01, STX = 0x02, EOT = 0x04, ACK = 0x06, NAK = 0x15, CAN = 0x18;
        private const int O_RDWR = 2, O_NOCTTY = 0x100;
        private const int ReadTimeoutMs = 5000;

        private static readonly byte[] EnterUpgradeCommand = {
            0xAB, 0x01, 0x90, 0x00, 0x00, 0x00, 0x05, 0x08, 0x4A, 0xD2, 0x04, 0x00, 0xFC, 0xCF
        };

        private readonly int _master;
        private readonly int _slave;
        private readonly uint _secret;
        private readonly byte[] _uid = { 0x30, 0x31, 0x32, 0x33, 0x44, 0x45, 0xA6, 0xB7, 0xC8, 0xD9, 0x0A, 0xFB };

        /// <param name="secret">the secret this device holds; a key made with another one is refused</param>
        public BootloaderStandIn(uint secret)
        {
            _secret = secret;
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
                throw new IOException("no pseudo-terminal");
            PortName = Marshal.PtrToStringAnsi(ptsname(_master));
            // Keep the slave open and raw, so nothing is echoed or translated before the host opens it.
            _slave = open(PortName, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            if (_slave < 0 || tcgetattr(_slave, termios) != 0)
                throw new IOException("cannot open " + PortName);
            cfmakeraw(termios);
            tcsetattr(_slave, 0, termios);
        }

        /// <summary>The slave path the host opens as its serial port.</summary>
        public string PortName { get; }

        /// <summary>
        /// Plays one upgrade. Returns the path of the written file, or null when the key is refused.
        /// </summary>
        public string Run(string outputDirectory)
        {
            // 1. Enter-upgrade command (may come up to three times), then the UID request.
            var line = new List<byte>();
            while (!EndsWith(line, EnterUpgradeCommand))
                line.Add(ReadByte());
            Write(Encoding.ASCII.GetBytes("BOOT\r\n"));
            line.Clear();
            while (!EndsWith(line, Encoding.ASCII.GetBytes("UID?\r\n")))
                line.Add(ReadByte());
            string uidHex = string.Concat(_uid.Select(b => b.ToString("X2")));
            Write(Encoding.ASCII.GetBytes("UID: " + uidHex + "\r\n"));

            // 2. Ask for the key once the host has cleared its input; wake-up 'C's are ignored.
            Thread.Sleep(400);
            Write(new[] { (byte)'A' });
            var key = new StringBuilder();
            while (key.Length < 8)
            {
                byte b = ReadByte();
                if (b != 'C')
                    key.Append((char)b);
            }
            if (key.ToString() != ExpectedKey().ToString("X8"))
            {
                Write(new[] { (byte)'F' });
                return null;
            }
            Write(new[] { (byte)'O', (byte)'C' });

            // 3. Header block: name\0size[ KEY]\0.
            byte[] header = ReadBlock(SOH, 0, 128);
            int nameEnd = Array.IndexOf(header, (byte)0);
            string name = Encoding.ASCII.GetString(header, 0, nameEnd);
            int sizeEnd = Array.IndexOf(header, (byte)0, nameEnd + 1);
            long size = long.Parse(Encoding.ASCII.GetString(header, nameEnd + 1, sizeEnd - nameEnd - 1).Split(' ')[0]);
            Write(new[] { ACK, (byte)'C' });

            // 4. Data blocks until EOT; seq runs 1..255, 0, 1, ...
            var data = new MemoryStream();
            byte seq = 1;
            while (true)
            {
                byte first = ReadByte();
                if (first == EOT)
                    break;
                if (first == CAN)
                    throw new IOException("host cancelled");
                byte[] block = ReadBlockBody(first, seq, 1024);
                if (block == null)
                {
                    Write(new[] { NAK });
                    continue;
                }
                data.Write(block, 0, block.Length);
                seq++;
                Write(new[] { ACK });
            }

            // 5. End: NAK the first EOT, ACK the second, then ask for the empty end block.
            Write(new[] { NAK });
            if (ReadByte() != EOT)
                throw new IOException("second EOT missing");
            Write(new[] { ACK, (byte)'C' });
            byte[] end = ReadBlock(SOH, 0, 128);
            if (end.Any(b => b != 0))
                throw new IOException("end block not empty");
            Write(new[] { ACK });

            string path = Path.Combine(outputDirectory, name);
            File.WriteAllBytes(path, data.ToArray().Take((int)size).ToArray());
            return path;
        }

        public void Dispose()
        {
            close(_slave);
            close(_master);
        }

        private uint ExpectedKey()
        {
            // CRC-32 (reflected, 0xEDB88320, as zlib) of the 12 UID bytes and the secret, little-endian.
            byte[] input = _uid.Concat(BitConverter.GetBytes(_secret)).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in input)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        private byte[] ReadBlock(byte type, byte seq, int length)
        {
            while (true)
            {
                byte first = ReadByte();
                if (first != type)
                    throw new IOException(string.Format("expected block type 0x{0:X2}, got 0x{1:X2}", type, first));
                byte[] block = ReadBlockBody(first, seq, length);
                if (block != null)
                    return block;
                Write(new[] { NAK });
            }
        }

        /// <summary>Reads seq, ~seq, data and CRC after the type byte; null when the block is bad.</summary>
        private byte[] ReadBlockBody(byte type, byte seq, int length)
        {
            if (type != (length == 1024 ? STX : SOH))
                throw new IOException(string.Format("unexpected byte 0x{0:X2}", type));
            byte s = ReadByte(), ns = ReadByte();
            byte[] block = new byte[length];
            for (int i = 0; i < length; i++)
                block[i] = ReadByte();
            int crc = (ReadByte() << 8) | ReadByte();
            if (s != seq || ns != (byte)~seq)
                throw new IOException(string.Format("block seq {0}, expected {1}", s, seq));
            return crc == Crc16(block) ? block : null;
        }

        private static int Crc16(byte[] data)
        {
            // CRC-16/XMODEM: polynomial 0x1021, initial 0, MSB first.
            int crc = 0;
            foreach (byte b in data)
            {
                crc ^= b << 8;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return crc;
        }

        private static bool EndsWith(List<byte> bytes, byte[] tail)
        {
            if (bytes.Count < tail.Length)
                return false;
            for (int i = 0; i < tail.Length; i++)
            {
                if (bytes[bytes.Count - tail.Length + i] != tail[i])
                    return false;
            }
            return true;
        }

        // poll, read and write may be cut short by the runtime's signals (EINTR): they are tried again
        // until the deadline.
        private byte ReadByte()
        {
            byte[] one = new byte[1];
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReadTimeoutMs);
            while (DateTime.UtcNow < deadline)
            {
                var pfd = new PollFd { fd = _master, events = 1 };
                if (poll(ref pfd, (UIntPtr)1, 100) > 0 && (long)read(_master, one, (UIntPtr)1) == 1)
                    return one[0];
            }
            throw new TimeoutException("bootloader stand-in: the host sent nothing");
        }

        private void Write(byte[] bytes)
        {
            int done = 0;
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReadTimeoutMs);
            while (done < bytes.Length)
            {
                if (DateTime.UtcNow > deadline)
                    throw new IOException("pty write failed");
                byte[] rest = bytes.Skip(done).ToArray();
                long n = (long)write(_master, rest, (UIntPtr)rest.Length);
                if (n > 0)
                    done += (int)n;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] private static extern int poll(ref PollFd fds, UIntPtr nfds, int timeout);
        [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buf, UIntPtr count);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buf, UIntPtr count);
    }
}
