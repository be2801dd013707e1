/*
 * Turns one analysis result into chart data for a statistics view. Lade asks AnalyseService for
 * the figures that match the filter, then wraps the monthly arrays in LiveCharts series and axes.
 * It builds the category pie from a fresh load of expenses and finishes with three summary values.
 * The series reference the analysis arrays directly, so the income, profit and liquidity charts
 * share the same label array instance.
 */
using System.Linq;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class StatistikService
    {
        /// <summary>
        /// Each StatistikService has one AnalyseService, and every Lade call runs a new calculation
        /// through it.
        /// </summary>
        private readonly AnalyseService _analyseService = new();

        public StatistikKennzahlen Lade(DashboardFilter filter)
        {
            var daten = new StatistikKennzahlen();

            // Every chart below except the pie reads from this single result, so they all describe
            // the same filter and period.
            AnalyseKennzahlen analyse =
                _analyseService.Berechnen(filter);

            // Income and expense columns sit side by side per month and line up with the labels
            // only by index.
            daten.EinnahmenAusgabenSeries =
                new ISeries[]
                {
                    new ColumnSeries<decimal>
                    {
                        Name = "Einnahmen",
                        Values = analyse.EinnahmenMonate
                    },
                    new ColumnSeries<decimal>
                    {
                        Name = "Ausgaben",
                        Values = analyse.AusgabenMonate
                    }
                };

            daten.EinnahmenAusgabenLabels =
                analyse.MonatsLabels;

            daten.EinnahmenAusgabenXAxes =
                new Axis[]
                {
                    new Axis
                    {
                        Labels = analyse.MonatsLabels
                    }
                };

            // A bare axis keeps the LiveCharts default number labels, unlike the euro-formatted
            // profit and liquidity axes.
            daten.EinnahmenAusgabenYAxes =
                new Axis[]
                {
                    new Axis()
                };

            daten.GewinnSeries =
                new ISeries[]
                {
                    new LineSeries<decimal>
                    {
                        Name = "Gewinn",
                        Values = analyse.GewinnMonate
                    }
                };

            daten.GewinnLabels =
                analyse.MonatsLabels;

            daten.GewinnXAxes =
                new Axis[]
                {
                    new Axis
                    {
                        Labels = analyse.MonatsLabels
                    }
                };

            daten.GewinnYAxes =
                new Axis[]
                {
                    new Axis
                    {
                        // Shows each value with two decimals and the current culture's group
                        // separator, followed by a euro sign: 1234.5 becomes 1,234.50 € under an
                        // English culture.
                        Labeler = value =>
                            $"{value:N2} €"
                    }
                };

            // One slice per category: the paid business expenses of the analysis period, summed by
            // their gross amount.
            daten.AusgabenPieSeries =
                new AusgabenService().Laden()
                    .Where(x => x.Bezahlt && !x.Privat &&
                                x.Datum >= analyse.ZeitraumVon && x.Datum <= analyse.ZeitraumBis)
                    .GroupBy(x => x.Kategorie)
                    .Select(g => (ISeries)new PieSeries<decimal>
                    {
                        // AusgabenService is created and loaded on every call, separately from
                        // AnalyseService. Expenses without a category form their own group with a
                        // null key, so that slice gets a null name.
                        Name = g.Key,
                        Values = new[] { g.Sum(x => x.Brutto) }
                    })
                    .ToArray();

            daten.TopAusgabenSeries =
                new ISeries[]
                {
                    new RowSeries<decimal>
                    {
                        Name = "Ausgaben",
                        Values = analyse.TopAusgabenWerte
                    }
                };

            daten.TopAusgabenLabels =
                analyse.TopAusgabenLabels;

            daten.TopAusgabenXAxes =
                new Axis[]
                {
                    new Axis
                    {
                        Labels =
                            analyse.TopAusgabenLabels
                    }
                };

            daten.TopAusgabenYAxes =
                new Axis[]
                {
                    new Axis()
                };

            daten.LiquiditaetSeries =
                new ISeries[]
                {
                    new LineSeries<decimal>
                    {
                        Name = "Liquidität",
                        Values =
                            analyse.GuthabenMonate
                    }
                };

            daten.LiquiditaetLabels =
                analyse.MonatsLabels;

            daten.LiquiditaetXAxes =
                new Axis[]
                {
                    new Axis
                    {
                        Labels =
                            analyse.MonatsLabels
                    }
                };

            daten.LiquiditaetYAxes =
                new Axis[]
                {
                    new Axis
                    {
                        Labeler = value =>
                            $"{value:N2} €"
                    }
                };

            // Plain mean of the monthly profits: 100, -50 and 250 give 100. The result is 0 when
            // the array is null or empty.
            daten.DurchschnittsGewinn =
                analyse.GewinnMonate != null && analyse.GewinnMonate.Any()
                    ? analyse.GewinnMonate.Average()
                    : 0m;

            // The largest value among the top expenses, or 0 when there are none.
            daten.GroessteAusgabe =
                analyse.TopAusgabenWerte != null && analyse.TopAusgabenWerte.Any()
                    ? analyse.TopAusgabenWerte.Max()
                    : 0m;

            // Computed here from total profit and income rather than taken from the analysis. A
            // profit of 2000 on income of 8000 gives 25, and income of zero or below gives 0
            // instead of dividing.
            daten.Gewinnquote =
                analyse.Einnahmen > 0m
                    ? analyse.Gewinn / analyse.Einnahmen * 100m
                    : 0m;

            return daten;
        }
    }
}
