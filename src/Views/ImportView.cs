/*
 * Import screen code-behind: loads its XAML layout, then binds a new ImportViewModel.
 */
using USTToolPro.ViewModels;
using System.Windows.Controls;

namespace USTToolPro.Views
{
    public partial class ImportView : UserControl
    {
        public ImportView()
        {
            InitializeComponent();
            DataContext = new ImportViewModel();
        }
    }
}
