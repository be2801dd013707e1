/*
 * Holds the analysis figures for one DashboardFilter. The parameterless constructor uses the
 * dashboard's standard filter, and each Aktualisieren call recomputes Analyse from the current
 * Filter and notifies the view.
 */
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.ViewModels
{
    public class AnalyseViewModel : ViewModelBase
    {
        private readonly AnalyseService _analyseService;

        public AnalyseKennzahlen Analyse { get; private set; }

        /// <summary>
        /// Setting Filter raises no notification and does not recompute; call Aktualisieren
        /// afterwards to apply it.
        /// </summary>
        public DashboardFilter Filter { get; set; }

        public AnalyseViewModel()
            : this(new DashboardService().StandardFilter())
        {
        }

        public AnalyseViewModel(DashboardFilter filter)
        {
            _analyseService = new AnalyseService();
            Filter = filter;

            Aktualisieren();
        }

        public void Aktualisieren()
        {
            Analyse = _analyseService.Berechnen(Filter);
            OnPropertyChanged(nameof(Analyse));
        }
    }
}
