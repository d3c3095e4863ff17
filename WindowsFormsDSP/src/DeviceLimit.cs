/*
 * Holds fixed limit tables and gain settings as static data; nothing here is computed beyond the
 * static initializers. Each private nested class builds one xSE and one BTL ChannelLimit for a
 * module family. The public arrays place those two values across four entries, one per channel, in
 * a fixed mix of xSE and BTL. The DeviceGain fields set gain, power and vpeak for each model, and
 * every field is static and shared by all users of the class.
 */
namespace WindowsFormsDSP
{
    /// <summary>
    /// Static fields are initialized once, before first use, and the nested classes' fields before
    /// the tables read them; each table is one array instance, so writing to an element changes it
    /// for every caller.
    /// </summary>
    public class DeviceLimit
    {
        /// <summary>
        /// 机箱限制参数定义
        /// </summary>
        public static ChannelLimit[] DspdDigiMod_1xBTL__ = {
            DspdDigiMod.BTL, 
            DspdDigiMod.xSE, 
            DspdDigiMod.xSE, 
            DspdDigiMod.xSE };
        /// <summary>
        /// Each table lists four entries in channel order, and its name marks where BTL entries go:
        /// 1xBTL and 1xPBTL put one at index 0, 2xBTL at 0 and 1, and 2xSE_BT at index 2, while
        /// 2xSE, 4xSE and 2xPTL are xSE throughout. This layout holds for every family below.
        /// </summary>
        public static ChannelLimit[] DspdDigiMod_2xBTL__ = {
            DspdDigiMod.BTL,
            DspdDigiMod.BTL,
            DspdDigiMod.xSE,
            DspdDigiMod.xSE};
        /// <summary>
        /// DspdDigiMod_2xSE___ and DspdDigiMod_4xSE___ have the same four xSE entries, so choosing
        /// either gives identical limits.
        /// </summary>
        public static ChannelLimit[] DspdDigiMod_2xSE___ = {
            DspdDigiMod.xSE,
            DspdDigiMod.xSE,
            DspdDigiMod.xSE,
            DspdDigiMod.xSE};
        public static ChannelLimit[] DspdDigiMod_4xSE___ = {
            DspdDigiMod.xSE,
            DspdDigiMod.xSE,
            DspdDigiMod.xSE,
            DspdDigiMod.xSE };
        /// <summary>
        /// Index 3 stays xSE after the BTL at index 2; the 2xSE_BT tables of the other families
        /// follow this same order.
        /// </summary>
        public static ChannelLimit[] DspdDigiMod_2xSE_BT = {
            DspdDigiMod.xSE,
            DspdDigiMod.xSE,
            DspdDigiMod.BTL,
            DspdDigiMod.xSE};
        
        

        /// <summary>
        /// The Dspl tables repeat the Dspd layouts entry for entry but draw on DsplDigiMod, whose
        /// values differ from DspdDigiMod only in the sixth and seventh constructor arguments.
        /// </summary>
        public static ChannelLimit[] DsplDigiMod_1xBTL__ = {
            DsplDigiMod.BTL,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE };
        public static ChannelLimit[] DsplDigiMod_2xBTL__ = {
            DsplDigiMod.BTL,
            DsplDigiMod.BTL,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE};
        public static ChannelLimit[] DsplDigiMod_2xSE___ = {
            DsplDigiMod.xSE,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE};
        public static ChannelLimit[] DsplDigiMod_4xSE___ = {
            DsplDigiMod.xSE,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE,
            DsplDigiMod.xSE };
        public static ChannelLimit[] DsplDigiMod_2xSE_BT = {
            DsplDigiMod.xSE,
            DsplDigiMod.xSE,
            DsplDigiMod.BTL,
            DsplDigiMod.xSE};
        /// <summary>
        /// MiniMod has five layouts; MiniMod_1xPBTL_ holds one BTL at index 0 like the 1xBTL
        /// tables, and MiniMod_2xPTL__ has the same contents as MiniMod_4xSE___.
        /// </summary>
        public static ChannelLimit[] MiniMod_1xPBTL_ = {
            MiniMod.BTL, 
            MiniMod.xSE, 
            MiniMod.xSE, 
            MiniMod.xSE };
        public static ChannelLimit[] MiniMod_2xBTL__ = {
            MiniMod.BTL,
            MiniMod.BTL,
            MiniMod.xSE,
            MiniMod.xSE};
        public static ChannelLimit[] MiniMod_2xPTL__ = {
            MiniMod.xSE,
            MiniMod.xSE,
            MiniMod.xSE,
            MiniMod.xSE};
        public static ChannelLimit[] MiniMod_2xSE_BT = {
            MiniMod.xSE,
            MiniMod.xSE,
            MiniMod.BTL,
            MiniMod.xSE};
        public static ChannelLimit[] MiniMod_4xSE___ = {
            MiniMod.xSE,
            MiniMod.xSE,
            MiniMod.xSE,
            MiniMod.xSE };
        /// <summary>
        /// The LiteModLV__ tables and the five LiteMod4HC_ tables after them all draw on LiteModLV,
        /// so they share its limit values.
        /// </summary>
        public static ChannelLimit[] LiteModLV__1xBTL__ = {
            LiteModLV.BTL, 
            LiteModLV.xSE, 
            LiteModLV.xSE, 
            LiteModLV.xSE };
        public static ChannelLimit[] LiteModLV__2xSE___ = {
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE};
        /// <summary>
        /// Same entries as LiteModLV__1xBTL__ under another name.
        /// </summary>
        public static ChannelLimit[] LiteMod4HC_1xPBTL_ = {
            LiteModLV.BTL,
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE };
        /// <summary>
        /// Same entries as LiteModLV__2xSE___ and LiteMod4HC_4xSE___.
        /// </summary>
        public static ChannelLimit[] LiteMod4HC_2xPTL__ = {
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE};
        public static ChannelLimit[] LiteMod4HC_2xBTL__ = {
            LiteModLV.BTL,
            LiteModLV.BTL,
            LiteModLV.xSE,
            LiteModLV.xSE};
        public static ChannelLimit[] LiteMod4HC_2xSE_BT = {
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.BTL,
            LiteModLV.xSE};
        public static ChannelLimit[] LiteMod4HC_4xSE___ = {
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE,
            LiteModLV.xSE };

        /// <summary>
        /// The HV, SV, CV and EV groups repeat the LV pattern: two tables with a double underscore
        /// after the family name and five LiteMod4 tables, all seven drawn from the matching nested
        /// class, here LiteModHV.
        /// </summary>
        public static ChannelLimit[] LiteModHV__1xBTL__ = {
            LiteModHV.BTL, 
            LiteModHV.xSE, 
            LiteModHV.xSE, 
            LiteModHV.xSE };
        public static ChannelLimit[] LiteModHV__2xSE___ = {
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE};
        /// <summary>
        /// Matches LiteModHV__1xBTL__ entry for entry.
        /// </summary>
        public static ChannelLimit[] LiteMod4HV_1xPBTL_ = {
            LiteModHV.BTL,
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE };
        public static ChannelLimit[] LiteMod4HV_2xPTL__ = {
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE};
        public static ChannelLimit[] LiteMod4HV_2xBTL__ = {
            LiteModHV.BTL,
            LiteModHV.BTL,
            LiteModHV.xSE,
            LiteModHV.xSE};
        public static ChannelLimit[] LiteMod4HV_2xSE_BT = {
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.BTL,
            LiteModHV.xSE};
        public static ChannelLimit[] LiteMod4HV_4xSE___ = {
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE,
            LiteModHV.xSE };

        /// <summary>
        /// Drawn only from LiteModSV, with the layouts of the HV group.
        /// </summary>
        public static ChannelLimit[] LiteModSV__1xBTL__ = {
            LiteModSV.BTL, 
            LiteModSV.xSE, 
            LiteModSV.xSE, 
            LiteModSV.xSE };
        public static ChannelLimit[] LiteModSV__2xSE___ = {
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE};
        public static ChannelLimit[] LiteMod4SV_1xPBTL_ = {
            LiteModSV.BTL,
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE };
        public static ChannelLimit[] LiteMod4SV_2xPTL__ = {
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE};
        public static ChannelLimit[] LiteMod4SV_2xBTL__ = {
            LiteModSV.BTL,
            LiteModSV.BTL,
            LiteModSV.xSE,
            LiteModSV.xSE};
        public static ChannelLimit[] LiteMod4SV_2xSE_BT = {
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.BTL,
            LiteModSV.xSE};
        public static ChannelLimit[] LiteMod4SV_4xSE___ = {
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE,
            LiteModSV.xSE };

        /// <summary>
        /// Drawn only from LiteModCV, with the layouts of the HV group.
        /// </summary>
        public static ChannelLimit[] LiteModCV__1xBTL__ = {
            LiteModCV.BTL, 
            LiteModCV.xSE, 
            LiteModCV.xSE, 
            LiteModCV.xSE };
        public static ChannelLimit[] LiteModCV__2xSE___ = {
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE};
        public static ChannelLimit[] LiteMod4CV_1xPBTL_ = {
            LiteModCV.BTL,
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE };
        public static ChannelLimit[] LiteMod4CV_2xPTL__ = {
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE};
        public static ChannelLimit[] LiteMod4CV_2xBTL__ = {
            LiteModCV.BTL,
            LiteModCV.BTL,
            LiteModCV.xSE,
            LiteModCV.xSE};
        public static ChannelLimit[] LiteMod4CV_2xSE_BT = {
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.BTL,
            LiteModCV.xSE};
        public static ChannelLimit[] LiteMod4CV_4xSE___ = {
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE,
            LiteModCV.xSE };

        /// <summary>
        /// Drawn only from LiteModEV, with the layouts of the HV group.
        /// </summary>
        public static ChannelLimit[] LiteModEV__1xBTL__ = {
            LiteModEV.BTL, 
            LiteModEV.xSE, 
            LiteModEV.xSE, 
            LiteModEV.xSE };
        public static ChannelLimit[] LiteModEV__2xSE___ = {
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE};
        public static ChannelLimit[] LiteMod4EV_1xPBTL_ = {
            LiteModEV.BTL,
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE };
        public static ChannelLimit[] LiteMod4EV_2xPTL__ = {
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE};
        public static ChannelLimit[] LiteMod4EV_2xBTL__ = {
            LiteModEV.BTL,
            LiteModEV.BTL,
            LiteModEV.xSE,
            LiteModEV.xSE};
        public static ChannelLimit[] LiteMod4EV_2xSE_BT = {
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.BTL,
            LiteModEV.xSE};
        public static ChannelLimit[] LiteMod4EV_4xSE___ = {
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE,
            LiteModEV.xSE };

        /// <summary>
        /// 功放增益定义
        /// </summary>
        public static DeviceGain DA4300Gain = new DeviceGain { gain = 32f, power = 350, vpeak = 90 };
        /// <summary>
        /// Each gain setting is a separate DeviceGain built with an object initializer. DA4800Gain
        /// and DigiModGain carry identical values. DA4300Gain and DA4600Gain share power and vpeak
        /// with LiteModLvGain and LiteModHvGain and differ only in gain, 32 against 25.5.
        /// </summary>
        public static DeviceGain DA4600Gain = new DeviceGain { gain = 32f, power = 700, vpeak = 120 };
        public static DeviceGain DA4800Gain = new DeviceGain { gain = 32f, power = 1000, vpeak = 140 };
        public static DeviceGain DigiModGain = new DeviceGain { gain = 32f, power = 1000, vpeak = 140 };
        public static DeviceGain LiteModLvGain = new DeviceGain { gain = 25.5f, power = 350, vpeak = 90 };
        public static DeviceGain LiteModHvGain = new DeviceGain { gain = 25.5f, power = 700, vpeak = 120 };
        /// <summary>
        /// LiteModSvGain keeps the gain of 32 with power 800 and vpeak 125, values no other setting
        /// here uses.
        /// </summary>
        public static DeviceGain LiteModSvGain = new DeviceGain { gain = 32f, power = 800, vpeak = 125 };

        /// <summary>
        /// 机箱参数
        /// </summary>
        private class MiniMod
        {
            /// <summary>
            /// Each family class is private, so its two ChannelLimit values reach other code only
            /// through the tables above. In every family the last constructor argument is 0 for xSE
            /// and 1 for BTL, and BTL's sixth and seventh arguments are exactly twice xSE's, e.g.
            /// 10.35911 and 41 become 20.71822 and 82.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
                100,
            40,
            8,
            200,
            80,
               10.35911f,
               41f,
               0
            );
            /// <summary>
            /// In MiniMod, BTL's first and fourth arguments are four times xSE's, the second and
            /// fifth twice, and the third, 8, is unchanged.
            /// </summary>
            public static readonly ChannelLimit BTL = new ChannelLimit(
              400,
            80,
            8,
            800,
            160,
               20.71822f,
               82f,
               1
               );
        }

        private class LiteModLV
        {
            /// <summary>
            /// LiteModLV keeps the third argument, 20, for both entries; its first argument goes
            /// from 450 to 1800.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
                 450,
            85,
            20,
            900,
            150,
               10.35911f,
               41f,
               0
            );
            public static readonly ChannelLimit BTL = new ChannelLimit(
              1800,
           170,
           20,
           3000,
           300,
              20.71822f,
              82f,
              1
               );
        }

        private class LiteModHV
        {
            /// <summary>
            /// LiteModHV also shares its third argument, 15, between xSE and BTL, but its first
            /// goes only from 800 to 2200.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
               800,
            135,
            15,
            1100,
            200,
               10.35911f,
               41f,
               0
            );
            public static readonly ChannelLimit BTL = new ChannelLimit(
              2200,
           260,
           15,
           3000,
           400,
              20.71822f,
              82f,
              1
               );
        }

        private class LiteModSV
        {
            /// <summary>
            /// Here the third argument differs between xSE (25) and BTL (20), as it does in
            /// LiteModCV and LiteModEV.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
           1000,
                145,
                25,
                1500,
                160,
                   10.35911f,
                   41f,
                   0
                );
            public static readonly ChannelLimit BTL = new ChannelLimit(
              2000,
              270,
              20,
              3500,
              330,
                 20.71822f,
                 82f,
                 1
                   );
        }

        private class LiteModCV
        {
            /// <summary>
            /// LiteModCV and LiteModEV differ only in their first two arguments; the rest match in
            /// both xSE and BTL.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
           1200,
                160,
                25,
                1500,
                180,
                   10.35911f,
                   41f,
                   0
                );
            public static readonly ChannelLimit BTL = new ChannelLimit(
              2400,
              290,
              20,
              3000,
              350,
                 20.71822f,
                 82f,
                 1
                   );
        }

        private class LiteModEV
        {
            /// <summary>
            /// LiteModEV has the largest first arguments of the LiteMod families: 1400 for xSE and
            /// 2600 for BTL.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
           1400,
                175,
                25,
                1500,
                180,
                   10.35911f,
                   41f,
                   0
                );
            public static readonly ChannelLimit BTL = new ChannelLimit(
              2600,
              300,
              20,
              3000,
              350,
                 20.71822f,
                 82f,
                 1
                   );
        }
        private class DspdDigiMod
        {
            /// <summary>
            /// DspdDigiMod is the only family whose sixth and seventh arguments are not 10.35911
            /// and 41 or their doubles; its other arguments equal DsplDigiMod's.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
            1700,
            140,
            35,
            2300,
            165,
            7.189429f,
            29.043848f,
            0
            );
            /// <summary>
            /// BTL doubles xSE's first, second and fifth arguments, keeps the third, 35, and raises
            /// the fourth from 2300 to 5600.
            /// </summary>
            public static readonly ChannelLimit BTL = new ChannelLimit(
              3400,
            280,
            35,
            5600,
            330,
            14.378858f,
            58.087696f,
            1
               );
        }

        private class DsplDigiMod
        {
            /// <summary>
            /// Same first five arguments as DspdDigiMod, with the 10.35911 and 41 pair that the
            /// LiteMod and MiniMod families use.
            /// </summary>
            public static readonly ChannelLimit xSE = new ChannelLimit(
            1700,
            140,
            35,
            2300,
            165,
               10.35911f,
               41f,
               0
            );
            public static readonly ChannelLimit BTL = new ChannelLimit(
              3400,
            280,
            35,
            5600,
            330,
               20.71822f,
               82f,
               1
               );
        }
    }

}
