using System.Drawing;
namespace WindowsFormsDSP
{
    /// <summary>
    /// ChanFlag, EnabFlag and OccupyFlag are bit masks with one bit per channel, so a device can
    /// address up to 32 channels.
    /// </summary>
    public class DeviceEntity {
        public object Target;
        public string Text;
        public DeviceEntityStatus Status;
        public bool Select;
        public uint ChanFlag; //장비 채널
        public uint EnabFlag; //채널 사용 가능
        public uint OccupyFlag; //채널 사용중
        public int ChanCnt; //채널 개수
        public bool Moved;
        public int Row;
        public int Col;
        public Rectangle Rect;
    }
}
