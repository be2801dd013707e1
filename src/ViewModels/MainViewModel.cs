/*
 * Drives the main window's navigation: CurrentView holds the object shown in the content area, and
 * each command replaces it with a freshly created view, so no earlier instance of a page is
 * reused. The constructor also computes the analysis once with the dashboard's standard filter and
 * exposes its traffic-light status as FinanzStatus.
 */
using USTToolPro.Commands;
using System.Windows.Input;
using USTToolPro.Services;

namespace USTToolPro.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private object currentView;

        /// <summary>
        /// Set only in the constructor; no command here recomputes it, so data changed after
        /// start-up is not reflected until a new MainViewModel is created.
        /// </summary>
        private AmpelStatus finanzStatus;

        public AmpelStatus FinanzStatus
        {
            get => finanzStatus;
            set
            {
                finanzStatus = value;

                OnPropertyChanged(nameof(FinanzStatus));
            }
        }

        public object CurrentView
        {
            get
            {
                return currentView;
            }
            set
            {
                currentView = value;

                OnPropertyChanged(nameof(CurrentView));
            }
        }

        public ICommand DashboardCommand { get; }
        public ICommand EinnahmenCommand { get; }
        public ICommand AusgabenCommand { get; }
        public ICommand EinstellungenCommand { get; }
        public ICommand AnalyseCommand { get; }
        public ICommand StatistikCommand { get; }

        public ICommand ImportCommand { get; }

        public ICommand ExportCommand { get; }

        public ICommand LizenzCommand { get; }


        public MainViewModel()
        {
            // The dashboard is the start page.
            CurrentView =
                new Views.DashboardView();

            // The command parameter is ignored; every execution creates a new view, even if the
            // same page is already displayed.
            DashboardCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.DashboardView());

            EinnahmenCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.EinnahmenView());

            AusgabenCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.AusgabenView());

            AnalyseCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.AnalyseView());

            StatistikCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.StatistikView());

            ImportCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.ImportView());

            ExportCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.ExportView());

            EinstellungenCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.EinstellungenView());

            LizenzCommand =
                new RelayCommand(x =>
                    CurrentView =
                        new Views.LizenzView());

            // AnalyseService and DashboardService are created only for this one calculation and
            // are not kept.
            var analyse =
                new AnalyseService()
                    .Berechnen(
                        new DashboardService()
                            .StandardFilter());

            FinanzStatus =
                analyse.FinanzStatus;
        }
    }
}
