/*
 * Builds the AnalyseKennzahlen for one dashboard period. Berechnen takes the period's totals from
 * DashboardService and the preceding period's totals via ErstelleVergleichsFilter, then turns them
 * into per-month averages over the period's calendar months. It also projects fixed costs for the
 * months still ahead and sets three balance scenarios. BerechneAnalyseTrend then compares income
 * with the preceding period, and AmpelService rates the finished object last.
 */
using System;
using System.Windows.Media;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class AnalyseService
    {
        private readonly DashboardService _dashboardService;
        private readonly FinanzpositionService _finanzpositionService;
        private readonly AnalysePrognoseService _analysePrognoseService;

        /// <summary>
        /// Each AnalyseService creates its own instances of the three services it reads from; none
        /// is passed in.
        /// </summary>
        public AnalyseService()
        {
            _dashboardService = new DashboardService();
            _finanzpositionService = new FinanzpositionService();
            _analysePrognoseService = new AnalysePrognoseService();
        }

        public AnalyseKennzahlen Berechnen(DashboardFilter filter)
        {
            var analyse = new AnalyseKennzahlen();
            analyse.Geschaeftsjahr = filter.Jahr;
            analyse.Stand = DateTime.Now;

            var kennzahlen =
                _dashboardService.Berechnen(filter);

            var finanzpositionen =
                _finanzpositionService.LadeAktive();

            var prognose =
                _analysePrognoseService.Berechnen(
                    finanzpositionen,
                    kennzahlen.ZeitraumVon,
                    kennzahlen.ZeitraumBis);

            // Vergleichszeitraum berechnen

            var vergleichsFilter =
                  ErstelleVergleichsFilter(filter);

            // The comparison period goes through the same DashboardService, and only its Einnahmen
            // are kept, for the trend.
            var vergleichsKennzahlen =
                _dashboardService.Berechnen(vergleichsFilter);

            analyse.VergleichsEinnahmen =
                vergleichsKennzahlen.Einnahmen;

            analyse.ZeitraumVon =
                kennzahlen.ZeitraumVon;

            analyse.ZeitraumBis =
                kennzahlen.ZeitraumBis;

            analyse.Einnahmen =
                analyse.Einnahmen =
                kennzahlen.Einnahmen;

            analyse.Ausgaben =
                kennzahlen.GeschaeftlicheAusgaben;

            analyse.Gewinn =
                kennzahlen.Gewinn;

            analyse.Guthaben =
                kennzahlen.Guthaben;

            // ANZAHL LOGISCH MONATE

            int anzahlMonate =
                (
                    (kennzahlen.ZeitraumBis.Year -
                    kennzahlen.ZeitraumVon.Year) * 12
                )
                +
                (
                    kennzahlen.ZeitraumBis.Month -
                    kennzahlen.ZeitraumVon.Month + 1
                );

            // Counts the calendar months the range touches, both ends included and days ignored.
            // January to March of one year gives 0 * 12 + (3 - 1 + 1) = 3, and November to
            // February of the next gives 12 + (2 - 11 + 1) = 4. The floor of 1 keeps the divisions
            // below off zero when Bis lies before Von's month.
            if (anzahlMonate <= 0)
            {
                anzahlMonate = 1;
            }

            // Each monthly figure here is a total divided by anzahlMonate and rounded to two
            // places, so 9000 over 3 months gives 3000.00.
            analyse.MonatlichesGuthaben =
                Math.Round(
                    analyse.Guthaben /
                    anzahlMonate,
                    2);

            // Holds the combined business and private fixed costs for the whole range;
            // FixkostenProMonat is the per-month share used for the projection.
            analyse.MonatlicheFixkosten =
                Math.Round(

                    kennzahlen.GeschaeftlicheFixkosten +
                    kennzahlen.PrivateFixkosten,

                    2);

            analyse.FixkostenProMonat =
                Math.Round(

                    analyse.MonatlicheFixkosten /
                    anzahlMonate,

                    2);

            analyse.MonatlicheEinnahmen =
                Math.Round(

                    analyse.Einnahmen /
                    anzahlMonate,

                    2);

            analyse.MonatlicheAusgaben =
                Math.Round(

                    analyse.Ausgaben /
                    anzahlMonate,

                    2);

            analyse.MonatlicherGewinn =
                Math.Round(

                    analyse.Gewinn /
                    anzahlMonate,

                    2);
            // Offene Forderungen

            analyse.OffeneForderungen =
                kennzahlen.OffeneHonorare;

            analyse.OffeneForderungenAnzahl =
                kennzahlen.OffeneHonorareAnzahl;
            // Monatliche Ausgaben

            analyse.MonatlicheAusgaben =
                Math.Round(
                    analyse.Ausgaben /
                    anzahlMonate,
                    2);

            // Kommende Fixkosten bis Periodenende

            int verbleibendeMonate = 0;

            // Counting starts at the 1st of next month, so the current month is left out. With
            // today in October and ZeitraumBis at the end of December it counts November and
            // December, giving 2. A period already over gives 0, so no future costs are added.
            var ersterMonat =
                new DateTime(
                    DateTime.Today.Year,
                    DateTime.Today.Month,
                    1);

            var aktuellerMonat =
                ersterMonat.AddMonths(1);

            while (aktuellerMonat <= kennzahlen.ZeitraumBis)
            {
                verbleibendeMonate++;
                aktuellerMonat = aktuellerMonat.AddMonths(1);
            }

            // The monthly share times the remaining months, e.g. 500.00 * 2 = 1000.00; WorstCase
            // depends on this value.
            analyse.ZukuenftigeFixkosten =
                Math.Round(
                    analyse.FixkostenProMonat *
                    verbleibendeMonate,
                    2);

            // Szenarien

            analyse.BestCase =
                analyse.Guthaben +
                analyse.OffeneForderungen;

            // Realistisch is the balance as it stands. BestCase above adds open receivables, and
            // WorstCase below subtracts the projected fixed costs.
            analyse.Realistisch =
                analyse.Guthaben;

            analyse.WorstCase =
                analyse.Guthaben -
                analyse.ZukuenftigeFixkosten;

            // Steuer

            analyse.Umsatzsteuer =
                Math.Round(
                    kennzahlen.Umsatzsteuer /
                    anzahlMonate,
                    2);

            analyse.Vorsteuer =
                Math.Round(
                    kennzahlen.Vorsteuer /
                    anzahlMonate,
                    2);

            analyse.MonatlicheZahllast =
                Math.Round(
                    kennzahlen.Zahllast /
                    anzahlMonate,
                    2);

            // Unlike the tax figures above, which become monthly averages, the recommended reserve
            // keeps its period total; MonatlicheSteuerbelastung holds its monthly share.
            analyse.EmpfohleneSteuerruecklage =
                kennzahlen.EmpfohleneSteuerruecklage;

            analyse.MonatlicheSteuerbelastung =
                Math.Round(
                    kennzahlen.EmpfohleneSteuerruecklage /
                    anzahlMonate,
                    2);

            // Grafik

            analyse.MonatsLabels =
                kennzahlen.MonatsLabels;

            analyse.EinnahmenMonate =
                kennzahlen.EinnahmenMonate;

            analyse.AusgabenMonate =
                kennzahlen.AusgabenMonate;

            analyse.GewinnMonate =
                kennzahlen.GewinnMonate;

            analyse.GuthabenMonate =
                kennzahlen.GuthabenMonate;

            // Top Ausgaben
            analyse.TopAusgabenLabels =
                kennzahlen.TopAusgabenLabels;

            analyse.TopAusgabenWerte =
                kennzahlen.TopAusgabenWerte;

            // Must run after Einnahmen and VergleichsEinnahmen are set, since the trend is
            // computed from those two.
            BerechneAnalyseTrend(analyse);

var ampelService =
    new AmpelService();

// Called last, so ErmittleStatus sees every value filled in above, the trend fields included.
analyse.FinanzStatus =
    ampelService.ErmittleStatus(analyse);

return analyse;
        }
        /// <summary>
        /// Builds the filter for the period just before the given one, of the same Zeitraum kind.
        /// It copies Jahr, Zeitraum and RuecklagenProzent and steps ZeitraumNummer back by one.
        /// </summary>
        private DashboardFilter ErstelleVergleichsFilter(
          DashboardFilter filter)
        {
            var vergleichsFilter =
                new DashboardFilter();

            vergleichsFilter.Jahr =
                filter.Jahr;

            vergleichsFilter.Zeitraum =
                filter.Zeitraum;

            vergleichsFilter.ZeitraumNummer =
                filter.ZeitraumNummer - 1;

            vergleichsFilter.RuecklagenProzent =
                filter.RuecklagenProzent;

            // Jahreswechsel

            if (vergleichsFilter.ZeitraumNummer <= 0)
            {
                // Stepping back from the first period rolls into the previous year's last one:
                // quarter 1 becomes quarter 4, month 1 becomes month 12, and half-year 1 becomes
                // half-year 2. For any other Zeitraum the year still drops by one and the number
                // keeps its decremented value.
                vergleichsFilter.Jahr--;

                if (filter.Zeitraum ==
                    DashboardZeitraum.Quartal)
                {
                    vergleichsFilter.ZeitraumNummer = 4;
                }
                else if (filter.Zeitraum ==
                    DashboardZeitraum.Monat)
                {
                    vergleichsFilter.ZeitraumNummer = 12;
                }
                else if (filter.Zeitraum ==
                    DashboardZeitraum.Halbjahr)
                {
                    vergleichsFilter.ZeitraumNummer = 2;
                }
            }

            return vergleichsFilter;
        }
        /// <summary>
        /// Sets the arrow, text, detail and brush from the relative change of Einnahmen against
        /// VergleichsEinnahmen, using ±10 percent as inclusive thresholds.
        /// </summary>
        private void BerechneAnalyseTrend(
            AnalyseKennzahlen analyse)
        {
            // With no positive comparison income there is nothing to divide by, so the neutral
            // look is shown and EinnahmenTrendProzent is left untouched.
            if (analyse.VergleichsEinnahmen <= 0)
            {
                analyse.StatusPfeil = "▶";

                analyse.StatusText =
                    "Keine Vergleichsdaten";

                analyse.StatusDetail =
                    "";

                analyse.TrendBrush =
                    System.Windows.Media.Brushes.Gold;

                return;
            }

            // The change is a fraction of the comparison income: 11000 against 10000 gives 0.10,
            // stored as 10.0 after scaling and rounding to one place.
            decimal veraenderung =

                (
                    analyse.Einnahmen -
                    analyse.VergleichsEinnahmen
                )

                /

                analyse.VergleichsEinnahmen;

            analyse.EinnahmenTrendProzent =
                Math.Round(
                    veraenderung * 100,
                    1);

            // POSITIV

            if (veraenderung >= 0.10m)
            {
                analyse.StatusPfeil = "▲";

                analyse.StatusText =
                    "Positive Entwicklung";

                // Only this branch prepends a plus, because a negative percentage already carries
                // its minus sign. The number is formatted with the current culture.
                analyse.StatusDetail =
                    "+" +
                    analyse.EinnahmenTrendProzent +
                    "%";

                analyse.TrendBrush =
                    System.Windows.Media.Brushes.LimeGreen;
            }

            // NEGATIV

            else if (veraenderung <= -0.10m)
            {
                analyse.StatusPfeil = "▼";

                analyse.StatusText =
                    "Rückläufige Entwicklung";

                analyse.StatusDetail =
                    analyse.EinnahmenTrendProzent +
                    "%";

                analyse.TrendBrush =
                    System.Windows.Media.Brushes.IndianRed;
            }

            // NEUTRAL

            else
            {
                // Changes strictly between -10 and +10 percent land here, measured before
                // rounding.
                analyse.StatusPfeil = "▶";

                analyse.StatusText =
                    "Stabile Entwicklung";

                analyse.StatusDetail =
                    analyse.EinnahmenTrendProzent +
                    "%";

                analyse.TrendBrush =
                    System.Windows.Media.Brushes.Gold;
            }
        }
    }
}
