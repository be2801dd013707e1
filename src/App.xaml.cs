/*
 * Runs application startup: a StartupService and the SQLite initializer run first, then the
 * licence is checked. If the licence is invalid, the user is asked to import a .lic file. The app
 * shuts down if the user declines, cancels the file dialog, the import throws, or the licence
 * still fails validation.
 */
using System;
using System.Windows;
using USTToolPro.Services;
using USTToolPro.Database;

namespace USTToolPro
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var startup = new StartupService();
            startup.Initialize();

            SQLiteInitializer initializer = new SQLiteInitializer();
            initializer.Initialize();
			
			if (!LizenzValidator.IstLizenzGueltig())
{
    MessageBoxResult result =
        MessageBox.Show(
            "Keine gültige Lizenz gefunden.\n\n"
            + "Möchten Sie jetzt eine Lizenzdatei einlesen?",
            "FinanzHub+ Lizenz",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);

    if (result == MessageBoxResult.Yes)
    {
        Microsoft.Win32.OpenFileDialog dlg =
            new Microsoft.Win32.OpenFileDialog();

        dlg.Filter = "Lizenzdatei (*.lic)|*.lic";

        if (dlg.ShowDialog() == true)
        {
            try
            {
                // The licence is validated again after import, since importing alone does not
                // prove it valid. Startup continues past this block only when this second check
                // passes.
                LizenzImportService.Importieren(dlg.FileName);

                if (!LizenzValidator.IstLizenzGueltig())
                {
                    MessageBox.Show(
                        "Die Lizenz konnte nicht verifiziert werden.",
                        "FinanzHub+ Lizenz",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);

                    Shutdown();
                    // The return stops OnStartup after Shutdown; the other Shutdown branches need
                    // none because nothing follows them.
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    "Lizenzimport Fehler",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                Shutdown();
                return;
            }
        }
        else
        {
            Shutdown();
        }
    }
    else
    {
        Shutdown();
    }
}
        }
    }
}
