using System.Windows;

namespace NortaZo.VirtualWindows.DemoApp
{
    public partial class App : Application
    {
    }
}
