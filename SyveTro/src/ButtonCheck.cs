/*
 * Provides a flat two-state button whose Checked flag sets its background, border, hover and
 * pressed colors together, and can swap its caption from a two-entry text array. Changing either
 * color property reapplies the current state, so the new color shows at once.
 */
using System.Windows.Forms;
using System.Drawing;


namespace SyveTro
{
    /// <summary>
    /// 仿ZBrush的按钮集样式
    /// </summary>
    public class ButtonCheck:Button
    {
        #region 定义字段
        /// <summary>
        /// Captions by state: entry 0 shows while unchecked and entry 1 while checked; null or
        /// fewer than two entries leaves Text as set elsewhere.
        /// </summary>
        public string[] TextArray;
        protected bool check;
        #endregion

        #region 定义属性
        Color _CheckedColor = UserColor.BtnChecked;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Checked颜色")]
        [System.ComponentModel.Category("自定义分组")]
        public Color CheckedColor
        {
            get
            {
                return _CheckedColor;
            }
            set
            {
                _CheckedColor = value;
                // Assigning Checked to itself reruns its setter, which recolors with the new value
                // without changing the state.
                Checked = Checked;
            }
        }

        Color _UnCheckColor = UserColor.BtnDefault;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("UnCheck颜色")]
        [System.ComponentModel.Category("自定义分组")]
        public Color UnCheckColor
        {
            get
            {
                return _UnCheckColor;
            }
            set
            {
                _UnCheckColor = value;
                Checked = Checked;
            }
        }

        public bool Checked
        {
            get
            {
                return check;
            }
            set
            {
                check = value;
                Color color = value ? CheckedColor : UnCheckColor;
                this.BackColor = color;
                this.FlatAppearance.BorderColor = color;
                // Hover and pressed colors match the background, so the button shows only its
                // checked state and gives no mouse feedback.
                this.FlatAppearance.MouseDownBackColor = color;
                this.FlatAppearance.MouseOverBackColor = color;
                if (TextArray != null && TextArray.Length >= 2)
                {
                    Text = TextArray[value ? 1 : 0];
                }
            }
        }
        #endregion

        #region 定义构造函数
        public ButtonCheck()
        {
            // Colors are set directly here, not through Checked, so a changed UnCheckColor or
            // TextArray takes effect only once Checked is first assigned.
            this.BackColor = UserColor.BtnDefault;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.BorderColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseDownBackColor = UserColor.BtnDefault;
            this.FlatAppearance.MouseOverBackColor = UserColor.BtnDefault;
            this.FlatStyle = FlatStyle.Flat;
            this.ForeColor = Color.LightGray;
            this.Font = new Font("微软雅黑", 6.5f);
            this.Size = new Size(110, 35);
            this.TabIndex = 0;
            this.UseVisualStyleBackColor = false;
        }
        #endregion
    }
}
