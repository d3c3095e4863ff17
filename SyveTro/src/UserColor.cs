using System.Drawing;

namespace SyveTro
{
    /// <summary>
    /// Colours shared by the controls of this library and by the program's own controls.
    /// </summary>
    public static class UserColor
    {
        public static readonly Color BackDefault = Color.FromArgb(28, 27, 23);      // 窗体底色
        public static readonly Color BtnDefault = Color.FromArgb(76, 83, 95);       // 按钮底色
        public static readonly Color BtnChecked = Color.FromArgb(0, 127, 0);        // 按钮选中
        public static readonly Color BtnFilter = Color.FromArgb(0, 136, 170);       // 滤波器按钮焦点
        public static readonly Color DspxFormBack = Color.FromArgb(28, 27, 23);
        public static readonly Color DspxPageBack = Color.FromArgb(45, 45, 45);
        public static readonly Color DspxLpstLine = Color.FromArgb(100, 100, 100);
        public static readonly Color DspxPanlFore = Color.LightGray;

        /// <summary>
        /// One colour a channel; callers wrap the channel number with the array length.
        /// </summary>
        public static readonly Color[] Chan = {
            Color.CornflowerBlue, Color.Gold, Color.LimeGreen, Color.Tomato,
            Color.Orchid, Color.Cyan, Color.Orange, Color.YellowGreen,
        };

        public static readonly ColorGroup DspxPreset = new ColorGroup(
            new[] { Color.FromArgb(88, 88, 88), Color.FromArgb(58, 58, 58) },
            new[] { Color.FromArgb(108, 108, 108), Color.FromArgb(72, 72, 72) },
            new[] { Color.FromArgb(48, 48, 48), Color.FromArgb(36, 36, 36) },
            Color.FromArgb(0, 127, 0));
        public static readonly ColorGroup DspxCustom = new ColorGroup(
            new[] { Color.FromArgb(76, 83, 95), Color.FromArgb(56, 63, 75) },
            new[] { Color.FromArgb(96, 103, 115), Color.FromArgb(70, 77, 89) },
            new[] { Color.FromArgb(46, 53, 65), Color.FromArgb(36, 43, 55) },
            Color.FromArgb(0, 136, 170));
        public static readonly ColorGroup DspxChanEn = new ColorGroup(
            new[] { Color.FromArgb(60, 90, 60), Color.FromArgb(40, 64, 40) },
            new[] { Color.FromArgb(76, 110, 76), Color.FromArgb(52, 80, 52) },
            new[] { Color.FromArgb(36, 56, 36), Color.FromArgb(28, 44, 28) },
            Color.FromArgb(0, 127, 0));
    }

    /// <summary>
    /// Gradient colours of a button for each mouse state: index 0 is the top colour, 1 the bottom.
    /// </summary>
    public class ColorGroup
    {
        public Color[] None_;
        public Color[] Enter;
        public Color[] Down_;
        public Color Check;

        public ColorGroup(Color[] none, Color[] enter, Color[] down, Color check)
        {
            None_ = none;
            Enter = enter;
            Down_ = down;
            Check = check;
        }
    }
}
