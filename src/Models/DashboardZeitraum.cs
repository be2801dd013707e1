/*
 * Lists the period lengths a dashboard can cover, from month to year.
 */
namespace USTToolPro.Models
{
    public enum DashboardZeitraum
    {
        Monat,

        Quartal,

        Halbjahr,

        Jahr
    }
}
