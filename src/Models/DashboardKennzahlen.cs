/*
 * Holds the dashboard figures as settable properties with no logic: period, income and expense
 * totals, fixed amounts, tax values, counts and per-month arrays. Unlike in AnalyseKennzahlen,
 * these arrays have no initializer and are null until assigned, so readers must check before
 * enumerating. The eight fixed-amount properties share their names with FinanzpositionMonatswerte,
 * so values can be copied across one by one.
 */
using System;

namespace USTToolPro.Models
{
    public class DashboardKennzahlen
    {
        public int Geschaeftsjahr { get; set; }

        public DashboardZeitraum Zeitraum { get; set; }

        public DateTime ZeitraumVon { get; set; }
        public DateTime ZeitraumBis { get; set; }

        public decimal Einnahmen { get; set; }

        public decimal EinnahmenNetto
        {
            get; set;
        }

        public int EinnahmenAnzahl { get; set; }

        public decimal GeschaeftlicheAusgaben
        { get; set; }

        public decimal GeschaeftlicheAusgabenNetto
        {
            get; set;
        }

        public decimal PrivateAusgaben { get; set; }

        public int AusgabenAnzahl { get; set; }

        public decimal GeschaeftlicheFixEinnahmen
        { get; set; }

        public decimal PrivateFixEinnahmen { get; set; }

        public decimal GeschaeftlicheFixkosten
        { get; set; }
        public decimal PrivateFixkosten { get; set; }

        public decimal Gewinn { get; set; }

        public decimal Guthaben { get; set; }

        public decimal Umsatzsteuer { get; set; }

        public decimal Vorsteuer { get; set; }

        public decimal Zahllast { get; set; }

        public decimal EmpfohleneSteuerruecklage
        { get; set; }

        public int OffeneHonorareAnzahl { get; set; }
        /// <summary>
        /// Defaults to 40, the same value DashboardFilter sets, so a fresh instance matches a
        /// default filter.
        /// </summary>
        public int RuecklagenProzent { get; set; } = 40;

        public decimal EmpfohleneSparbeitraege
        {
            get; set;
        }
        public decimal OffeneHonorare { get; set; }

        /// <summary>
        /// Null until set, and nothing here ties the lengths of these arrays to MonatsLabels.
        /// </summary>
        public string[] MonatsLabels { get; set; }
        public decimal[] EinnahmenMonate { get; set; }
        public decimal[] AusgabenMonate { get; set; }
        public decimal[] GewinnMonate { get; set; }
        public decimal[] GuthabenMonate { get; set; }
        public string[] TopAusgabenLabels { get; set; }
        public decimal[] TopAusgabenWerte { get; set; }

        public decimal GeschaeftlicheFixEinnahmenNetto { get; set; }

        public decimal GeschaeftlicheFixEinnahmenUmsatzsteuer { get; set; }

        public decimal GeschaeftlicheFixkostenNetto { get; set; }

        public decimal GeschaeftlicheFixkostenVorsteuer { get; set; }
    }
}
