using System;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 产品基类: identity, address and state of one device, found by a scan or built offline.
    /// </summary>
    public abstract class ProductBase
    {
        /// <summary>
        /// Products made so far; each new product takes the next value as its sid.
        /// </summary>
        public static int Count = 0;
        protected int sid;
        public int SID
        {
            get { return sid; }
        }

        public uint sn;
        /// <summary>
        /// The 16-byte serial frame as read from the device.
        /// </summary>
        public byte[] snArray = new byte[16];
        protected string ident1;
        protected string ident2;
        public BuildString Build = new BuildString();

        public EntityState EntityState = EntityState.None;
        /// <summary>
        /// True once the product is in the workspace.
        /// </summary>
        public bool Work;
        /// <summary>
        /// True while the device does not answer.
        /// </summary>
        public bool Leave;
        /// <summary>
        /// Device operations running; the workspace shows the device busy while it is not 0.
        /// </summary>
        public int BusyCount;

        public byte id;
        /// <summary>
        /// Address of the local interface (helper) the device answers on.
        /// </summary>
        public string io;
        /// <summary>
        /// Device address, "ip:port" for the network.
        /// </summary>
        public string ip;
        public ulong mac;
        /// <summary>
        /// The device page (a FormDSP) while it is open.
        /// </summary>
        public Form form;
        public UserBaseMsgEvent MessageEvent;

        public abstract string Ident1 { get; set; }
        public abstract string Ident2 { get; set; }
        public abstract string Sn { get; }
        public abstract string NameDspAmpSn { get; }
        public abstract string NameDspAliasSn { get; }
        public abstract string NameDspAmp { get; }
        public abstract string TextTwo { get; }
        public abstract void SnSet(byte[] s);

        /// <summary>
        /// Sets the serial number and writes it into snArray at offsets 5 and 9, as a device frame
        /// carries it.
        /// </summary>
        public void SnSet(uint s)
        {
            sn = s;
            byte[] b = BitConverter.GetBytes(s);
            Array.Copy(b, 0, snArray, 5, 4);
            Array.Copy(b, 0, snArray, 9, 4);
        }

        public virtual string Alias { get; set; }

        /// <summary>
        /// mac as "XX-XX-XX-XX-XX-XX", low byte first as the ARP answer holds it.
        /// </summary>
        public string Mac
        {
            get
            {
                byte[] m = BitConverter.GetBytes(mac);
                return string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", m[0], m[1], m[2], m[3], m[4], m[5]);
            }
        }

        public virtual int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            return 0;
        }
    }
}
