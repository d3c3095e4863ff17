using System;
using System.Windows.Forms;
using System.Drawing;

namespace WindowsFormsDSP
{
    /// <summary>
    /// A read-only, borderless, right-aligned 40x14 text box used as a small dark-themed label.
    /// Whenever it gains focus it hands that focus to its parent, so it never keeps a caret.
    /// </summary>
    public class TextBoxAxis : TextBox
    {
        public TextBoxAxis()
            : base()
        {
            Anchor = AnchorStyles.Left | AnchorStyles.Top;
            BackColor = Color.FromArgb(28, 27, 23);
            BorderStyle = BorderStyle.None;
            Cursor = Cursors.Default;
            ReadOnly = true;
            ForeColor = Color.DarkGray;
            Font = new Font("Arial", 8);
            TextAlign = HorizontalAlignment.Right;
            Text = "";
            Size = new Size(40, 14);
            TabStop = false;
            GotFocus += new EventHandler(TextBoxAsix_GotFocus);
        }

        /// <summary>
        /// The parent must exist when focus arrives, because the handler calls Focus on it
        /// directly.
        /// </summary>
        void TextBoxAsix_GotFocus(object sender, EventArgs e)
        {
            ((TextBox)sender).Parent.Focus();
        }

    }
}
