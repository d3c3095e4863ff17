using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Tick box change of a PanelFir2 row: Index 0 magnitude, 1 phase, 2 taps; No is the row.
    /// </summary>
    public class CheckArgs : EventArgs
    {
        public int Index;
        public int No;
        public bool Checked;
    }

    /// <summary>
    /// PanelFir1 row with a free name and the three tick boxes reported through CheckArgs.
    /// Magnitude and taps start ticked, phase not.
    /// </summary>
    public class PanelFir2 : PanelFir1
    {
        private static readonly string[] boxNames = { "cbMage", "cbPhas", "cbTaps" };
        private EventHandler<CheckArgs> checkChanged;

        public PanelFir2()
        {
            for (int i = 0; i < boxNames.Length; i++)
            {
                CheckBox cb = (CheckBox)this.Controls[boxNames[i]];
                cb.Checked = (i != 1);
                int index = i;
                cb.CheckedChanged += (s, e) => OnCheck(index, ((CheckBox)s).Checked);
            }
            this.Size = new Size(190, 25);
        }

        /// <summary>
        /// Name and rate in kHz of the row; click is raised by a click on the row, check by the
        /// tick boxes.
        /// </summary>
        public void Set(string name, float kHz, EventHandler click, EventHandler<CheckArgs> check)
        {
            Set(No, kHz, click);
            SetName(name);
            checkChanged = check;
        }

        public void SetRate(int sampleRate)
        {
            Rate = sampleRate / 1000f;
            this.Controls["labelRate"].Text = string.Format("{0}KHz", Rate);
        }

        private void OnCheck(int index, bool check)
        {
            if (checkChanged != null)
                checkChanged(this, new CheckArgs { Index = index, No = No, Checked = check });
        }
    }
}
