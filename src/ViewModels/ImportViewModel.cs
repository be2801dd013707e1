/*
 * Backs the import view. Each command lets the user pick a CSV file, has ImportService turn it
 * into records using the matching net-amount flag, saves them one at a time through
 * EinnahmenService or AusgabenService, and then persists the import time and final status text
 * through EinstellungenService. ImportFortschritt moves in fixed steps of 0, 10, 40 and 100 while
 * StatusText follows each stage. Any exception resets progress to 0 and shows its message; the
 * settings are written only after every record has been saved.
 */
using System;
using USTToolPro.Commands;
using USTToolPro.Models;
using USTToolPro.Services;
using Microsoft.Win32;
using System.Windows.Input;
using System.CodeDom;

namespace USTToolPro.ViewModels
{
    public class ImportViewModel : ViewModelBase
    {
        private readonly EinstellungenService _einstellungenService;
        private readonly ImportService _importService;
        private readonly EinnahmenService _einnahmenService;
        private readonly AusgabenService _ausgabenService;

        /// <summary>
        /// Backing fields for the notifying properties below; the constructor fills them from the
        /// stored settings.
        /// </summary>
        private string _letzterImportText;
        private string _statusText;
        private int _importFortschritt;

        public string LetzterImportText
        {
            get
            {
                return _letzterImportText;
            }
            set
            {
                _letzterImportText = value;
                OnPropertyChanged(nameof(LetzterImportText));
            }
        }
        public string ImportStatus
        {
            get;
            set;
        }
        public bool CsvMwStUebernehmen { get; set; }
        public int ImportFortschritt
        {
            get
            {
                return _importFortschritt;
            }
            set
            {
                _importFortschritt = value;
                OnPropertyChanged(nameof(ImportFortschritt));
            }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        /// <summary>
        /// Passed to ImportService as the net flag for income amounts; as a plain auto-property it
        /// raises no change notification.
        /// </summary>
        public bool EinnahmenBetragIstNetto { get; set; }

        public bool AusgabenBetragIstNetto { get; set; }

        public ICommand ImportiereEinnahmenCommand { get; }
        public ICommand ImportiereAusgabenCommand { get; }

        public ImportViewModel()
        {
            _importService =
                new ImportService();

            _einstellungenService =
                new EinstellungenService();

            // Laden must run before the stored import time and status are read further down.
            _einstellungenService.Laden();

            _einnahmenService =
                new EinnahmenService();

            _ausgabenService =
                new AusgabenService();

            EinnahmenBetragIstNetto = false;
            AusgabenBetragIstNetto = false;

            // The command parameter is ignored.
            ImportiereEinnahmenCommand =
                new RelayCommand(x =>
                    ImportiereEinnahmen());

            ImportiereAusgabenCommand =
                new RelayCommand(x =>
                    ImportiereAusgaben());

            ImportFortschritt = 0;

            if (string.IsNullOrWhiteSpace(
                    _einstellungenService.LetzterImportZeitpunkt))
            {
                LetzterImportText =
                    "Noch kein Import durchgeführt.";
            }
            else
            {
                LetzterImportText =
                    "Letzter Import: " +
                    _einstellungenService.LetzterImportZeitpunkt;
            }

            // The stored status may be null or blank, in which case the check below puts the ready
            // text in its place.
            StatusText =
                _einstellungenService.LetzterImportStatus;

            if (string.IsNullOrWhiteSpace(StatusText))
            {
                StatusText =
                    "Bereit für den Import.";
            }
        }

        private void ImportiereEinnahmen()
        {
            try
            {
                // Resetting first keeps a previous run's 100 from showing while the file is being
                // chosen.
                ImportFortschritt = 0;

                StatusText =
                    "CSV-Datei auswählen...";

                OpenFileDialog dialog =
                    new OpenFileDialog();

                dialog.Filter =
                    "CSV Dateien (*.csv)|*.csv";

                // Cancelling only changes the status text; progress stays at 0 and nothing is
                // persisted.
                if (dialog.ShowDialog() != true)
                {
                    StatusText =
                        "Import abgebrochen.";

                    return;
                }

                ImportFortschritt = 10;

                StatusText =
                    "CSV-Datei wird gelesen...";

                // If parsing or any save throws, the catch block runs; records already passed to
                // Speichern stay saved, but no import time or status is persisted.
                var einnahmen =
                    _importService
                        .ImportiereEinnahmen(
                            dialog.FileName,
                EinnahmenBetragIstNetto);

                ImportFortschritt = 40;

                StatusText =
                    "Einnahmen werden gespeichert...";

                // Counts the records actually saved, so a file that yields 12 records reports 12
                // in the success text.
                int anzahl = 0;

                // Each record is saved on its own; this loop has no batch or rollback.
                foreach (
                    var einnahme
                    in einnahmen)
                {
                    _einnahmenService
                        .Speichern(einnahme);

                    anzahl++;
                }

                // Progress jumps from 40 straight to 100; it does not advance per record.
                ImportFortschritt = 100;

                StatusText =
                    "Import erfolgreich abgeschlossen." +
                    "\n\n" +
                    anzahl +
                    " Einnahmen wurden importiert.";

                string zeitpunkt =
                    DateTime.Now.ToString(
                        "dd.MM.yyyy HH:mm") +
                    " Uhr";

                // The full success text, including the count, is stored as the last status and
                // shown again by the constructor after a restart.
                _einstellungenService
                    .SpeichernImportStatus(
                        zeitpunkt,
                        StatusText);

                LetzterImportText =
                    "Letzter Import: " +
                    zeitpunkt;
            }
            catch (Exception ex)
            {
                // Errors are shown but not persisted, so the stored last-import entry keeps its
                // previous content.
                ImportFortschritt = 0;

                StatusText =
                    "Fehler beim Import:\n" +
                    ex.Message;
            }
        }

        /// <summary>
        /// Mirrors ImportiereEinnahmen step for step, using AusgabenBetragIstNetto and
        /// AusgabenService.
        /// </summary>
        private void ImportiereAusgaben()
        {
            try
            {
                ImportFortschritt = 0;

                StatusText =
                    "CSV-Datei auswählen...";

                OpenFileDialog dialog =
                    new OpenFileDialog();

                dialog.Filter =
                    "CSV Dateien (*.csv)|*.csv";

                if (dialog.ShowDialog() != true)
                {
                    StatusText =
                        "Import abgebrochen.";

                    return;
                }

                ImportFortschritt = 10;

                StatusText =
                    "CSV-Datei wird gelesen...";

                var ausgaben =
                    _importService
                        .ImportiereAusgaben(
                            dialog.FileName,
                AusgabenBetragIstNetto);

                ImportFortschritt = 40;

                StatusText =
                    "Ausgaben werden gespeichert...";

                int anzahl = 0;

                foreach (
                    var ausgabe
                    in ausgaben)
                {
                    _ausgabenService
                        .Speichern(ausgabe);

                    anzahl++;
                }

                ImportFortschritt = 100;

                StatusText =
                    "Import erfolgreich abgeschlossen." +
                    "\n\n" +
                    anzahl +
                    " Ausgaben wurden importiert.";

                string zeitpunkt =
                    DateTime.Now.ToString(
                        "dd.MM.yyyy HH:mm") +
                    " Uhr";

                _einstellungenService
                    .SpeichernImportStatus(
                        zeitpunkt,
                        StatusText);

                LetzterImportText =
                    "Letzter Import: " +
                    zeitpunkt;
            }
            catch (Exception ex)
            {
                ImportFortschritt = 0;

                StatusText =
                    "Fehler beim Import:\n" +
                    ex.Message;
            }
        }
    }
}
