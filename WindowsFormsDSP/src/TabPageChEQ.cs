/*
 * A tab page that comes up captioned "CH1" with the shared default background, no padding and no
 * auto-scroll; its ForeColor is set to that same background colour.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

using WindowsFormsDSP.UserMessage;
using SyveTro;
using System.Drawing;

namespace WindowsFormsDSP
{
    public class TabPageChEQ : TabPage
    {
        public TabPageChEQ()
        {
            BackColor = SyveTro.UserColor.BackDefault;
            ForeColor = SyveTro.UserColor.BackDefault;
            this.Location = new System.Drawing.Point(4, 4);
            this.AutoScroll = false;
            this.Padding = new System.Windows.Forms.Padding(0);
            this.TabIndex = 0;
            this.Text = "CH1";
        }
    }
}
