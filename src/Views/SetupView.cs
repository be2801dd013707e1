/*
 * Setup window that copies six text box values into a Firma and saves it through a new
 * FirmaService when the save button is clicked.
 */
using System.Windows;
using USTToolPro.Services;
using USTToolPro.Models;

namespace USTToolPro.Views
{
    public partial class SetupView : Window
    {
        public SetupView()
        {
            InitializeComponent();
        }

        private void Speichern_Click(object sender, RoutedEventArgs e)
        {
            var firma = new Firma
            {
                Firmenname = FirmaBox.Text,
                Strasse = StrasseBox.Text,
                PLZ = PLZBox.Text,
                Ort = OrtBox.Text,
                Steuernummer = SteuerBox.Text,
                UStIdNr = UstBox.Text
            };

            var service = new FirmaService();
            service.Speichern(firma);

            // The message and Close run only after Speichern returns; if it throws, the window
            // stays open.
            MessageBox.Show("Firmendaten gespeichert.");
            Close();
        }
    }
}
