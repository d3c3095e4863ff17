/*
 * Base for alias areas: holds the raw byte buffer arry that subclasses allocate and fill, and the
 * Alias1 name, which here is only stored in memory.
 */
using System.Net.Sockets;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 别名区基类
    /// </summary>
    public class AlisAreaBase
    {
        public byte[] arry;

        /// <summary>
        /// 别名1
        /// </summary>
        protected string alias1 = "";

        /// <summary>
        /// 1号通到设备名称
        /// </summary>
        public virtual string Alias1
        {
            get
            {
                return alias1;
            }
            set {
                alias1 = value;
            }
        }

    }
}
