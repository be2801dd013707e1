/*
 * Holds the figures of one analysis result as plain settable properties: period bounds, money
 * totals, counts, status strings and per-month arrays. Nothing here computes a value. An analysis
 * step fills it, and chart code such as StatistikService.Lade reads it, pairing each monthly array
 * by index with MonatsLabels. The arrays start empty rather than null, so readers can enumerate
 * them before anything is assigned.
 */
using System;
using USTToolPro.Services;

namespace USTToolPro.Models
{

    public class AnalyseKennzahlen
    {
        public int Geschaeftsjahr { get; set; }

        /// <summary>
        /// StatistikService includes expenses dated on either bound, because its filter compares
        /// with &gt;= and &lt;=.
        /// </summary>
        public DateTime ZeitraumVon { get; set; }
        public DateTime ZeitraumBis { get; set; }

        public decimal MonatlichesGuthaben { get; set; }
        public decimal MonatlicheSteuerbelastung { get; set; }

        public decimal MonatlicheZahllast { get; set; }
        public decimal FixkostenProMonat { get; set; }
        public decimal Einnahmen { get; set; }

        public decimal VergleichsEinnahmen { get; set; }

        public decimal EinnahmenTrendProzent { get; set; }
        public decimal Ausgaben { get; set; }

        public decimal Gewinn { get; set; }
        public decimal Guthaben { get; set; }

        public decimal MonatlicheEinnahmen { get; set; }
        public decimal MonatlicheFixkosten { get; set; }

        public decimal MonatlicheAusgaben { get; set; }
        public decimal MonatlicherGewinn { get; set; }

        public decimal ZukuenftigeFixkosten { get; set; }

        public decimal OffeneForderungen { get; set; }
        public int OffeneForderungenAnzahl { get; set; }

        public decimal Verbindlichkeiten { get; set; }
        public int VerbindlichkeitenAnzahl { get; set; }

        public decimal Umsatzsteuer { get; set; }

        public decimal Vorsteuer { get; set; }

        public decimal Zahllast { get; set; }

        public decimal EmpfohleneSteuerruecklage
        { get; set; }

        public decimal BestCase { get; set; }

        public decimal Realistisch { get; set; }

        public decimal WorstCase { get; set; }

        public AmpelStatus FinanzStatus { get; set; }

        public int OffeneRechnungenAnzahl { get; set; }

        public decimal OffeneRechnungenSumme { get; set; }

        public decimal OffeneRechnungenProzent { get; set; }

        public decimal Gewinnquote { get; set; }

        /// <summary>
        /// Each array defaults to an empty array, so Any(), Average() or chart binding work on a
        /// fresh instance. A setter can still put null back, which is why StatistikService also
        /// checks for null.
        /// </summary>
        public string[] MonatsLabels { get; set; }
            = Array.Empty<string>();

        public decimal[] EinnahmenMonate { get; set; }
            = Array.Empty<decimal>();

        public decimal[] AusgabenMonate { get; set; }
            = Array.Empty<decimal>();

        public decimal[] GewinnMonate { get; set; }
            = Array.Empty<decimal>();

        public decimal[] GuthabenMonate { get; set; }
            = Array.Empty<decimal>();

        /// <summary>
        /// StatistikService uses TopAusgabenLabels and TopAusgabenWerte as a pair: the labels go on
        /// the axis and the values become the bars, matched by index.
        /// </summary>
        public string[] TopAusgabenLabels { get; set; }
            = Array.Empty<string>();

        public decimal[] TopAusgabenWerte { get; set; }
            = Array.Empty<decimal>();

        /// <summary>
        /// The text properties and TrendBrush have no default and stay null until set. TrendBrush
        /// is a WPF brush, so this model depends on the WPF media types.
        /// </summary>
        public string TrendText { get; set; }
        public string StatusPfeil { get; set; }
        public string StatusText { get; set; }
        public string StatusDetail { get; set; }
        public string StatusFarbe { get; set; }

        public System.Windows.Media.Brush TrendBrush
        { get; set; }
        /// <summary>
        /// The local clock stamps this when the object is constructed, not when its figures are
        /// filled in.
        /// </summary>
        public DateTime Stand { get; set; }
            = DateTime.Now;
    }

}
