/*
 * Code-behind for the analysis view: three combo boxes select the year, the period type and the
 * numbered sub-period. Their choices are copied into the AnalyseViewModel's DashboardFilter before
 * it recomputes. Initial selections come from EinstellungenService settings, loaded once in the
 * constructor. The _isInitializing flag and a null ViewModel both make the selection handlers and
 * Aktualisieren return early, so programmatic selection changes don't trigger a recalculation.
 * ZeitraumAuswahlAktualisieren rebuilds the sub-period list whenever the period type changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using USTToolPro.ViewModels;
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.Views
{
    public partial class AnalyseView : UserControl
    {
        private AnalyseViewModel ViewModel => DataContext as AnalyseViewModel;

        private readonly EinstellungenService _einstellungen =
            new EinstellungenService();

        /// <summary>
        /// Starts true so selection events raised while the constructor sets up the combo boxes are
        /// ignored.
        /// </summary>
        private bool _isInitializing = true;

        public AnalyseView()
        {
            InitializeComponent();

            // Eight years, from five before to two after the current year, stored as boxed ints.
            for (int jahr = DateTime.Now.Year - 5;
                 jahr <= DateTime.Now.Year + 2;
                 jahr++)
            {
                JahrBox.Items.Add(jahr);
            }

            _einstellungen.Laden();

            JahrBox.SelectedItem = _einstellungen.DashboardJahr;

            // A stored year outside that range leaves no item selected, so the current year is
            // used.
            if (JahrBox.SelectedItem == null)
            {
                JahrBox.SelectedItem = DateTime.Now.Year;
            }

            ZeitraumBox.SelectedIndex =
                _einstellungen.DashboardZeitraum;

            // Rebuilds the sub-period list; it resets _isInitializing to false on exit, so only
            // the still-null ViewModel keeps later handlers from acting.
            ZeitraumAuswahlAktualisieren();

            // The stored number is one-based: with quarters and a stored 3, index 2 ("3. Quartal")
            // is selected. Zero or a number past the end of the list falls back to the first
            // entry.
            if (_einstellungen.DashboardZeitraumNummer > 0 &&
                _einstellungen.DashboardZeitraumNummer <=
                ZeitraumAuswahlBox.Items.Count)
            {
                ZeitraumAuswahlBox.SelectedIndex =
                    _einstellungen.DashboardZeitraumNummer - 1;
            }
            else if (
                ZeitraumAuswahlBox.Items.Count > 0)
            {
                ZeitraumAuswahlBox.SelectedIndex = 0;
            }

            var service = new DashboardService();

            DashboardFilter filter = service.StandardFilter();

            // The filter starts from the service defaults; the combo box values are copied into it
            // by Aktualisieren below.
            DataContext =
                new AnalyseViewModel(filter);

            // Cleared before Aktualisieren, which would otherwise return without computing.
            _isInitializing = false;

            Aktualisieren();
        }

        private void JahrBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            if (_isInitializing || ViewModel == null)
                return;

            if (JahrBox.SelectedItem != null)
            {
                ViewModel.Filter.Jahr =
                    (int)JahrBox.SelectedItem;
            }

            Aktualisieren();
        }

        private void ZeitraumBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            if (_isInitializing || ViewModel == null)
                return;

            // Indexes 0 to 2 map to month, quarter and half-year; any other index, including -1,
            // means the whole year.
            switch (ZeitraumBox.SelectedIndex)
            {
                case 0:
                    ViewModel.Filter.Zeitraum =
                        DashboardZeitraum.Monat;
                    break;

                case 1:
                    ViewModel.Filter.Zeitraum =
                        DashboardZeitraum.Quartal;
                    break;

                case 2:
                    ViewModel.Filter.Zeitraum =
                        DashboardZeitraum.Halbjahr;
                    break;

                default:
                    ViewModel.Filter.Zeitraum =
                        DashboardZeitraum.Jahr;
                    break;
            }

            ZeitraumAuswahlAktualisieren();

            ViewModel.Filter.ZeitraumNummer = 1;

            if (ZeitraumAuswahlBox.Items.Count > 0)
            {
                ZeitraumAuswahlBox.SelectedIndex = 0;
            }

            Aktualisieren();
        }

        private void ZeitraumAuswahlBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            if (_isInitializing || ViewModel == null)
                return;

            // Clearing the items in ZeitraumAuswahlAktualisieren leaves the index at -1, which is
            // skipped rather than stored as number 0.
            if (ZeitraumAuswahlBox.SelectedIndex < 0)
                return;

            ViewModel.Filter.ZeitraumNummer =
                ZeitraumAuswahlBox.SelectedIndex + 1;

            Aktualisieren();
        }

        private void ZeitraumAuswahlAktualisieren()
        {
            ZeitraumAuswahlBox.Items.Clear();

            switch (ZeitraumBox.SelectedIndex)
            {
                case 0: // Monat
                    for (int i = 1; i <= 12; i++)
                    {
                        // The year 2000 only anchors the date; "MMMM" yields the month name in the
                        // current culture.
                        ZeitraumAuswahlBox.Items.Add(
                            new DateTime(2000, i, 1)
                                .ToString("MMMM"));
                    }

                    ZeitraumAuswahlBox.IsEnabled =
                        true;
                    break;

                case 1: // Quartal
                    for (int i = 1; i <= 4; i++)
                    {
                        ZeitraumAuswahlBox.Items.Add(
                            $"{i}. Quartal");
                    }

                    ZeitraumAuswahlBox.IsEnabled =
                        true;
                    break;

                case 2: // Halbjahr
                    ZeitraumAuswahlBox.Items.Add(
                        "1. Halbjahr");

                    ZeitraumAuswahlBox.Items.Add(
                        "2. Halbjahr");

                    ZeitraumAuswahlBox.IsEnabled =
                        true;
                    break;

                default: // Jahr
                    ZeitraumAuswahlBox.Items.Add(
                        "Gesamtes Jahr");

                    ZeitraumAuswahlBox.IsEnabled =
                        false;
                    break;
            }

            if (ZeitraumAuswahlBox.Items.Count > 0)
            {
                // Suppresses the selection handler while the first entry is picked, since the
                // callers set ZeitraumNummer and refresh themselves.
                _isInitializing = true;

                ZeitraumAuswahlBox.SelectedIndex = 0;

                _isInitializing = false;
            }
        }

        private void Aktualisieren()
        {
            if (_isInitializing || ViewModel == null)
                return;

            if (JahrBox.SelectedItem != null)
            {
                ViewModel.Filter.Jahr =
                    (int)JahrBox.SelectedItem;
            }

            // The period type is taken here by casting the box index straight to
            // DashboardZeitraum, replacing the value the switch in ZeitraumBox_SelectionChanged
            // set.
            ViewModel.Filter.Zeitraum = (DashboardZeitraum)ZeitraumBox.SelectedIndex;

            if (ZeitraumAuswahlBox.SelectedIndex >= 0)
            {
                ViewModel.Filter.ZeitraumNummer = ZeitraumAuswahlBox.SelectedIndex + 1;
            }

            ViewModel.Filter.RuecklagenProzent =
                _einstellungen.RuecklagenProzent;

            ViewModel.Aktualisieren();
        }

        private void ReportInstrumentCard_Loaded(
    object sender,
    RoutedEventArgs e)
        {
        }
    }
}
