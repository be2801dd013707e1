/*
 * Lets the user pick a year, a period kind and a period within it, then shows the DashboardService
 * result for that choice as the DataContext. The constructor restores the last choice from
 * EinstellungenService while _isInitializing blocks the three SelectionChanged handlers, then
 * clears the flag and calculates once. After that, each user change saves the choice and
 * recalculates. A change of period kind first rebuilds the second list. _isUpdatingSelection keeps
 * that rebuild from triggering a save and a calculation of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.Views
{
    public partial class DashboardView : UserControl
    {
        private readonly DashboardService _service = new DashboardService();
        private readonly DashboardFilter _filter = new DashboardFilter();
        private readonly EinstellungenService _einstellungen = new EinstellungenService();

        /// <summary>
        /// True only while ZeitraumAuswahlAktualisieren rebuilds the period list, so
        /// ZeitraumAuswahlBox_SelectionChanged ignores the selection changes caused by Clear and by
        /// the default pick.
        /// </summary>
        private bool _isUpdatingSelection = false;

        public DashboardView()
        {
            InitializeComponent();

            // Offers eight years, from five before to two after the current year.
            for (int jahr = DateTime.Now.Year - 5; jahr <= DateTime.Now.Year + 2; jahr++)
            {
                JahrBox.Items.Add(jahr);
            }

            _einstellungen.Laden();

            // Setting the index fires ZeitraumBox_SelectionChanged, which returns early during
            // initialization, so the second list is filled explicitly on the next line.
            ZeitraumBox.SelectedIndex = _einstellungen.DashboardZeitraum;
            ZeitraumAuswahlAktualisieren();

            JahrBox.SelectedItem = _einstellungen.DashboardJahr;

            // A saved year outside the offered range matches no item and leaves the selection
            // null, so the current year is used instead.
            if (JahrBox.SelectedItem == null)
            {
                JahrBox.SelectedItem = DateTime.Now.Year;
            }

            // The stored number is 1-based. For quarters, a saved 3 selects index 2, "3. Quartal".
            // A saved 7 exceeds the four items and falls back to the first entry.
            if (_einstellungen.DashboardZeitraumNummer > 0 &&
                _einstellungen.DashboardZeitraumNummer <= ZeitraumAuswahlBox.Items.Count)
            {
                ZeitraumAuswahlBox.SelectedIndex = _einstellungen.DashboardZeitraumNummer - 1;
            }
            else
            {
                ZeitraumAuswahlBox.SelectedIndex = 0;
            }

            _isInitializing = false;
            Aktualisieren();
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this flag is true for the whole
        /// constructor even though it is declared below it.
        /// </summary>
        private bool _isInitializing = true;

        private void JahrBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitializing)
                return;
            EinstellungenSpeichern();
            Aktualisieren();
        }

        private void ZeitraumBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitializing)
                return;
            ZeitraumAuswahlAktualisieren();
            EinstellungenSpeichern();
            Aktualisieren();
        }

        private void ZeitraumAuswahlBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitializing)
                return;
            if (_isUpdatingSelection)
                return;
            EinstellungenSpeichern();
            Aktualisieren();
        }

        private void EinstellungenSpeichern()
        {
            if (JahrBox.SelectedItem == null)
                return;

            if (ZeitraumBox.SelectedIndex < 0)
                return;

            if (ZeitraumAuswahlBox.SelectedIndex < 0)
                return;

            _filter.Jahr = (int)JahrBox.SelectedItem;

            // The index is cast straight to DashboardZeitraum, so the item order of ZeitraumBox
            // must match the enum values.
            _filter.Zeitraum =
                (DashboardZeitraum)ZeitraumBox.SelectedIndex;

            _filter.ZeitraumNummer =
                ZeitraumAuswahlBox.SelectedIndex + 1;

            _filter.RuecklagenProzent =
                _einstellungen.RuecklagenProzent;

            // Only the year, the period kind and the 1-based period number are persisted; the
            // reserve percentage is read from the settings and not written back.
            _einstellungen.SpeichernDashboard(
                _filter.Jahr,
                (int)_filter.Zeitraum,
                _filter.ZeitraumNummer);
        }

        private void ZeitraumAuswahlAktualisieren()
        {
            _isUpdatingSelection = true;

            try
            {
                // Clearing drops the selection to -1, which is why the check below picks the first
                // entry.
                ZeitraumAuswahlBox.Items.Clear();

                switch (ZeitraumBox.SelectedIndex)
                {
                    case 0:
                        for (int i = 1; i <= 12; i++)
                        {
                            // Formats month i as its full name in the current culture, which
                            // yields twelve entries.
                            ZeitraumAuswahlBox.Items.Add(new DateTime(2000, i, 1).ToString("MMMM"));
                        }

                        ZeitraumAuswahlBox.IsEnabled = true;
                        break;

                    case 1:
                        ZeitraumAuswahlBox.Items.Add("1. Quartal");
                        ZeitraumAuswahlBox.Items.Add("2. Quartal");
                        ZeitraumAuswahlBox.Items.Add("3. Quartal");
                        ZeitraumAuswahlBox.Items.Add("4. Quartal");

                        ZeitraumAuswahlBox.IsEnabled = true;
                        break;

                    case 2:
                        ZeitraumAuswahlBox.Items.Add("1. Halbjahr");
                        ZeitraumAuswahlBox.Items.Add("2. Halbjahr");

                        ZeitraumAuswahlBox.IsEnabled = true;
                        break;

                    case 3:
                        ZeitraumAuswahlBox.Items.Add("Gesamtes Jahr");
                        // The whole year has a single entry, so there is nothing to choose and the
                        // list is disabled.
                        ZeitraumAuswahlBox.IsEnabled = false;
                        break;
                }

                // An index outside 0 to 3 leaves the list empty and unselected, so Aktualisieren
                // returns without calculating.
                if (ZeitraumAuswahlBox.Items.Count > 0 &&
                    ZeitraumAuswahlBox.SelectedIndex < 0)
                {
                    ZeitraumAuswahlBox.SelectedIndex = 0;
                }
            }
            finally
            {
                _isUpdatingSelection = false;
            }
        }

        private void Aktualisieren()
        {
            // Repeats the guards of EinstellungenSpeichern so that no calculation runs on an
            // incomplete selection.
            if (_isInitializing)
                return;
            if (JahrBox.SelectedItem == null)
                return;

            if (ZeitraumBox.SelectedIndex < 0)
                return;

            if (ZeitraumAuswahlBox.SelectedIndex < 0)
                return;

            _filter.Jahr = (int)JahrBox.SelectedItem;

            _filter.Zeitraum = (DashboardZeitraum)ZeitraumBox.SelectedIndex;

            _filter.ZeitraumNummer = ZeitraumAuswahlBox.SelectedIndex + 1;

            _filter.RuecklagenProzent = _einstellungen.RuecklagenProzent;

            // Replacing the DataContext rebinds the view's elements to the new result.
            DataContext = _service.Berechnen(_filter);
        }
    }
}
