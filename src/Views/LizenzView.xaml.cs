/*
 * Shows the license state and lets the user import a .lic file. Aktualisieren asks LizenzValidator
 * whether a valid license exists and, if so, adds the remaining days; the constructor and each
 * successful import refresh that text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using USTToolPro.Services;

namespace USTToolPro.Views;

public partial class LizenzView : UserControl
{
    public LizenzView()
    {
        InitializeComponent();
        Aktualisieren();
    }

    private void Aktualisieren()
    {
        if (LizenzValidator.IstLizenzGueltig())
        {
            txtStatus.Text = "Lizenz ist gültig.\nVerbleibende Tage: " + LizenzValidator.VerbleibendeTage();
        }
        else
        {
            txtStatus.Text = "Keine gültige Lizenz vorhanden.";
        }
    }

    private void Importieren_Click(object sender, RoutedEventArgs e)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Filter = "Lizenzdatei (*.lic)|*.lic";
        if (openFileDialog.ShowDialog() == true)
        {
            try
            {
                // Any exception from the import is shown with its message in an error box, and the
                // status text stays as it was.
                LizenzImportService.Importieren(openFileDialog.FileName);
                MessageBox.Show("Lizenz erfolgreich importiert.");
                Aktualisieren();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
