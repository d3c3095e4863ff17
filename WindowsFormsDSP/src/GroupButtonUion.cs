/*
 * Builds a framed box with a caption label and rows that each pair a PanelBtnUion with a
 * TextBoxAxis caption to its left. The parameterless constructor makes two fixed rows with a
 * format and unit for each, while the other sizes the box for a given number of rows without
 * formats. SetText sets the frame and caption texts and realigns the caption to the first panel.
 * Event attaches one click handler and one value-change handler across the parts.
 */
using SyveTro;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    public class GroupButtonUion : GroupBoxEx
    {
        public Label labelName;
        public List<TextBoxAxis> label;
        public List<PanelBtnUion> panel;
        public GroupButtonUion()
        {
            // The three lists run in parallel: row i uses caption li[i], format fmt[i] and unit
            // ch[i], so they must stay the same length.
            List<string> li = new List<string>() { "0dBFS =", "  Delay" };
            List<string> fmt = new List<string>() { "{0:0.#}{1}", "{0:0.##}{1}" };
            List<string> ch = new List<string>() { "dBu", "mS" };
            this.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Size = new Size(215, 145);
            TabStop = false;
            this.labelName = new Label();
            this.labelName.Location = new Point(100 + 5, 25);
            this.labelName.Text = "输入";
            this.Controls.Add(labelName);

            this.panel = new List<PanelBtnUion>();
            this.label = new List<TextBoxAxis>();
            for (int i = 0; i < li.Count; i++)
            {
                //Line
                PanelBtnUion line = new PanelBtnUion();
                // Rows are 40 pixels apart starting at 57, and each caption sits 10 pixels lower
                // than its panel.
                line.Location = new Point(90, 57 + 40 * i);
                // Tab indexes start at 100, so the two rows get 100 and 101.
                line.SetTabIndex(100 + i, i, fmt[i], ch[i]);
                this.panel.Add(line);
                this.Controls.Add(line);
                //Line Text
                TextBoxAxis txt = new TextBoxAxis();
                txt.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                txt.Width = 60;
                txt.Location = new Point(20, 57 + 40 * i + 10);
                txt.Text = li[i];
                this.label.Add(txt);
                this.Controls.Add(txt);
            }
            this.ForeColor = Color.DarkGray;
            this.Text = "输入匹配";
            this.Name = "输入匹配";
        }
        public GroupButtonUion(int num)
        {
            this.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = Color.DarkGray;
            // Height grows by 35 per row from a base of 45, so num 3 gives 150 while the rows
            // themselves are 40 apart.
            this.Size = new Size(215, 45 + 35 * num);
            TabStop = false;
            this.labelName = new Label();
            this.labelName.AutoSize = true;
            this.labelName.Location = new Point(5, 10);
            this.labelName.Text = "输入";
            this.Controls.Add(labelName);

            this.panel = new List<PanelBtnUion>();
            this.label = new List<TextBoxAxis>();
            for (int i = 0; i < num; i++)
            {
                //Line
                PanelBtnUion line = new PanelBtnUion();
                line.Location = new Point(90, 35 + 40 * i);
                this.panel.Add(line);
                this.Controls.Add(line);


                //Line Text
                TextBoxAxis txt = new TextBoxAxis();
                txt.Font = new Font("黑体", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                txt.Width = 60;
                txt.Location = new Point(20, 35 + 40 * i + 8);
                this.label.Add(txt);
                this.Controls.Add(txt);
            }
            this.Text = "IntputAlign";
            this.Name = "IntputAlign";
        }
        /// <summary>
        /// Needs at least one panel. When the label is narrower, it is centred on panel[0]: the
        /// shift binds looser than minus, so panel left 90, width 100 and label 40 give 90 + 30 =
        /// 120. Otherwise the label's right edge lines up with the panel's.
        /// </summary>
        public void SetText(string s1, string s2)
        {
            this.Text = s1;
            labelName.Text = s2;
            if (labelName.Width < panel[0].Width)
            {
                labelName.Left = panel[0].Left + (panel[0].Width - labelName.Width >> 1);
            }
            else
            {
                labelName.Left = panel[0].Left - (labelName.Width - panel[0].Width);
            }
        }
        /// <summary>
        /// Relies on label and panel having equal counts, which both constructors ensure. Handlers
        /// are added, so calling it twice fires each handler twice.
        /// </summary>
        public void Event(EventHandler click, UionValueChange change)
        {
            this.Click += click;
            this.labelName.Click += click;
            for (int i = 0; i < this.panel.Count; i++)
            {
                this.label[i].Click += click;
                panel[i].ValueChange += change;
            }
        }
    }
}
