using System.Windows;

namespace Audio_FIRMWARE_UPGRADE
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
