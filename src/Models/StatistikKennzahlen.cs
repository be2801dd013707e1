/*
 * Bundles chart data and key figures for a statistics view. Each chart has a LiveChartsCore series
 * array, a label array, and x- and y-axis arrays. Added to these are a pie series for expense
 * categories and three decimal figures. All reference properties start as null until the code that
 * fills the object sets them.
 */
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;

namespace USTToolPro.Models
{
    public class StatistikKennzahlen
    {
        /// <summary>
        /// Series and labels are set separately, so nothing here keeps their lengths in step.
        /// </summary>
        public ISeries[] EinnahmenAusgabenSeries { get; set; }

        public string[] EinnahmenAusgabenLabels { get; set; }

        public Axis[] EinnahmenAusgabenXAxes { get; set; }

        public Axis[] EinnahmenAusgabenYAxes { get; set; }

        public ISeries[] GewinnSeries { get; set; }

        public string[] GewinnLabels { get; set; }

        public Axis[] GewinnXAxes { get; set; }

        public Axis[] GewinnYAxes { get; set; }

        // ========================================
        // Ausgaben nach Kategorien
        // ========================================

        public ISeries[] AusgabenPieSeries { get; set; }

        // ========================================
        // Kennzahlen
        // ========================================

        public decimal DurchschnittsGewinn { get; set; }

        public decimal GroessteAusgabe { get; set; }

        public decimal Gewinnquote { get; set; }

        // ========================================
        // Top Ausgaben
        // ========================================

        public ISeries[] TopAusgabenSeries { get; set; }

        public string[] TopAusgabenLabels { get; set; }

        public Axis[] TopAusgabenXAxes { get; set; }

        public Axis[] TopAusgabenYAxes { get; set; }

        public ISeries[] LiquiditaetSeries { get; set; }

        public string[] LiquiditaetLabels { get; set; }

        public Axis[] LiquiditaetXAxes { get; set; }

        public Axis[] LiquiditaetYAxes { get; set; }
    }
}
