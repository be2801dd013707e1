/*
 * Statistics screen code-behind: loads its XAML layout, then binds a new StatistikViewModel.
 */
using USTToolPro.ViewModels;
using System.Windows.Controls;

namespace USTToolPro.Views
{
    public partial class StatistikView : UserControl
    {
        public StatistikView()
        {
            InitializeComponent();
            DataContext = new StatistikViewModel();
        }
    }
}
