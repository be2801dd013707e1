/*
 * Settings page for the reserve percentage, the list of financial positions, the company data and
 * the license. The percentage is shown as a combo index through RuecklagenIndex.
 * BerechneRuecklagenIndex and ErmittleRuecklagenProzent translate between index and percentage,
 * and only Speichern_Click persists the value. Positions are edited in dialogs; after a confirmed
 * change the bound collection is cleared and reloaded from FinanzpositionService. The license
 * section is filled once at construction from LizenzValidator, and a license file can be imported
 * through LizenzImportService.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.Views
{
    public partial class EinstellungenView : UserControl, INotifyPropertyChanged
    {
        private readonly EinstellungenService einstellungenService;
        private readonly FinanzpositionService finanzpositionService;

        public ObservableCollection<Finanzposition> Finanzpositionen { get; set; }

        /// <summary>
        /// Backing field for the index of the selected reserve percentage: 0 to 5 stand for 25 to
        /// 50 percent.
        /// </summary>
        private int ruecklagenIndex;

        public int RuecklagenIndex
        {
            get => ruecklagenIndex;

            // Raises PropertyChanged so that a binding to the index shows values set in code, such
            // as the one from the constructor.
            set
            {
                ruecklagenIndex = value;
                OnPropertyChanged(nameof(RuecklagenIndex));
            }
        }

        public EinstellungenView()
        {
            InitializeComponent();

            einstellungenService = new EinstellungenService();
            // Settings must be loaded before RuecklagenProzent is read below.
            einstellungenService.Laden();

            finanzpositionService = new FinanzpositionService();

            Finanzpositionen = new ObservableCollection<Finanzposition>(
                finanzpositionService.Laden());

            RuecklagenIndex = BerechneRuecklagenIndex(einstellungenService.RuecklagenProzent);

            // Set after the collection and the index exist, so the bindings see their values at
            // once.
            DataContext = this;

            LadeLizenzAnzeige();

            // The grid is bound in code to the same collection that the reload steps clear and
            // refill.
            FinanzpositionenGrid.ItemsSource = Finanzpositionen;
        }

        private void LadeLizenzAnzeige()
        {
            // Without a valid license only the status text is set; name, type and date keep what
            // the XAML gives them.
            if (!LizenzValidator.IstLizenzGueltig())
            {
                LizenzStatusText.Text =
                    "Keine gültige Lizenz vorhanden.";

                return;
            }

            var lizenz = LizenzValidator.AktuelleLizenz();

            if (lizenz == null)
            {
                LizenzStatusText.Text =
                    "Lizenz konnte nicht geladen werden.";

                return;
            }

            LizenzStatusText.Text =
                "Lizenz ist gültig.";

            LizenzVornameText.Text =
                lizenz.Kunde.Vorname;

            LizenzNachnameText.Text =
                lizenz.Kunde.Nachname;

            // Types 1 and 2 show the expiry date as day.month.year. Type 3 hides both the date
            // label and the date value. Any other value shows "Unbekannt" and leaves the date
            // fields untouched.
            switch (lizenz.LizenzTypWert)
            {
                // Demo

                case 1:
                    LizenzArtText.Text = "Demo";

                    LizenzGueltigBisText.Text =
                        lizenz.GueltigBis.ToString("dd.MM.yyyy");

                    break;

                // Standard

                case 2:
                    LizenzArtText.Text = "Standard";

                    LizenzGueltigBisText.Text =
                        lizenz.GueltigBis.ToString("dd.MM.yyyy");

                    break;

                // Lifetime

                case 3:
                    LizenzArtText.Text = "Lifetime";

                    LizenzGueltigkeitLabel.Visibility =
                        Visibility.Collapsed;

                    LizenzGueltigBisText.Visibility =
                        Visibility.Collapsed;

                    break;

                default:
                    LizenzArtText.Text = "Unbekannt";
                    break;
            }
        }

        private int BerechneRuecklagenIndex(int prozent)
        {
            // Maps 25 to 50 percent, in steps of 5, onto indices 0 to 5; for example, 35 gives 2.
            // Any other value, such as 33, gives 3, the index for 40 percent.
            switch (prozent)
            {
                case 25:
                    return 0;

                case 30:
                    return 1;

                case 35:
                    return 2;

                case 40:
                    return 3;

                case 45:
                    return 4;

                case 50:
                    return 5;

                default:
                    return 3;
            }
        }

        private int ErmittleRuecklagenProzent()
        {
            // Inverse of BerechneRuecklagenIndex. An index outside 0 to 5 yields 40, the same
            // default, so the two mappings round-trip.
            switch (RuecklagenIndex)
            {
                case 0:
                    return 25;

                case 1:
                    return 30;

                case 2:
                    return 35;

                case 3:
                    return 40;

                case 4:
                    return 45;

                case 5:
                    return 50;

                default:
                    return 40;
            }
        }

        private void Speichern_Click(object sender, RoutedEventArgs e)
        {
            int prozent = ErmittleRuecklagenProzent();

            // Only the percentage is persisted here; the positions list is changed through its own
            // service calls.
            einstellungenService.SpeichernRuecklagenProzent(prozent);

            MessageBox.Show(
                "Rücklagenprozentsatz wurde gespeichert.",
                "FinanzHub+",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        private void NeuePosition_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new FinanzpositionDialog();

            bool? result = dialog.ShowDialog();

            // Reloads only when the dialog reports true, and cancelling leaves the list as it is.
            // Clearing and refilling keep the instance that is bound to the grid.
            if (result == true)
            {
                Finanzpositionen.Clear();

                foreach (var position in finanzpositionService.Laden())
                {
                    Finanzpositionen.Add(position);
                }
            }
        }

        private void Bearbeiten_Click(object sender, RoutedEventArgs e)
        {
            // The grid's selection is read directly, and nothing happens when no row is selected.
            var ausgewaehlt =
                FinanzpositionenGrid.SelectedItem as Finanzposition;

            if (ausgewaehlt == null)
                return;

            var dialog =
                new FinanzpositionDialog(ausgewaehlt);

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                Finanzpositionen.Clear();

                foreach (var position in finanzpositionService.Laden())
                {
                    Finanzpositionen.Add(position);
                }
            }
        }

        private void Loeschen_Click(object sender, RoutedEventArgs e)
        {
            var ausgewaehlt =
                FinanzpositionenGrid.SelectedItem as Finanzposition;

            if (ausgewaehlt == null)
                return;

            MessageBoxResult result =
                MessageBox.Show(
                    "Soll diese Finanzposition gelöscht werden?",
                    "FinanzHub+",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                // The position is deleted in storage by Id first, then the list is rebuilt from
                // what the service returns.
                finanzpositionService.Löschen(
                    ausgewaehlt.Id);

                Finanzpositionen.Clear();

                foreach (var position in finanzpositionService.Laden())
                {
                    Finanzpositionen.Add(position);
                }
            }
        }

        private void Firmendaten_Click(object sender, RoutedEventArgs e)
        {
            // Opens the company data dialog modally; nothing on this page is refreshed afterwards.
            new SetupView().ShowDialog();
        }

        private void LizenzImportieren_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();

            // The dialog offers only files with the .lic extension.
            dialog.Filter = "Lizenzdatei (*.lic)|*.lic";

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // Any exception from the import is shown as a message and leaves the status
                    // text unchanged.
                    LizenzImportService.Importieren(
                        dialog.FileName);

                    MessageBox.Show(
                        "Lizenz wurde erfolgreich importiert.",
                        "FinanzHub+",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);

                    // Only the status text changes; the name, type and date fields keep the values
                    // set by LadeLizenzAnzeige.
                    LizenzStatusText.Text =
                        "Lizenz importiert. Neustart erforderlich.";
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        ex.Message,
                        "Lizenzimport Fehler",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(
                this,
                new PropertyChangedEventArgs(propertyName));
        }
    }
}
