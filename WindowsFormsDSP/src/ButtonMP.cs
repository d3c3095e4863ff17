/*
 * Small flat buttons whose color reports a mute or phase state; each setter gives the normal,
 * hover and pressed backgrounds one color so the state shows steadily.
 */
using System.Windows.Forms;
using System.Drawing;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 静音、相位按钮
    /// </summary>
    public class ButtonMP : Button
    {
        public ButtonMP()
            : base()
        {
            this.Anchor = AnchorStyles.None;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = FlatStyle.Flat;
            this.Font = new System.Drawing.Font("宋体", 10f);
            this.Size = new Size(54, 25);
            this.UseVisualStyleBackColor = false;
        }

        /// <summary>
        /// Muted shows the text Mute on a dark red background and unmuted clears the text and turns
        /// green; SetColorPhase switches between yellow and dark olive without text.
        /// </summary>
        public void SetColorMute(bool mute)
        {
            this.Text = mute ? "Mute" : "";
            Color c = mute ? Color.FromArgb(106, 75, 75) : Color.FromArgb(43, 192, 45);
            this.BackColor = c;
            this.FlatAppearance.MouseDownBackColor = c;
            this.FlatAppearance.MouseOverBackColor = c;
        }

        public void SetColorPhase(bool phase)
        {
            Color c = phase ? Color.FromArgb(182, 186, 64) : Color.FromArgb(94, 93, 70);
            this.BackColor = c;
            this.FlatAppearance.MouseDownBackColor = c;
            this.FlatAppearance.MouseOverBackColor = c;
        }
    }
}
