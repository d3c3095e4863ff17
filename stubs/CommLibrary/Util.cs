// A small working replacement for the outside library CommLibrary, written from MatrixUpdate's
// calls: addresses, subnets, text helpers, the INI settings file and binary files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;

namespace CommLibrary
{
    public static class IPProces
    {
        /// <summary>
        /// The card the program works on, set by DeviceScaner from the user's choice.
        /// </summary>
        internal static string localIP;

        public static string getIPAddress()
        {
            if (!string.IsNullOrEmpty(localIP))
                return localIP;
            IPAddress a = Dns.GetHostAddresses(Dns.GetHostName())
                .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
            return a == null ? "127.0.0.1" : a.ToString();
        }

        /// <summary>
        /// The mask of the local card holding ip, or null when no card holds it.
        /// </summary>
        internal static IPAddress maskOf(IPAddress ip)
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation u in nic.GetIPProperties().UnicastAddresses)
                {
                    if (u.Address.Equals(ip) && u.IPv4Mask != null && !u.IPv4Mask.Equals(IPAddress.Any))
                        return u.IPv4Mask;
                }
            }
            return null;
        }

        /// <summary>
        /// True when both addresses lie in the subnet of the local card that holds one of them.
        /// </summary>
        public static bool isInSameSubnet(string ip1, string ip2)
        {
            IPAddress a, b;
            if (!IPAddress.TryParse(ip1, out a) || !IPAddress.TryParse(ip2, out b))
                return false;
            IPAddress mask = maskOf(a) ?? maskOf(b) ?? IPAddress.Parse("255.255.255.0");
            byte[] ab = a.GetAddressBytes(), bb = b.GetAddressBytes(), mb = mask.GetAddressBytes();
            for (int i = 0; i < 4; i++)
            {
                if ((ab[i] & mb[i]) != (bb[i] & mb[i]))
                    return false;
            }
            return true;
        }

        public static void printAryByte(string title, byte[] data)
        {
            Debug.WriteLine(title + BitConverter.ToString(data));
        }
    }

    public static class UtilCover
    {
        /// <summary>
        /// True when .NET Framework 4.5 or later is installed (release 378389 and up).
        /// </summary>
        public static bool Get45or451FromRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                object release = key == null ? null : key.GetValue("Release");
                return release != null && Convert.ToInt32(release) >= 378389;
            }
        }

        /// <summary>
        /// True for a dotted IPv4 address of four numbers 0 to 255.
        /// </summary>
        public static bool IPCheck(string ip)
        {
            if (string.IsNullOrEmpty(ip))
                return false;
            string[] parts = ip.Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string p in parts)
            {
                int v;
                if (p.Length == 0 || p.Length > 3 || !int.TryParse(p, out v) || v < 0 || v > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// ASCII text of the first len bytes, ending at the first zero byte.
        /// </summary>
        public static string bytesToString(byte[] data, int len)
        {
            int n = 0;
            while (n < len && n < data.Length && data[n] != 0)
                n++;
            return Encoding.ASCII.GetString(data, 0, n).Trim();
        }
    }

    /// <summary>
    /// An INI file: [section] lines followed by key=value lines.
    /// </summary>
    public class IOOperationINI
    {
        private readonly string path;

        public IOOperationINI(string path)
        {
            this.path = path;
        }

        public bool ExistINIFile()
        {
            return File.Exists(path);
        }

        /// <summary>
        /// The value of key in section, or "" when either is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path))
                return "";
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return "";
        }

        /// <summary>
        /// Sets key in section, adding the section or the key where missing.
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                        sectionEnd = i + 1;
                    continue;
                }
                if (!string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                    continue;
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(path, lines);
                    return;
                }
                if (line.Length > 0)
                    sectionEnd = i + 1;
            }
            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, lines);
        }
    }

    public static class IOBinaryOperation
    {
        /// <summary>
        /// Firmware goes out in segments of this many bytes.
        /// </summary>
        private const int SegmentLength = 1024;

        public static long FileLength(string path)
        {
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }

        /// <summary>
        /// Segments needed for len bytes; a partial last segment counts as one.
        /// </summary>
        public static int CalcDataSegments_fromFileLen(int len)
        {
            return (len + SegmentLength - 1) / SegmentLength;
        }

        /// <summary>
        /// The first len bytes of the file.
        /// </summary>
        public static byte[] ReadBinaryFile(string path, int len)
        {
            byte[] data = new byte[len];
            using (FileStream fs = File.OpenRead(path))
            {
                int got = 0, n;
                while (got < len && (n = fs.Read(data, got, len - got)) > 0)
                    got += n;
            }
            return data;
        }

        public static void WriteBinaryToFile(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }
    }
}
