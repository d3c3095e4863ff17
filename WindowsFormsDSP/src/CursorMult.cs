/*
 * Holds per-cursor state and a pool of nine cursors created up front, with Count kept separately
 * from the list size and starting at zero.
 */
using System.Collections.Generic;
using System.Drawing;
namespace WindowsFormsDSP
{
    public class Cursor
    {
        public CursorDirection Direction;
        public CursorType Type;
        public Point Location;
        public bool Moving;
        public bool Enable;

        /// <summary>
        /// Placing a cursor also enables it; Set(bool) toggles Enable without moving it.
        /// </summary>
        public void Set(CursorType type, int x, int y) {
            Type = type;
            Location = new Point(x, y);
            Enable = true;
        }

        public void Set(bool enable) {
            Enable = enable;
        }
    }

    public class CursorMult {
        public List<Cursor> list;
        public int Count {
            get;
            set;
        }

        public CursorMult() {
            list = new List<Cursor>();
            for (int i = 0; i < 9; i++) {
                list.Add(new Cursor());
            }
            Count = 0;
        }
    }
}
