/*
 * A flat dark button that also stores a column number Col, a function code Func and a channel
 * number Chan; the constructor only sets its look and leaves these at their defaults.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WindowsFormsDSP
{
    public class ButtonMode : Button
    {
        public int Col;
        public ButtonFuncCode Func //FuncCode
        {
            get;
            set;
        }
        public int Chan//通道
        {
            get;
            set;
        }

        public ButtonMode()
        {
            this.BackColor = System.Drawing.Color.FromArgb(55, 71, 78);
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderColor = Color.Gray;
            this.FlatAppearance.BorderSize = 2;
            this.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(55, 71, 78);
            // Hovering lightens each color channel by 10, while pressing keeps the normal
            // background.
            this.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(65, 81, 88);
            this.Font = new System.Drawing.Font("微软雅黑", 10.0F);
            this.ForeColor = System.Drawing.SystemColors.Control;
            this.Margin = new System.Windows.Forms.Padding(20);
            this.Size = new System.Drawing.Size(100, 60);
            this.UseVisualStyleBackColor = false;
        }
    }
}
