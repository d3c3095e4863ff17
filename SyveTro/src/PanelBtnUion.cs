using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SyveTro
{
    /// <summary>
    /// Value entry "&lt; value &gt;": the arrows step the value by Step inside [Min, Max], Enter in
    /// the box takes a typed value. The box shows Value times Av with the format and unit given to
    /// SetTabIndex. User changes are reported through ValueChange with Code; setting Value is not.
    /// </summary>
    public class PanelBtnUion : Panel
    {
        public int Code;
        /// <summary>
        /// 0 steps by Step; 1 (frequency) steps by a hundredth of the value's decade, at least 1.
        /// </summary>
        public int StepType;
        public float Max;
        public float Min;
        public float Step;
        public UionValueChange ValueChange;
        private float value;
        private float av = 1.0f;
        private string format = "{0}";
        private string unit;
        protected ButtonChange btnDec;
        protected ButtonChange btnInc;
        protected ButtonNc btnNc;
        protected TextBoxValue textbx;

        public PanelBtnUion()
        {
            btnDec = new ButtonChange();
            btnInc = new ButtonChange();
            btnNc = new ButtonNc();
            textbx = new TextBoxValue();
            this.SuspendLayout();
            btnDec.Text = "<";
            btnInc.Text = ">";
            btnDec.TabIndex = 0;
            textbx.TabIndex = 1;
            btnInc.TabIndex = 2;
            btnDec.Click += (s, e) => StepValue(-1);
            btnInc.Click += (s, e) => StepValue(1);
            btnNc.Click += (s, e) => textbx.Focus();
            textbx.KeyDown += TextBox_KeyDown;
            textbx.Leave += (s, e) => ShowValue();
            this.BackColor = Color.FromArgb(76, 83, 85);
            this.ForeColor = SystemColors.ControlLightLight;
            this.Margin = new Padding(0);
            this.Size = new Size(113, 35);
            this.TabStop = false;
            this.Controls.Add(textbx);
            this.Controls.Add(btnDec);
            this.Controls.Add(btnInc);
            this.Controls.Add(btnNc);
            this.ResumeLayout(false);
            DoLayout();
            ShowValue();
        }

        public float Value
        {
            get { return value; }
            set
            {
                if (value > Max) value = Max;
                if (value < Min) value = Min;
                this.value = value;
                ShowValue();
            }
        }

        /// <summary>
        /// Display multiplier: Value is shown (and typed) as Value * Av, e.g. 1000 for seconds
        /// shown in mS.
        /// </summary>
        public float Av
        {
            get { return av; }
            set { av = value; ShowValue(); }
        }

        public void SetMaxMin(float max, float min, float step = 0)
        {
            Max = max;
            Min = min;
            Step = step;
        }

        /// <summary>
        /// Sets the tab index, the code reported with ValueChange, and the display format; format
        /// takes the shown value as {0} and the unit as {1}.
        /// </summary>
        public void SetTabIndex(int tab, int code, string format, string unit = null)
        {
            this.TabIndex = tab;
            this.Code = code;
            this.format = format;
            this.unit = unit;
            ShowValue();
        }

        protected void ShowValue()
        {
            textbx.Text = string.Format(format, value * av, unit);
        }

        /// <summary>
        /// One step up (dir 1) or down (-1), snapped to a multiple of the step and clamped.
        /// </summary>
        protected void StepValue(int dir)
        {
            float step = Step;
            if (StepType == 1)
            {
                // 20..999 Hz step 1, 1000..9999 step 10, from 10000 step 100.
                double v0 = dir < 0 ? value - 1 : value;
                step = v0 < 1000 ? 1f : (float)Math.Pow(10, Math.Floor(Math.Log10(v0)) - 2);
            }
            double v = value + dir * step;
            if (step > 0)
                v = Math.Round(v / step) * step;
            ChangeValue((float)v);
        }

        /// <summary>
        /// Clamps v and reports it when it differs from the current value.
        /// </summary>
        protected void ChangeValue(float v)
        {
            if (v > Max) v = Max;
            if (v < Min) v = Min;
            if (v == value)
            {
                ShowValue();
                return;
            }
            Value = v;
            if (ValueChange != null)
                ValueChange(Code, value);
        }

        /// <summary>
        /// Enter takes the typed number (the unit may stay behind it) divided by Av; anything that
        /// does not parse puts the current value back.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            string s = textbx.Text.Trim();
            if (!string.IsNullOrEmpty(unit) && s.EndsWith(unit))
                s = s.Substring(0, s.Length - unit.Length).Trim();
            float v;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out v) && av != 0)
                ChangeValue(v / av);
            else
                ShowValue();
            textbx.SelectAll();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            DoLayout();
        }

        private void DoLayout()
        {
            if (btnDec == null) return;
            int w = 27;
            btnDec.SetBounds(0, 0, w, Height);
            btnInc.SetBounds(Width - w, 0, w, Height);
            btnNc.SetBounds(w, 0, Width - w - w, Height);
            textbx.SetBounds(w + 2, (Height - textbx.Height) / 2, Width - w - w - 4, textbx.Height);
            textbx.BringToFront();
        }
    }

    /// <summary>
    /// Flat arrow button of a value entry.
    /// </summary>
    public class ButtonChange : Button
    {
        public ButtonChange()
        {
            this.BackColor = UserColor.BtnDefault;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseDownBackColor = Color.FromArgb(56, 63, 75);
            this.FlatAppearance.MouseOverBackColor = Color.FromArgb(86, 93, 105);
            this.FlatStyle = FlatStyle.Flat;
            this.ForeColor = Color.LightGray;
            this.Margin = new Padding(0);
            this.Size = new Size(27, 35);
            this.UseVisualStyleBackColor = false;
        }
    }

    /// <summary>
    /// Flat frame behind the value box; it takes no focus of its own.
    /// </summary>
    public class ButtonNc : Button
    {
        public ButtonNc()
        {
            this.BackColor = UserColor.BtnDefault;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseDownBackColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseOverBackColor = UserColor.BtnDefault;
            this.FlatStyle = FlatStyle.Flat;
            this.Margin = new Padding(0);
            this.Size = new Size(59, 35);
            this.TabStop = false;
            this.UseVisualStyleBackColor = false;
        }
    }

    /// <summary>
    /// Borderless centred value box.
    /// </summary>
    public class TextBoxValue : TextBox
    {
        public TextBoxValue()
        {
            this.BackColor = UserColor.BtnDefault;
            this.BorderStyle = BorderStyle.None;
            this.ForeColor = SystemColors.ControlLightLight;
            this.Margin = new Padding(0);
            this.TextAlign = HorizontalAlignment.Center;
            this.WordWrap = false;
        }
    }
}
