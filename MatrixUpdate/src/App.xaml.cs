using System.Windows;

namespace MatrixUpdate
{
    /// <summary>
    /// App: opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
