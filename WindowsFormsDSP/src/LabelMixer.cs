/*
 * Label preset with a bold 32-point 宋体 font in white at the top-left of its parent; the
 * constructor that takes a string also sets the caption.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    public class LabelMixer : Label
    {
        public LabelMixer(string str)
        {
            // AutoSize makes the label size itself to its text, which overrides the fixed Size set
            // below.
            this.AutoSize = true;
            this.Font = new Font("宋体", 32F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = Color.White;
            this.Location = new Point(0, 0);
            this.Size = new Size(42, 43);
            this.TabIndex = 1;
            this.Text = str;
        }
        public LabelMixer()
        {
            this.AutoSize = true;
            this.Font = new Font("宋体", 32F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = Color.White;
            this.Location = new Point(0, 0);
            this.Size = new Size(42, 43);
            this.TabIndex = 1;
        }
    }
}
