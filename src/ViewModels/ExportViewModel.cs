/*
 * Backs the export view. Each of the two commands asks for a CSV target path through a save
 * dialog, passes it with the ExportAlsNetto flag to ExportService, and reports the outcome through
 * three bound status texts. The constructor loads the stored export time and status from
 * EinstellungenService, so the view shows the last result again after a restart. On success the
 * time and status are persisted, the file is opened if requested and a message box confirms; on
 * failure only the status texts change and nothing is persisted.
 */
using System;
using System.Windows;
using USTToolPro.Commands;
using USTToolPro.Services;
using Microsoft.Win32;
using System.Diagnostics;

namespace USTToolPro.ViewModels
{
    public class ExportViewModel : ViewModelBase
    {
        private readonly ExportService _exportService;
        private readonly EinstellungenService _einstellungenService;

        private bool _exportAlsNetto;

        /// <summary>
        /// This initial value never shows, because both branches in the constructor assign
        /// LetzterExportText.
        /// </summary>
        private string _letzterExportText = "Noch kein Export";

        /// <summary>
        /// Stays "Bereit" unless the settings hold a non-blank stored export status.
        /// </summary>
        private string _exportStatus = "Bereit";

        /// <summary>
        /// The details text is not loaded from the settings, so after a restart this prompt shows
        /// even when a stored status exists.
        /// </summary>
        private string _exportStatusDetails = "Wählen Sie einen Export aus.";

        /// <summary>
        /// Opening the file after export is on by default; this class does not persist the choice.
        /// </summary>
        private bool _dateiNachExportOeffnen = true;

        public RelayCommand ExportiereEinnahmenCommand { get; }

        public RelayCommand ExportiereAusgabenCommand { get; }

        public string LetzterExportText
        {
            get => _letzterExportText;
            set
            {
                _letzterExportText = value;
                OnPropertyChanged(nameof(LetzterExportText));
            }
        }

        public string ExportStatus
        {
            get => _exportStatus;
            set
            {
                _exportStatus = value;
                OnPropertyChanged(nameof(ExportStatus));
            }
        }

        public string ExportStatusDetails
        {
            get => _exportStatusDetails;
            set
            {
                _exportStatusDetails = value;
                OnPropertyChanged(nameof(ExportStatusDetails));
            }
        }

        public bool ExportAlsNetto
        {
            get => _exportAlsNetto;
            set
            {
                // The equality guard skips the notification when the bound control writes back the
                // same value.
                if (_exportAlsNetto == value)
                    return;

                _exportAlsNetto = value;

                OnPropertyChanged(nameof(ExportAlsNetto));
            }
        }

        public bool DateiNachExportOeffnen
        {
            get => _dateiNachExportOeffnen;
            set
            {
                if (_dateiNachExportOeffnen == value)
                    return;

                _dateiNachExportOeffnen = value;

                OnPropertyChanged(
                    nameof(DateiNachExportOeffnen));
            }
        }

        public ExportViewModel()
        {
            _exportService =
                new ExportService();

            _einstellungenService =
                new EinstellungenService();

            // Laden must run before the stored export time and status are read below.
            _einstellungenService.Laden();

            ExportiereEinnahmenCommand =
                new RelayCommand(ExportiereEinnahmen);

            ExportiereAusgabenCommand =
                new RelayCommand(ExportiereAusgaben);

            if (string.IsNullOrWhiteSpace(
                    _einstellungenService.LetzterExportZeitpunkt))
            {
                LetzterExportText =
                    "Noch kein Export durchgeführt.";
            }
            else
            {
                LetzterExportText =
                    "Letzter Export: " +
                    _einstellungenService
                        .LetzterExportZeitpunkt;
            }

            if (!string.IsNullOrWhiteSpace(
                    _einstellungenService.LetzterExportStatus))
            {
                ExportStatus =
                    _einstellungenService
                        .LetzterExportStatus;
            }
        }

        private void ExportiereEinnahmen(
            object parameter)
        {
            SaveFileDialog dialog =
                new SaveFileDialog();

            dialog.Filter =
                "CSV-Dateien (*.csv)|*.csv";

            // The suggested name carries today's date in yyyy-MM-dd form.
            dialog.FileName =
                $"Einnahmen_{DateTime.Today:yyyy-MM-dd}.csv";

            // ShowDialog returns a nullable bool; both false and null end the command without
            // touching any status text.
            if (dialog.ShowDialog() != true)
                return;

            // A failed export, such as a locked file, shows its message as the status.
            // ExportErfolgreich runs only after the service has returned.
            try
            {
                _exportService.ExportiereEinnahmen(
                    dialog.FileName,
                    ExportAlsNetto);
            }
            catch (Exception ex)
            {
                ExportFehlgeschlagen(ex);
                return;
            }

            ExportErfolgreich(
                "Einnahmen",
                dialog.FileName);
        }

        private void ExportiereAusgaben(
            object parameter)
        {
            SaveFileDialog dialog =
                new SaveFileDialog();

            dialog.Filter =
                "CSV-Dateien (*.csv)|*.csv";

            dialog.FileName =
                $"Ausgaben_{DateTime.Today:yyyy-MM-dd}.csv";

            if (dialog.ShowDialog() != true)
                return;

            // Same flow as the income export: a thrown exception shows its message and skips the
            // success path.
            try
            {
                _exportService.ExportiereAusgaben(
                    dialog.FileName,
                    ExportAlsNetto);
            }
            catch (Exception ex)
            {
                ExportFehlgeschlagen(ex);
                return;
            }

            ExportErfolgreich(
                "Ausgaben",
                dialog.FileName);
        }

        /// <summary>
        /// Nothing is persisted here, so the stored last-export time and status keep their previous
        /// values.
        /// </summary>
        private void ExportFehlgeschlagen(
            Exception ex)
        {
            ExportStatus =
                "Fehler beim Export";

            ExportStatusDetails =
                ex.Message;
        }

        private void ExportErfolgreich(
            string bereich,
            string dateipfad)
        {
            // Local time as day.month.year hours:minutes followed by " Uhr".
            string zeitpunkt =
                DateTime.Now.ToString(
                    "dd.MM.yyyy HH:mm") +
                " Uhr";

            // The persisted status is a two-paragraph text naming the area, while ExportStatus is
            // set below to the short "Export erfolgreich"; after a restart the constructor shows
            // this longer stored text instead.
            string status =
                "Export erfolgreich abgeschlossen." +
                "\n\n" +
                bereich +
                " wurden exportiert.";

            // A failure to persist goes only to the debug output; the export still counts as
            // successful and the updates below still run.
            try
            {
                _einstellungenService
                    .SpeichernExportStatus(
                        zeitpunkt,
                        status);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(
                    "Exportstatus konnte nicht gespeichert werden: " +
                    ex.Message);
            }

            LetzterExportText =
                "Letzter Export: " +
                zeitpunkt;

            ExportStatus =
                "Export erfolgreich";

            ExportStatusDetails =
                "Datei gespeichert unter:\n" +
                dateipfad;

            // Process.Start hands the path to the system; an exception is only logged, and the
            // confirmation box still appears.
            if (DateiNachExportOeffnen)
            {
                try
                {
                    Process.Start(dateipfad);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(
                        "Datei konnte nicht geöffnet werden: " +
                        ex.Message);
                }
            }

            // The modal box blocks until the user confirms; the status texts are already updated
            // by then.
            MessageBox.Show(
                "Export erfolgreich abgeschlossen.",
                "FinanzHub+",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }
    }
}
