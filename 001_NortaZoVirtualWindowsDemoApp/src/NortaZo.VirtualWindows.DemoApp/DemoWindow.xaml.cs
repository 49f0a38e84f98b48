/*
 * A WPF window whose constructor only loads its XAML-defined content.
 */
using System.Windows;

namespace NortaZo.VirtualWindows.DemoApp
{
    public partial class DemoWindow : Window
    {
        public DemoWindow()
        {
            InitializeComponent();
        }
    }
}
