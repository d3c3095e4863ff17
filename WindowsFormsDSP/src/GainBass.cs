/*
 * Abstract base for gain block settings that share start, gain and delay. Each subclass chooses
 * its own byte layout, its length and which flag properties it really stores. Callers set start
 * before ArryToData, which checks the first byte against it.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WindowsFormsDSP
{
    public abstract class GainBass
    {
        public byte start;
        public float gain;
        public float delay;
        public float delaymax;
        /// <summary>
        /// Offset of the block in the last buffer passed to the indexed ArryToData.
        /// </summary>
        protected int addr;
        protected int length;
        /// <summary>
        /// Stays null when every decoding check passes; otherwise it holds the reason or a hex dump
        /// of the bytes.
        /// </summary>
        protected string error;

        // 多フラグは基クラスを継承するが、6769以下フラグ有りは基クラス破棄後の動作になるのでオーバーライド
        public abstract byte mute { get; set; }
        public abstract byte phase { get; set; }
        // 6769以下
        public abstract byte bypass { get; set; }
        public abstract byte bypass2 { get; set; }
        public abstract byte latency { get; set; }
        public abstract byte modebtl { get; set; }


        public int Addr { get { return addr; } } // readonly
        public string Error { get { return error; } }
        public int Length { get { return length; } }

        public abstract bool ArryToData(byte[] data, int index);
        public abstract bool ArryToData(byte[] data);
        public abstract byte[] GetBytes();
        public abstract object Clone();
        public abstract void Reset(); // 初期化
        public abstract string Set(GainBass ps);
        public abstract string ToString();
        public abstract bool Equals(object dest); // windows clipbord setdataに必要
    }
}
