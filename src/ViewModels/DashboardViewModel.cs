/*
 * Computes the dashboard figures once, at construction, from the standard filter; Dashboard is
 * get-only and raises no change notification, so it is not refreshed later.
 */
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.ViewModels
{
    public class DashboardViewModel : ViewModelBase
    {
        public DashboardKennzahlen Dashboard { get; }

        public DashboardViewModel()
        {
            DashboardService service =
                new DashboardService();

            DashboardFilter filter =
                service.StandardFilter();

            Dashboard =
                service.Berechnen(filter);
        }
    }
}
