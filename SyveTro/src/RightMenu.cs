/*
 * Context menu with a dark back colour and no image margin; Add appends a text item with the given
 * click handler and copies the menu's current colours onto it, so colours set later do not reach
 * items already added.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Dark right-click menu filled through Add.
    /// </summary>
    public class RightMenu : ContextMenuStrip
    {
        public RightMenu()
        {
            this.BackColor = Color.FromArgb(56, 63, 75);
            this.ForeColor = Color.LightGray;
            this.ShowImageMargin = false;
        }

        public void Add(string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            item.BackColor = this.BackColor;
            item.ForeColor = this.ForeColor;
            this.Items.Add(item);
        }
    }
}
