/*
 * Shows a per-channel grid of check boxes that edit the flags of an EQOPtionSum and reports each
 * change through a callback. ParaUpdata builds one row per entry in eo.everyone and encodes
 * channel and column in each control's TabIndex. checkBox_Click decodes that index, writes the
 * matching flag back to eo and invokes func with the channel number. The row at eo.Index is
 * special: its gain-all box is disabled and it alone gets a phase select box. ChangeLanguage sets
 * the header texts and centers them over their columns.
 */
using DPAM_SDK.PlayClass;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public class FormViewOption : Form
    {
        /// <summary>
        /// Callback run with the channel index after every check box change; it is null when the
        /// parameterless constructor is used, and then changes only update eo.
        /// </summary>
        ClickFunc func;
        /// <summary>
        /// Shared with the caller in the two-argument constructor, so check box edits are written
        /// straight into the caller's object.
        /// </summary>
        EQOPtionSum eo;
        List<Label>         label = new List<Label>();
        List<CheckBox>      checkBoxGainAll = new List<CheckBox>();
        List<CheckBox>      checkBoxGain = new List<CheckBox>();
        List<CheckBox>      checkBoxPhaseAll = new List<CheckBox>();
        List<CheckBox>      checkBoxPhaseSelect = new List<CheckBox>();
        List<CheckBox>      checkBoxDelay = new List<CheckBox>();
        /// <summary>
        /// Column k of the grid starts at baseX + stepX * k: 55, 105, 155, 205 and 255 for k from 0
        /// to 4.
        /// </summary>
        private int         baseX = 55, stepX = 50;
        public UserBaseMsgEvent MessageEvent;

        private System.ComponentModel.IContainer components = null;
        private Label labelLevel;
        private Label labelPhase;
        private Label labelSelect;
        private Label labelGain_;
        private Label labelDelay;
        private Label labelSPhase;

        public FormViewOption()
        {
            InitializeComponent();
            // The parameterless form edits its own EQOPtionSum(2, 0) and has no callback.
            eo = new EQOPtionSum(2, 0);
            ParaUpdata();
            ChangeLanguage();

        }
        public FormViewOption(EQOPtionSum eo, ClickFunc func)
        {
            InitializeComponent();
            this.eo = eo;
            this.func = func;
            ParaUpdata();
            ChangeLanguage();
        }
        void ParaUpdata()
        {
            for (int i = 0; i < eo.everyone.Count; i++)
            {
                // Rows are 30 pixels apart starting at y = 40, e.g. row 2 sits at 100.
                int baseY = 40 + 30* i;
               
                Label l = new Label();
                l.AutoSize = true;
                l.ForeColor = System.Drawing.SystemColors.ButtonFace;
                l.Location = new System.Drawing.Point(10, baseY);
                l.Name = "label" + (i + 1).ToString();
                l.Size = new System.Drawing.Size(23, 12);
                // TabIndex is channel * 6 + column, with 0 for the label and 1 to 5 for the boxes;
                // checkBox_Click relies on this to find the flag, so the numbering must stay in
                // step with its switch.
                l.TabIndex = 0 + i * 6;
                l.Text = "CH" + (i + 1).ToString();
                this.Controls.Add(l);
                this.label.Add(l);

                CheckBox c0 = new CheckBox();
                c0.AutoSize = true;
                c0.Checked = eo.everyone[i].SumGain_;
                // On the row at eo.Index the gain-all box shows its value but cannot be changed.
                if (i == eo.Index) c0.Enabled = false;
                c0.Location = new System.Drawing.Point(baseX, baseY);
                c0.Name = "cbGainAll" + (i + 1).ToString();
                c0.Size = new System.Drawing.Size(15, 14);
                c0.TabIndex = 1 + i * 6;
                c0.UseVisualStyleBackColor = true;
                c0.Click += checkBox_Click;
                this.Controls.Add(c0);
                this.checkBoxGainAll.Add(c0);

                CheckBox c1 = new CheckBox();
                c1.AutoSize = true;
                c1.Checked = eo.everyone[i].AvGain_;
                c1.Location = new System.Drawing.Point(baseX + stepX, baseY);
                c1.Name = "cbGianAv" + (i + 1).ToString();
                c1.Size = new System.Drawing.Size(15, 14);
                c1.TabIndex = 2 + i * 6;
                c1.UseVisualStyleBackColor = true;
                c1.Click += checkBox_Click;
                this.Controls.Add(c1);
                this.checkBoxGain.Add(c1);

                CheckBox cp0 = new CheckBox();
                cp0.AutoSize = true;
                cp0.Checked = eo.everyone[i].SumPhase;
                cp0.Location = new System.Drawing.Point(baseX + stepX * 2, baseY);
                cp0.Name = "cbPhaseAll" + (i + 1).ToString();
                cp0.Size = new System.Drawing.Size(15, 14);
                cp0.TabIndex = 3 + i * 6;
                cp0.UseVisualStyleBackColor = true;
                cp0.Click += checkBox_Click;
                this.Controls.Add(cp0);
                this.checkBoxGain.Add(cp0);
                // Only the row at eo.Index gets a phase select box; other rows leave column 3
                // empty, and their tab index 4 + i * 6 goes unused.
                if (i == eo.Index)
                {
                    CheckBox cp1 = new CheckBox();
                    cp1.AutoSize = true;
                    cp1.Checked = eo.everyone[i].FtPhase;
                    cp1.Location = new System.Drawing.Point(baseX + stepX * 3, baseY);
                    cp1.Name = "cbPhaseSelect" + (i + 1).ToString();
                    cp1.Size = new System.Drawing.Size(15, 14);
                    cp1.TabIndex = 4 + i * 6;
                    cp1.UseVisualStyleBackColor = true;
                    cp1.Click += checkBox_Click;
                    this.Controls.Add(cp1);
                    this.checkBoxGain.Add(cp1);
                }
                CheckBox d1 = new CheckBox();
                d1.AutoSize = true;
                d1.Checked = eo.everyone[i].AvDelay;
                d1.Location = new System.Drawing.Point(baseX + stepX*4, baseY);
                d1.Name = "cbDelay" + (i + 1).ToString();
                d1.Size = new System.Drawing.Size(15, 14);
                d1.TabIndex = 5 + i * 6;
                d1.UseVisualStyleBackColor = true;
                d1.Click += checkBox_Click;
                this.Controls.Add(d1);
                this.checkBoxGain.Add(d1);
            }
            // Width fits the last column plus 35 pixels; height adds 30 per channel, e.g. 2
            // channels give 290 by 140.
            Size = new System.Drawing.Size(baseX + stepX * 4 + 35, 80 + 30 * eo.everyone.Count);
        }
        void ChangeLanguage()
        {
            this.Text = Resource.ViewOption;
            labelLevel.Text = Resource.Magnitude;
            labelGain_.Text = Resource.Gain;
            labelPhase.Text = Resource.Phase;
            labelSelect.Text = Resource.Select;
            labelSPhase.Text = Resource.Phase;
            labelDelay.Text = Resource.Delay;
            // Each header is centered over its column: a box is about 15 pixels wide, so its
            // middle is at column x + 7, minus half the label width; e.g. a 24 pixel label over
            // column 1 gets Left 55 + 50 + 7 - 12 = 100.
            labelLevel.Left = baseX + 7 - (labelLevel.Width >> 1);
            labelGain_.Left = baseX + stepX  + 7 - (labelGain_.Width >> 1);
            labelPhase.Left = baseX + stepX*2 + 7 - (labelPhase.Width >> 1);
            labelDelay.Left = baseX + stepX * 4 + 7 - (labelDelay.Width >> 1);
            labelSelect.Left = baseX + stepX*3 + 7 - (labelSelect.Width >> 1);
            // Select and the second Phase label share column 3 and are stacked at the heights set
            // in InitializeComponent.
            labelSPhase.Left = baseX + stepX*3 + 7 - (labelSPhase.Width >> 1);
        }
      
        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="p">点对点类型</param>
        /// <param name="cmd">消息类型</param>
        /// <param name="msg">消息体，需要强制转换</param>
        /// <returns></returns>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // Only the Language message is acted on; 0 is returned for every command.
            if (MSG_TYPE.Language == cmd)
            {
                ChangeLanguage();
            }
            return 0;
        }
        void checkBox_Click(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // Example: TabIndex 14 gives channel 2 and column 2, so AvGain_ of the third channel
            // is set.
            int ch = cb.TabIndex / 6;
            int t = cb.TabIndex % 6;
            bool v = cb.Checked;
            switch (t)
            {
                case 1: eo.everyone[ch].SumGain_ = v; break;
                case 2: eo.everyone[ch].AvGain_ = v; break;
                case 3: eo.everyone[ch].SumPhase = v; break;
                case 4: eo.everyone[ch].FtPhase = v; break;
                case 5: eo.everyone[ch].AvDelay = v; break;
            }
            // BeginInvoke queues func asynchronously with the channel index, so the handler
            // returns at once without waiting for it.
            func?.BeginInvoke(ch, null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the six header labels; ChangeLanguage later overwrites their Left values, so
        /// only their Top positions from here take effect.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelLevel = new System.Windows.Forms.Label();
            this.labelPhase = new System.Windows.Forms.Label();
            this.labelSelect = new System.Windows.Forms.Label();
            this.labelGain_ = new System.Windows.Forms.Label();
            this.labelDelay = new System.Windows.Forms.Label();
            this.labelSPhase = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelLevel
            // 
            this.labelLevel.AutoSize = true;
            this.labelLevel.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelLevel.Location = new System.Drawing.Point(50, 14);
            this.labelLevel.Name = "labelLevel";
            this.labelLevel.Size = new System.Drawing.Size(29, 12);
            this.labelLevel.TabIndex = 0;
            this.labelLevel.Text = "量级";
            // 
            // labelPhase
            // 
            this.labelPhase.AutoSize = true;
            this.labelPhase.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelPhase.Location = new System.Drawing.Point(130, 14);
            this.labelPhase.Name = "labelPhase";
            this.labelPhase.Size = new System.Drawing.Size(29, 12);
            this.labelPhase.TabIndex = 1;
            this.labelPhase.Text = "相位";
            // 
            // labelSelect
            // 
            this.labelSelect.AutoSize = true;
            this.labelSelect.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelSelect.Location = new System.Drawing.Point(170, 6);
            this.labelSelect.Name = "labelSelect";
            this.labelSelect.Size = new System.Drawing.Size(29, 12);
            this.labelSelect.TabIndex = 2;
            this.labelSelect.Text = "选择";
            // 
            // labelGain_
            // 
            this.labelGain_.AutoSize = true;
            this.labelGain_.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelGain_.Location = new System.Drawing.Point(90, 14);
            this.labelGain_.Name = "labelGain_";
            this.labelGain_.Size = new System.Drawing.Size(29, 12);
            this.labelGain_.TabIndex = 3;
            this.labelGain_.Text = "增益";
            // 
            // labelDelay
            // 
            this.labelDelay.AutoSize = true;
            this.labelDelay.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelDelay.Location = new System.Drawing.Point(210, 14);
            this.labelDelay.Name = "labelDelay";
            this.labelDelay.Size = new System.Drawing.Size(29, 12);
            this.labelDelay.TabIndex = 4;
            this.labelDelay.Text = "延时";
            // 
            // labelSPhase
            // 
            this.labelSPhase.AutoSize = true;
            this.labelSPhase.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelSPhase.Location = new System.Drawing.Point(170, 23);
            this.labelSPhase.Name = "labelSPhase";
            this.labelSPhase.Size = new System.Drawing.Size(29, 12);
            this.labelSPhase.TabIndex = 5;
            this.labelSPhase.Text = "相位";
            // 
            // FormViewOption
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(244, 42);
            this.Controls.Add(this.labelSPhase);
            this.Controls.Add(this.labelDelay);
            this.Controls.Add(this.labelGain_);
            this.Controls.Add(this.labelSelect);
            this.Controls.Add(this.labelPhase);
            this.Controls.Add(this.labelLevel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormViewOption";
            this.Text = "视图选项";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
