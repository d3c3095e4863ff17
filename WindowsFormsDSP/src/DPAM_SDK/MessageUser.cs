/*
 * Passes text or bytes to another process's main window through a named 1024-byte shared memory
 * block plus a window message. A send finds the target window by process name, writes the payload
 * at the start of the shared block, which is created once and kept in the static mapFile, then
 * sends WM_STRIG with the payload length as lParam so the receiver knows how many bytes to read.
 * The raw Win32 imports are also exposed for direct use.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO.MemoryMappedFiles;

namespace DPAM_SDK
{
    /// <summary>
    /// 通过共享内存和窗口消息向 AudioManage 发送数据的类
    /// </summary>
    public class MessageUser
        //http://www.pinvoke.net/default.aspx/Structures/COPYDATASTRUCT.html
    {
        /// <summary>
        /// The receiver must open the mapping by this same name, and no payload longer than MapSize
        /// bytes is ever written to it.
        /// </summary>
        public const string MapName = "AudioManageUpdateSharedMemory";
        public const long MapSize = 1024;

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);


        //使用消息队列
        public const int WM_CLOSE = 0x0010;           //进程结束消息

        /// <summary>
        /// ChangeWindowMessageFilter迎合Vista的User Interface Privilege Isolation（云管局的UI隔断）
        /// </summary>
        /// <param name="msg">msg需要小于WM_USER，不大微软指定的user消息传递</param>
        /// <param name="flags">0x00000001,添加到进程ChangeWindowMessageFilter方法使用userIPI过滤器</param>
        [DllImport("User32.dll")]
        public static extern bool ChangeWindowMessageFilter(uint msg, int flags);

        /// <summary>
        /// 发送信息
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam">参数</param>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 发送结构体
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref CopyDataStruct lParam);


        /// <summary>
        /// 取得指定进程的主窗口句柄
        /// </summary>
        public static IntPtr FindMainWindow(string processName)                               //FindTheProcessHandleOfTheMainWindow         取得指定进程的主窗口句柄
        {
            IntPtr MainWindowHandle = IntPtr.Zero;

            // When several processes share the name only the first one returned is used; with
            // none, IntPtr.Zero is returned.
            Process[] procs = Process.GetProcessesByName(processName);

            if (procs.Length > 0)
            {
                MainWindowHandle = procs[0].MainWindowHandle;               //FindTheProcessHandleOfTheMainWindow
            }
            return MainWindowHandle;   // MainWindowHandle是指定进程的主窗口句柄
        }

        public static IntPtr FindMainWindow(int processId)                               //FindTheProcessHandleOfTheMainWindow         取得指定进程的主窗口句柄
        {
            IntPtr MainWindowHandle = IntPtr.Zero;

            // GetProcessById throws for an unknown id rather than returning null.
            Process proc = Process.GetProcessById(processId);

            if (proc != null)
            {
                MainWindowHandle = proc.MainWindowHandle;               //FindTheProcessHandleOfTheMainWindow
            }
            return MainWindowHandle;   // MainWindowHandle是指定进程的主窗口句柄
        }


        /// <summary>
        /// Field order and types follow the Win32 COPYDATASTRUCT layout taken by the ref overloads
        /// of SendMessage and PostMessage.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="processName">目标进程名称</param>
        /// <param name="Msg"></param>
        public static void SendMessage(string processName, int Msg)
        {
            // Sends Msg with both parameters zero, for signals that carry no data.
            var WindowHandle = FindMainWindow(processName);
            SendMessage(WindowHandle, Msg, IntPtr.Zero, IntPtr.Zero);
        }


        /// <summary>
        /// 发送数据处理,字符串型
        /// </summary>
        /// <param name="processName">目标进程名称</param>
        /// <param name="strMsg">要发送的数据</param>
        public static void SendMessage(string processName, string strMsg)
        {
            var WindowHandle = FindMainWindow(processName);

            if (strMsg == null)
            {
                return;
            }

            // 准备要发送的数据转换成2进制
            byte[] arr = System.Text.Encoding.UTF8.GetBytes(strMsg);

            // Payloads over 1024 bytes after UTF-8 encoding are dropped without notice, as is a
            // null string.
            if (arr.Length > MessageUser.MapSize)
            {
                return;
            }

            //准备共享内存 
            if (mapFile == null)
                mapFile = MemoryMappedFile.CreateNew(MessageUser.MapName, MessageUser.MapSize);

            // Bytes are written from offset 0; bytes past the new length keep whatever an earlier
            // longer message left, so the receiver must rely on the length sent.
            MemoryMappedViewAccessor view = mapFile.CreateViewAccessor();
            for (int i = 0; i < arr.Length; i++)
            {
                view.Write(i, arr[i]);
            }

            //通过消息发送要处理的数据大小
            IntPtr DataSize = new IntPtr(arr.Length);

            // SendMessage returns only after the target window handles the message, so the
            // receiver can read the block during that call; afterwards only the view is disposed
            // and the mapping stays open in mapFile.
            SendMessage(WindowHandle, WM_STRIG, IntPtr.Zero, DataSize);

            //释放共享内存 
            view.Dispose();

        }


        /// <summary>
        /// 发送数据处理，2进制数组型
        /// </summary>
        /// <param name="processName">目标进程名称</param>
        /// <param name="dataBytes">要发送的数据</param>
        public static void SendMessage(string processName, byte[] dataBytes)
        {
            var WindowHandle = FindMainWindow(processName);

            if (dataBytes == null)
            {
                return;
            }

            if (dataBytes.Length > MessageUser.MapSize)
            {
                return;
            }

            //准备共享内存 
            if (mapFile == null)
                mapFile = MemoryMappedFile.CreateNew(MessageUser.MapName, MessageUser.MapSize);

            MemoryMappedViewAccessor view = mapFile.CreateViewAccessor();
            for (int i = 0; i < dataBytes.Length; i++)
            {
                view.Write(i, dataBytes[i]);
            }

            //通过消息发送要处理的数据大小
            IntPtr DataSize = new IntPtr(dataBytes.Length);

            // Byte payloads use the same WM_STRIG message and length convention as strings.
            SendMessage(WindowHandle, WM_STRIG, IntPtr.Zero, DataSize);

            //释放共享内存 
            view.Dispose();
        }

        /// <summary>
        /// WM_STRIG equals the Win32 WM_USER base, 0x0400, and WM_BYTES is the next code.
        /// </summary>
        public const int WM_STRIG = 0x0400;
        public const int WM_BYTES = 0x0401;

        private static void Log(string msg)
        {
        }
        /// <summary>
        /// 共享内存映射文件
        /// </summary>
        protected static MemoryMappedFile mapFile;
    }
}
