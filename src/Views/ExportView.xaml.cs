/*
 * Sets up the export screen and gives it a new ExportViewModel as its DataContext.
 */
using System.Windows.Controls;
using USTToolPro.ViewModels;

namespace USTToolPro.Views
{
    public partial class ExportView : UserControl
    {
        public ExportView()
        {
            InitializeComponent();

            DataContext = new ExportViewModel();
        }
    }
}
