using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Handlers are given the target PageClass instance itself, not a number or name for it.
    /// </summary>
    public delegate void JumpPage(PageClass page); //页面跳转委托

    #region 枚举类型
    /// <summary>
    /// 高低通类型
    /// </summary>
    public enum HLCut : int
    {
        /// <summary>
        /// LoCut is pinned at 0, so HiCut is 1.
        /// </summary>
        LoCut = 0,
        HiCut
    }

    /// <summary>
    /// 高低扭滤波器类型
    /// </summary>
    public enum HLCCode : int
    {
        /// <summary>
        /// Butterworth, Bessel and Riley take 0 to 2 by position, so reordering them changes what a
        /// stored number means.
        /// </summary>
        Butterworth = 0,
        Bessel,
        Riley
    }

    /// <summary>
    /// 信号方式
    /// </summary>
    public enum SignalSelect : int
    {
        /// <summary>
        /// OnlyAnalog to MasterDigital take 0 to 3 by position.
        /// </summary>
        OnlyAnalog = 0,
        OnlyDigital,
        MasterAnalog,
        MasterDigital
    }    

    /// <summary>
    /// PEQ类型
    /// </summary>
    public enum PEQcode : int
    {
        //参半均衡
        Peaking = 0,

        //浴涡形滤波器
        Mesa,

        //升高余弦滤波器
        RaisedCosine,

        //全通滤波器
        All_Pass1st,

        //倍频提升
        BaseBoost,

        //倍频衰减
        BaseCut,

        //高音提升
        TrebleBoost,

        //高音衰减
        TrebleCut,

        /// <summary>
        /// Values 8 to 10 are not assigned. Peaking to TrebleCut take 0 to 7, and pinning
        /// LowShelving at 11 gives HighShelving to All_Pass the values 12 to 17.
        /// </summary>
        LowShelving = 11,

        HighShelving,

        Low_Pass,

        HighPass,

        BandPass,

        BandStop,

        All_Pass,

        /// <summary>
        /// The last four fill the top of the 16-bit range, 0xFFFC to 0xFFFF (65532 to 65535). A
        /// member added after HighPass1st would take 0x10000 and no longer fit in 16 bits.
        /// </summary>
        LowShelvingML = 0xFFFC,

        LowShelvingMH,

        Low_Pass1st,

        HighPass1st,

        // Other names the filters use for the codes above; the DEQ all-pass (RE) carries a gain.
        AllPass = All_Pass,
        LowPass = Low_Pass,
        PK = Peaking,
        RE = All_Pass,
        LP = Low_Pass,
        HP = HighPass,
        BL = BandStop,
        BP = BandPass,
        BT = LowShelving,
        TR = HighShelving
    }

    /// <summary>
    /// 操作PEQ的动作
    /// </summary>
    public enum PEQOPerator : int
    {
        /// <summary>
        /// Values are grouped by hundreds: the 100s for Av__ to DyFd, the 200s for Freq to QS_b,
        /// the 300s for Nois to Dely, and the 400s for Power to Dampv.
        /// </summary>
        None = 0,

        Av__ = 100,

        Mute,

        Pola,

        /// <summary>
        /// Dy_S, AvFd, DyFd, Fr_b and QS_b restate the value they would get anyway. A member
        /// inserted before one of them pushes its neighbour onto the same number, and C# accepts
        /// two names sharing a value without warning.
        /// </summary>
        Dy_S = 103,

        Dy_M,

        AvFd = 105,

        DyFd = 106,

        Freq = 200,

        QSlp,

        Gain,

        Fr_b = 203,

        QS_b = 204,

        Nois = 300,

        Lelv,

        Dely,

        /// <summary>
        /// Power starts at 401, so 400 is unused. Volte restarts the count at 411, which gives
        /// Phold 412, Prels 413 and Dampv 414.
        /// </summary>
        Power = 401,

        Ratck,

        Rhold,

        Rrels,

        Volte = 411,

        Phold,

        Prels,

        Dampv,
    }

    /// <summary>
    /// MFR状态
    /// </summary>
    public enum MoveStatus : int
    {
        None = 0,
        MoveEntity,
        MoveFrame
    }


    public enum GainType:int
    {
        Gain=0,
        GainBypass,
        GainMultFlag,
        GainBasic = Gain
    }

    public enum RegisterName : int
    {
        /// <summary>
        /// Every member has an explicit value, so reordering the list changes no number. All values
        /// fit in 16 bits, from 0x0000 to 0xF899.
        /// </summary>
        Delay = 0x0000, //'DELAY  ->0000H         DELAY系数指令

        Program_Data = 0x0001, //'PGMP  ->0001H         程序空间系数指令

        DM0_Data = 0x0002, //'DM0  ->0002H           数据空间0系数指令

        DM1_Data = 0x0003, //'DM1  ->0003H           数据空间1系数指令

        DM0_Upper = 0x0004, // 'DM0_UPPER->0004H       数据空间0属性配置

        DM1_Upper = 0x0005, // 'DM1_UPPER->0005             数据空间1属性配置

        PLL_CTRL0 = 0xF000, //'PLL_CTRL0 0xF000

        PLL_CTRL1 = 0xF001, //‘PLL_CTRL1 0xF001

        PLL_CLK_SRC = 0xF002, //'PLL_CLK_SRC 0xF002

        PLL_ENABLE = 0xF003, //’PLL_ENABLE 0xF003

        MCLK_OUT = 0xF005, //'MCLK_OUT 0xF005

        PLL_WATCHDOG = 0xF006, // 'PLL_WATCHDOG 0xF006

        CLK_GEN1_M = 0xF020, //'CLK_GEN1_M 0xF020

        CLK_GEN1_N = 0xF021, //'CLK_GEN1_N 0xF021

        CLK_GEN2_M = 0xF022, //'CLK_GEN2_M 0xF022

        CLK_GEN2_N = 0xF023, //'CLK_GEN2_N 0xF023

        CLK_GEN3_M = 0xF024, //'CLK_GEN3_M 0xF024

        CLK_GEN3_N = 0xF025, //'CLK_GEN3_N 0xF025

        CLK_GEN3_SRC = 0xF026, //'CLK_GEN3_SRC 0xF026

        CLK_GEN3_LOCK = 0xF027, //'CLK_GEN3_LOCK 0xF027

        POWER_ENABLE0 = 0xF050, //'POWER_ENABLE0 0xF050

        POWER_ENABLE1 = 0xF051, //'POWER_ENABLE1 0xF051

        /// <summary>
        /// ASRC_INPUTn is 0xF100 + n and ASRC_OUT_RATEn is 0xF140 + n, for n from 0 to 7.
        /// </summary>
        ASRC_INPUT0 = 0xF100, //'ASRC_INPUT0 0xF100

        ASRC_INPUT1 = 0xF101, //'ASRC_INPUT1 0xF101

        ASRC_INPUT2 = 0xF102, //'ASRC_INPUT2 0xF102

        ASRC_INPUT3 = 0xF103, //'ASRC_INPUT3 0xF103

        ASRC_INPUT4 = 0xF104, //'ASRC_INPUT4 0xF104

        ASRC_INPUT5 = 0xF105, //'ASRC_INPUT5 0xF105

        ASRC_INPUT6 = 0xF106, //'ASRC_INPUT6 0xF106

        ASRC_INPUT7 = 0xF107, //'ASRC_INPUT7 0xF107

        ASRC_OUT_RATE0 = 0xF140, //'ASRC_OUT_RATE0 0xF140

        ASRC_OUT_RATE1 = 0xF141, //'ASRC_OUT_RATE1 0xF141

        ASRC_OUT_RATE2 = 0xF142, //'ASRC_OUT_RATE2 0xF142

        ASRC_OUT_RATE3 = 0xF143, //'ASRC_OUT_RATE3 0xF143

        ASRC_OUT_RATE4 = 0xF144, //'ASRC_OUT_RATE4 0xF144

        ASRC_OUT_RATE5 = 0xF145, //'ASRC_OUT_RATE5 0xF145

        ASRC_OUT_RATE6 = 0xF146, //'ASRC_OUT_RATE6 0xF146

        ASRC_OUT_RATE7 = 0xF147, //'ASRC_OUT_RATE7 0xF147

        /// <summary>
        /// SOUT_SOURCEn is 0xF180 + n. For example, SOUT_SOURCE10 is 0xF180 + 10 = 0xF18A.
        /// </summary>
        SOUT_SOURCE0 = 0xF180, //'SOUT_SOURCE0 0xF180

        SOUT_SOURCE1 = 0xF181, //'SOUT_SOURCE1 0xF181

        SOUT_SOURCE2 = 0xF182, //'SOUT_SOURCE2 0xF182

        SOUT_SOURCE3 = 0xF183, //'SOUT_SOURCE3 0xF183

        SOUT_SOURCE4 = 0xF184, //'SOUT_SOURCE4 0xF184

        SOUT_SOURCE5 = 0xF185, //'SOUT_SOURCE5 0xF185

        SOUT_SOURCE6 = 0xF186, //'SOUT_SOURCE6 0xF186

        SOUT_SOURCE7 = 0xF187, //'SOUT_SOURCE7 0xF187

        SOUT_SOURCE8 = 0xF188, //'SOUT_SOURCE8 0xF188

        SOUT_SOURCE9 = 0xF189, //'SOUT_SOURCE9 0xF189

        SOUT_SOURCE10 = 0xF18A, //'SOUT_SOURCE10 0xF18A

        SOUT_SOURCE11 = 0xF18B, //'SOUT_SOURCE11 0xF18B

        SOUT_SOURCE12 = 0xF18C, //'SOUT_SOURCE12 0xF18C

        SOUT_SOURCE13 = 0xF18D, //'SOUT_SOURCE13 0xF18D

        SOUT_SOURCE14 = 0xF18E, //'SOUT_SOURCE14 0xF18E

        SOUT_SOURCE15 = 0xF18F, //'SOUT_SOURCE15 0xF18F

        SOUT_SOURCE16 = 0xF190, //'SOUT_SOURCE16 0xF190

        SOUT_SOURCE17 = 0xF191, //'SOUT_SOURCE17 0xF191

        SOUT_SOURCE18 = 0xF192, //'SOUT_SOURCE18 0xF192

        SOUT_SOURCE19 = 0xF193, //'SOUT_SOURCE19 0xF193

        SOUT_SOURCE20 = 0xF194, //'SOUT_SOURCE20 0xF194

        SOUT_SOURCE21 = 0xF195, //'SOUT_SOURCE21 0xF195

        SOUT_SOURCE22 = 0xF196, //'SOUT_SOURCE22 0xF196

        SOUT_SOURCE23 = 0xF197, //'SOUT_SOURCE23 0xF197

        SPDIFTX_INPUT = 0xF1C0, //'SPDIFTX_INPUT 0xF1C0

        /// <summary>
        /// SERIAL_BYTE_n_0 steps by 4 from 0xF200, and SERIAL_BYTE_n_1 is one above it. For n = 3
        /// that gives 0xF200 + 12 = 0xF20C and 0xF20D. All _1 members are listed after the _0 ones,
        /// so list order does not follow value order.
        /// </summary>
        SERIAL_BYTE_0_0 = 0xF200, //'SERIAL_BYTE_0_0 0xF200

        SERIAL_BYTE_1_0 = 0xF204, //'SERIAL_BYTE_1_0 0xF204

        SERIAL_BYTE_2_0 = 0xF208, //'SERIAL_BYTE_2_0 0xF208

        SERIAL_BYTE_3_0 = 0xF20C, //'SERIAL_BYTE_3_0 0xF20C

        SERIAL_BYTE_4_0 = 0xF210, //'SERIAL_BYTE_4_0 0xF210

        SERIAL_BYTE_5_0 = 0xF214, //'SERIAL_BYTE_5_0 0xF214

        SERIAL_BYTE_6_0 = 0xF218, //'SERIAL_BYTE_6_0 0xF218

        SERIAL_BYTE_7_0 = 0xF21C, //'SERIAL_BYTE_7_0 0xF21C

        SERIAL_BYTE_0_1 = 0xF201, //'SERIAL_BYTE_0_1 0xF201

        SERIAL_BYTE_1_1 = 0xF205, //'SERIAL_BYTE_1_1 0xF205

        SERIAL_BYTE_2_1 = 0xF209, //'SERIAL_BYTE_2_1 0xF209

        SERIAL_BYTE_3_1 = 0xF20D, //'SERIAL_BYTE_3_1 0xF20D

        SERIAL_BYTE_4_1 = 0xF211, //'SERIAL_BYTE_4_1 0xF211

        SERIAL_BYTE_5_1 = 0xF215, //'SERIAL_BYTE_5_1 0xF215

        SERIAL_BYTE_6_1 = 0xF219, //'SERIAL_BYTE_6_1 0xF219

        SERIAL_BYTE_7_1 = 0xF21D, //'SERIAL_BYTE_7_1 0xF21D

        HIBERNATE = 0xF400, //'HIBERNATE 0xF400

        START_PULSE = 0xF401, //'START_PULSE 0xF401

        START_CORE = 0xF402, //'START_CORE 0xF402

        KILL_CORE = 0xF403, //'KILL_CORE 0xF403

        START_ADDRESS = 0xF404, //'START_ADDRESS 0xF404

        /// <summary>
        /// MPn_MODE is 0xF510 + n, so MP13_MODE is 0xF510 + 13 = 0xF51D.
        /// </summary>
        MP0_MODE = 0xF510, //'MP0_MODE 0xF510

        MP1_MODE = 0xF511, //'MP1_MODE 0xF511

        MP2_MODE = 0xF512, //'MP2_MODE 0xF512

        MP3_MODE = 0xF513, //'MP3_MODE 0xF513

        MP4_MODE = 0xF514, //'MP4_MODE 0xF514

        MP5_MODE = 0xF515, //'MP5_MODE 0xF515

        MP6_MODE = 0xF516, //'MP6_MODE 0xF516

        MP7_MODE = 0xF517, //'MP7_MODE 0xF517

        MP8_MODE = 0xF518, //'MP8_MODE 0xF518

        MP9_MODE = 0xF519, //'MP9_MODE 0xF519

        MP10_MODE = 0xF51A, //'MP10_MODE 0xF51A

        MP11_MODE = 0xF51B, //'MP11_MODE 0xF51B

        MP12_MODE = 0xF51C, //'MP12_MODE 0xF51C

        MP13_MODE = 0xF51D, //'MP13_MODE 0xF51D

        MP0_WRITE = 0xF520, //'MP0_WRITE 0xF520

        MP0_READ = 0xF530, //'MP0_READ 0xF530

        SOFT_RESET = 0xF890, //'SOFT_RESET 0xF890

        SECONDPAGE_ENABLE = 0xF899 //'SECONDPAGE_ENABLE 0xF899
    }

    #endregion
}
