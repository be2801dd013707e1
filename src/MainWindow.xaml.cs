/*
 * Main window that sets a new MainViewModel as its binding context.
 */
using System.Windows;
using USTToolPro.ViewModels;

namespace USTToolPro
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
        }
    }
}
