/*
 * The constructor sets this filter to the current year, the yearly period with number 1 and a
 * reserve of 40 percent. The year is read from the clock at construction.
 */
using System;

namespace USTToolPro.Models
{
    public class DashboardFilter
    {
        public int Jahr { get; set; }
        public DashboardZeitraum Zeitraum { get; set; }
        public int ZeitraumNummer { get; set; }
        public int RuecklagenProzent { get; set; }

        public DashboardFilter()
        {
            Jahr = DateTime.Now.Year;
            Zeitraum = DashboardZeitraum.Jahr;

            ZeitraumNummer = 1;

            RuecklagenProzent = 40;
        }
    }
}
