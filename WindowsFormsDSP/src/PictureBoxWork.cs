/*
 * Keeps an ordered list of DeviceEntity tiles and lays them out row by row, in as many 180 by 60
 * columns as the width allows. Each tile is painted in its status colour, with a thicker border
 * when selected. The mouse handlers share the dragged field: a left press records the tile, moving
 * off it marks it Moved, and the release decides whether a drop happened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SyveTro;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 工作区: the devices and groups as tiles in rows, coloured by their status. A click selects a
    /// tile (Ctrl adds to the selection); right-click and double-click hand the tile's
    /// DeviceEntity to UserRightClick and UserDoubleClick, and a tile dragged onto another goes
    /// to UserDrop with the tile under it.
    /// </summary>
    public class PictureBoxWork : PictureBox
    {
        public delegate void MouseHandler(object sender, MouseEventArgs e);
        public MouseHandler UserRightClick;
        public MouseHandler UserDoubleClick;
        public delegate void DropHandler(DeviceEntity source, DeviceEntity target);
        public DropHandler UserDrop;
        private DeviceEntity dragged;
        /// <summary>
        /// The order of this list decides each tile's grid position.
        /// </summary>
        public List<DeviceEntity> ListBtn = new List<DeviceEntity>();

        private static readonly Size Tile = new Size(180, 60);
        private const int Gap = 10;

        public PictureBoxWork()
        {
            BackColor = UserColor.BackDefault;
            DoubleBuffered = true;
        }

        public void EntityAdd(DeviceEntity dev)
        {
            // An entity whose Target equals one already listed is ignored, with no redraw.
            if (ListBtn.Exists(x => Equals(x.Target, dev.Target)))
                return;
            ListBtn.Add(dev);
            ReDraw();
        }

        /// <summary>
        /// The size that shows every tile at the current width.
        /// </summary>
        public Size SizeMax()
        {
            int cols = Columns();
            // Ceiling division: 7 tiles in 3 columns need 3 rows, and no tiles give 0 rows.
            int rows = (ListBtn.Count + cols - 1) / cols;
            // The width counts only the columns in use, with at least one: 2 tiles with 4 columns
            // give 10 + 2 * 190 = 390 by 10 + 70 = 80.
            return new Size(Gap + Math.Min(cols, Math.Max(ListBtn.Count, 1)) * (Tile.Width + Gap), Gap + rows * (Tile.Height + Gap));
        }

        private int Columns()
        {
            // A width of 600 gives (600 - 10) / 190 = 3 columns; a width narrower than one tile
            // still gives 1.
            return Math.Max(1, (Width - Gap) / (Tile.Width + Gap));
        }

        private void Arrange()
        {
            int cols = Columns();
            for (int i = 0; i < ListBtn.Count; i++)
            {
                DeviceEntity dev = ListBtn[i];
                // Tiles are placed row by row: with 3 columns, tile 4 goes to row 1, column 1, at
                // (200, 80).
                dev.Row = i / cols;
                dev.Col = i % cols;
                dev.Rect = new Rectangle(Gap + dev.Col * (Tile.Width + Gap), Gap + dev.Row * (Tile.Height + Gap), Tile.Width, Tile.Height);
            }
        }

        public void ReDraw()
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the work on the UI thread without waiting for it.
                BeginInvoke(new Action(ReDraw));
                return;
            }
            Arrange();
            Invalidate();
        }

        private static Color StatusColor(DeviceEntityStatus status)
        {
            switch (status)
            {
                case DeviceEntityStatus.Inited: return Color.FromArgb(0, 110, 60);
                case DeviceEntityStatus.Busy: return Color.FromArgb(170, 110, 0);
                case DeviceEntityStatus.Leave: return Color.FromArgb(130, 30, 30);
                case DeviceEntityStatus.Virtual: return Color.FromArgb(80, 80, 80);
                default: return UserColor.BtnDefault;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Graphics g = pe.Graphics;
            StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            foreach (DeviceEntity dev in ListBtn)
            {
                using (Brush br = new SolidBrush(StatusColor(dev.Status)))
                    g.FillRectangle(br, dev.Rect);
                using (Pen pn = new Pen(dev.Select ? UserColor.BtnFilter : Color.DimGray, dev.Select ? 3 : 1))
                    g.DrawRectangle(pn, dev.Rect);
                g.DrawString(dev.Text ?? "", Font, Brushes.White, dev.Rect, sf);
            }
            sf.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A resize can change the column count, so the tiles are placed again.
            ReDraw();
        }

        private DeviceEntity Hit(Point p)
        {
            return ListBtn.Find(x => x.Rect.Contains(p));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            DeviceEntity dev = Hit(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                // A plain click selects only the hit tile and clears the rest, even when it hits
                // nothing; with Ctrl held, the hit tile toggles and the others keep their state.
                bool add = (ModifierKeys & Keys.Control) != 0;
                foreach (DeviceEntity d in ListBtn)
                {
                    if (d == dev)
                        d.Select = add ? !d.Select : true;
                    else if (!add)
                        d.Select = false;
                }
                // Set even when no tile was hit, so a press on empty space cannot start a drag.
                dragged = dev;
                Invalidate();
            }
            else if (e.Button == MouseButtons.Right && dev != null)
            {
                UserRightClick?.Invoke(dev, e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only leaving the source tile with the left button held counts as a move.
            if (dragged != null && e.Button == MouseButtons.Left && !dragged.Rect.Contains(e.Location))
                dragged.Moved = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            DeviceEntity source = dragged;
            dragged = null;
            // A press released without leaving its tile is not a drop.
            if (source == null || !source.Moved)
                return;
            // Cleared so the next press starts without the flag.
            source.Moved = false;
            DeviceEntity target = Hit(e.Location);
            // Dropping on empty space or on the source tile itself does nothing.
            if (target != null && target != source)
                UserDrop?.Invoke(source, target);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            DeviceEntity dev = Hit(e.Location);
            if (dev != null && e.Button == MouseButtons.Left)
                UserDoubleClick?.Invoke(dev, e);
        }
    }
}
