using System;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Millisecond tick; it wraps, so callers compare differences only.
    /// </summary>
    public static class TimeMs
    {
        public static int Get()
        {
            return Environment.TickCount;
        }
    }
}
