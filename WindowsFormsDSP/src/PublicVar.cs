using System.Drawing;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Program-wide state; the start-up code creates devices and products.
    /// </summary>
    public static class PublicVar
    {
        public static CommDevices devices;
        public static ProductList products;

        /// <summary>
        /// UI culture name; LanguageArry lists the ones the program offers.
        /// </summary>
        public static string Language = "en-US";
        public static string[] LanguageArry = { "en-US", "zh-CN" };

        public static Icon Icon_Big = SystemIcons.Application;

        public static bool FactoryMode;
        public static bool LoadPreset;

        /// <summary>
        /// Index into the update-check choices: none, daily, weekly, monthly.
        /// </summary>
        public static int CheckUpdateCycle;

        // Factory flags switched in FormFunc.
        public static bool EnDevInfo;
        public static bool EnMcu_Hex;
        public static bool EnConsole;
        public static bool EnCommLog;
        public static bool EnDspMult;
    }
}
