/*
 * Option set read through VirtualWindow.WindowButtons, which defaults to AllowAll.
 */
namespace NortaZo.VirtualWindows.Controls
{
    public enum WindowButtons
    {
        AllowAll = 0,
        CloseOnly = 1
    }
}
