using System.Windows;

namespace NXViewDetails
{
    /// <summary>
    /// The root type of the program's windows, as MainWindow.xaml names it.
    /// </summary>
    public class BaseWindow : Window
    {
    }
}
