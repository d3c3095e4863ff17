using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Row of filter buttons: the IIR bands, then optional high cut, low cut and FIR buttons. A
    /// click reports the button's index; dragging a pressed button up or down reports the index
    /// with true (on) or false (off).
    /// </summary>
    public class PanelFilter : Panel
    {
        private readonly List<ButtonFilter> buttons = new List<ButtonFilter>();
        private Action<int> clickBtn;
        private Action<int, bool> moveBtn;
        private int downY;
        private bool moved;

        public PanelFilter()
        {
            this.BackColor = UserColor.BackDefault;
            this.Size = new Size(750, 72);
        }

        public int CountBt
        {
            get { return buttons.Count; }
        }

        public void SetFilterNum(int count)
        {
            SetFilterNum(count, false, false, false);
        }

        /// <summary>
        /// Makes count IIR buttons plus one for each of high cut, low cut and FIR that is asked for.
        /// </summary>
        public void SetFilterNum(int count, bool high, bool low, bool isFir)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < count; i++)
                names.Add((i + 1).ToString());
            if (high) names.Add("HP");
            if (low) names.Add("LP");
            if (isFir) names.Add("FIR");
            this.SuspendLayout();
            while (buttons.Count > names.Count)
            {
                ButtonFilter bt = buttons[buttons.Count - 1];
                buttons.RemoveAt(buttons.Count - 1);
                Controls.Remove(bt);
                bt.Dispose();
            }
            while (buttons.Count < names.Count)
            {
                ButtonFilter bt = new ButtonFilter();
                bt.TabIndex = buttons.Count;
                bt.Click += Button_Click;
                bt.MouseDown += Button_MouseDown;
                bt.MouseMove += Button_MouseMove;
                buttons.Add(bt);
                Controls.Add(bt);
            }
            for (int i = 0; i < names.Count; i++)
            {
                buttons[i].Text = names[i];
                buttons[i].Focused = false;
                buttons[i].Enabled = true;
            }
            DoLayout();
            this.ResumeLayout(false);
        }

        public void SetFilterBtn(Action<int> click, Action<int, bool> move)
        {
            clickBtn = click;
            moveBtn = move;
        }

        /// <summary>
        /// Enables or disables one button; an index outside the row is ignored.
        /// </summary>
        public void SetBtn(int index, bool enable)
        {
            if (index < 0 || index >= buttons.Count) return;
            buttons[index].Enabled = enable;
        }

        /// <summary>
        /// Caption of one button; a filter that is off is shown dimmed.
        /// </summary>
        public void SetBtn(int index, string text, bool enable)
        {
            if (index < 0 || index >= buttons.Count) return;
            buttons[index].Text = text;
            buttons[index].ForeColor = enable ? Color.LightGray : Color.DimGray;
        }

        /// <summary>
        /// Highlights the button at index and clears the others; -1 clears all.
        /// </summary>
        public void FocusBtn(int index)
        {
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].Focused = (i == index);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // A drag already selected the button, so its closing click is not reported again.
            if (moved)
            {
                moved = false;
                return;
            }
            if (clickBtn != null)
                clickBtn(buttons.IndexOf((ButtonFilter)sender));
        }

        private void Button_MouseDown(object sender, MouseEventArgs e)
        {
            downY = e.Y;
            moved = false;
        }

        /// <summary>
        /// Every 10 px of drag with the left button held reports on (up) or off (down); the button
        /// is selected first, as the receiver acts on the selected filter.
        /// </summary>
        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            int dy = e.Y - downY;
            if (Math.Abs(dy) < 10)
                return;
            ButtonFilter bt = (ButtonFilter)sender;
            int index = buttons.IndexOf(bt);
            downY = e.Y;
            if (!moved && !bt.Focused && clickBtn != null)
                clickBtn(index);
            moved = true;
            if (moveBtn != null)
                moveBtn(index, dy < 0);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            DoLayout();
        }

        /// <summary>
        /// Buttons 45x58, 2 px apart, centred; a row too long for the width is narrowed to fit.
        /// </summary>
        private void DoLayout()
        {
            int n = buttons.Count;
            if (n == 0) return;
            int w = 45;
            if (n * (w + 2) - 2 > Width)
                w = Math.Max(1, (Width + 2) / n - 2);
            int x0 = (Width - (n * (w + 2) - 2)) / 2;
            int y0 = (Height - 58) / 2;
            for (int i = 0; i < n; i++)
                buttons[i].SetBounds(x0 + i * (w + 2), y0, w, 58);
        }
    }
}
