/*
 * Loads the statistics figures for the dashboard's standard filter through StatistikService, once
 * at construction and again on each Aktualisieren call; the Kennzahlen setter notifies the view.
 */
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.ViewModels
{
    public class StatistikViewModel : ViewModelBase
    {
        private StatistikKennzahlen _kennzahlen;

        public StatistikKennzahlen Kennzahlen
        {
            get => _kennzahlen;
            set
            {
                _kennzahlen = value;

                OnPropertyChanged(nameof(Kennzahlen));
            }
        }

        private readonly StatistikService _service = new StatistikService();

        public StatistikViewModel()
        {
            Aktualisieren();
        }

        public void Aktualisieren()
        {
            // A new DashboardService is created on every refresh just to obtain the standard
            // filter.
            var filterService =
                new DashboardService();

            var filter =
                filterService.StandardFilter();

            Kennzahlen =
                _service.Lade(filter);
        }
    }
}
