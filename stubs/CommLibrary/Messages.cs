// A small working replacement for the outside library CommLibrary, written from MatrixUpdate's
// calls: window messages between the program's windows. A receiver is registered by its class
// name; SendMessage runs its handler synchronously on the thread that created it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace CommLibrary
{
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int preWph;
        public int preWpl;
        public int dLength;
        public IntPtr hData;
    }

    public class MessageEventArgs : EventArgs
    {
        public int Message;
        /// <summary>
        /// Points at the COPYDATASTRUCT sent; valid while the handler runs.
        /// </summary>
        public IntPtr lParam;
    }

    public class MessageReceiver
    {
        public event EventHandler<MessageEventArgs> WndProc;

        private readonly SynchronizationContext context;

        /// <summary>
        /// Registers under className; create it on the thread that is to handle the messages.
        /// </summary>
        public MessageReceiver(string className, string title)
        {
            context = SynchronizationContext.Current;
            MessageHelper.register(className, this);
        }

        internal void deliver(int msg, IntPtr lParam)
        {
            MessageEventArgs e = new MessageEventArgs();
            e.Message = msg;
            e.lParam = lParam;
            SendOrPostCallback call = _ =>
            {
                EventHandler<MessageEventArgs> h = WndProc;
                if (h != null)
                    h(this, e);
            };
            if (context != null)
                context.Send(call, null);
            else
                call(null);
        }
    }

    public static class MessageHelper
    {
        private static readonly object locker = new object();
        private static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<IntPtr, MessageReceiver> receivers = new Dictionary<IntPtr, MessageReceiver>();

        internal static void register(string className, MessageReceiver receiver)
        {
            lock (locker)
            {
                IntPtr h = new IntPtr(receivers.Count + 1);
                handles[className] = h;
                receivers[h] = receiver;
            }
        }

        /// <summary>
        /// The handle of the receiver registered under className, or IntPtr.Zero.
        /// </summary>
        public static IntPtr FindWindow(string className, string title)
        {
            lock (locker)
            {
                IntPtr h;
                return handles.TryGetValue(className, out h) ? h : IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns once the receiver has handled the message.
        /// </summary>
        public static void SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT cds)
        {
            MessageReceiver receiver;
            lock (locker)
            {
                if (!receivers.TryGetValue(hWnd, out receiver))
                    return;
            }
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            try
            {
                Marshal.StructureToPtr(cds, lParam, false);
                receiver.deliver(msg, lParam);
            }
            finally
            {
                Marshal.FreeHGlobal(lParam);
            }
        }
    }
}
