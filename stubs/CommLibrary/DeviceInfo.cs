// A small working replacement for the outside library CommLibrary, written from MatrixUpdate's
// calls: the device and router records that the scan and the status replies fill.
using System.Text;

namespace CommLibrary
{
    public enum Device_AccesType
    {
        Device_Lan,
        Device_Com
    }

    /// <summary>
    /// One hub found by a scan: its IP address (LAN) or its serial port name (COM).
    /// </summary>
    public class RouterInfo
    {
        public string RouterAddr;
        public Device_AccesType RouterStyle;

        public RouterInfo(string addr, Device_AccesType style)
        {
            RouterAddr = addr;
            RouterStyle = style;
        }
    }

    /// <summary>
    /// The raw fields of a discovery reply: machine id, device id and a 16-byte name.
    /// </summary>
    public class DeviceProv
    {
        public ushort pMachineID;
        public ushort pDeviceID;
        public byte[] pDeviceName = new byte[16];

        public string strDevName
        {
            get { return UtilCover.bytesToString(pDeviceName, pDeviceName.Length); }
        }
    }

    public class CDeviceInfo
    {
        public DeviceProv devProv = new DeviceProv();
        public ushort AppID;
        public ushort DeviceID;
        public string strDevName = "";
        public string iFirmwareVersion = "";
        public bool iIsReady;

        public string getDevInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} (app {1}, device {2}) {3}", strDevName, AppID, DeviceID, iFirmwareVersion);
            if (!iIsReady)
            {
                sb.Append(" not ready");
            }
            return sb.ToString();
        }
    }
}
