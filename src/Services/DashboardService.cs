/*
 * Computes the dashboard figures for one selected period. Berechnen turns the filter into a date
 * range, loads all income, expense and active finance-position records fresh on each call, and
 * fills a DashboardKennzahlen object through a fixed chain of steps, each reading values written
 * by earlier steps. Recurring finance positions are added on top of the paid single bookings.
 * Profit is net income minus net business expenses, and the tax reserve, balance and savings
 * suggestion are derived from that profit. Separately, it builds twelve monthly chart series for
 * the whole business year and a top-ten list of business expenses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class DashboardService
    {
        private readonly EinnahmenService _einnahmenService;
        private readonly AusgabenService _ausgabenService;
        private readonly FinanzpositionService _finanzpositionService;
        private readonly FinanzpositionBerechnungService _finanzpositionBerechnungService;

        /// <summary>
        /// Each helper service is created once here and reused by every Berechnen call.
        /// </summary>
        public DashboardService()
        {
            _einnahmenService = new EinnahmenService();
            _ausgabenService = new AusgabenService();
            _finanzpositionService = new FinanzpositionService();
            _finanzpositionBerechnungService = new FinanzpositionBerechnungService();
        }

        /// <summary>
        /// Builds the default filter from saved settings; Laden must run before the properties are
        /// read. The stored period integer is cast to DashboardZeitraum unchecked, so a value
        /// outside the enum reaches the default branch of ErmittleZeitraum and yields the full
        /// year.
        /// </summary>
        public DashboardFilter StandardFilter()
        {
            EinstellungenService einstellungenService = new EinstellungenService();
            einstellungenService.Laden();

            DashboardFilter filter = new DashboardFilter();

            filter.Jahr = einstellungenService.DashboardJahr;
            filter.Zeitraum = (DashboardZeitraum)einstellungenService.DashboardZeitraum;
            filter.ZeitraumNummer = einstellungenService.DashboardZeitraumNummer;

            filter.RuecklagenProzent = einstellungenService.RuecklagenProzent;

            return filter;
        }

        public DashboardKennzahlen Berechnen(DashboardFilter filter)
        {
            DateTime von;
            DateTime bis;

            // von is the first day of the period at midnight and bis its last day, cut back to the
            // current moment when the year is the current one.
            ErmittleZeitraum(filter.Jahr, filter.Zeitraum, filter.ZeitraumNummer, out von, out bis);

            // All records are loaded in full and filtered in memory by each step; nothing is
            // cached between calls.
            List<Einnahme> einnahmen = _einnahmenService.Laden();
            List<Ausgabe> ausgaben = _ausgabenService.Laden();
            List<Finanzposition> finanzpositionen = _finanzpositionService.LadeAktive();

            DashboardKennzahlen k = new DashboardKennzahlen();

            k.Geschaeftsjahr = filter.Jahr;
            k.Zeitraum = filter.Zeitraum;
            k.ZeitraumVon = von;
            k.ZeitraumBis = bis;
            k.RuecklagenProzent = filter.RuecklagenProzent;

            // The order matters: this step must run first because the income, expense and tax
            // steps add the fixed-position values it stores in k. BerechneGewinn needs the net
            // totals, BerechneSteuern uses Gewinn for the reserve, and BerechneGuthaben needs the
            // reserve and the private expense totals.
            BerechneFinanzpositionen(k, finanzpositionen, von, bis);
            BerechneEinnahmen(k, einnahmen, von, bis);
            BerechneAusgaben(k, ausgaben, von, bis);
            BerechneGewinn(k);
            BerechneSteuern(k, einnahmen, ausgaben, von, bis);
            BerechneGuthaben(k, finanzpositionen, von, bis);
            BerechneOffeneHonorare(k, einnahmen, von, bis);
            BerechneDiagrammdaten(k, einnahmen, ausgaben, finanzpositionen);

            return k;
        }

        private void BerechneFinanzpositionen(DashboardKennzahlen k, List<Finanzposition> finanzpositionen, DateTime von, DateTime bis)
        {
            // Only period totals of the fixed positions are copied here; later steps combine them
            // with the variable bookings.
            FinanzpositionMonatswerte werte = _finanzpositionBerechnungService.BerechneZeitraumwerte(finanzpositionen, von, bis);

            k.GeschaeftlicheFixEinnahmen = werte.GeschaeftlicheFixEinnahmen;
            k.PrivateFixEinnahmen = werte.PrivateFixEinnahmen;
            k.GeschaeftlicheFixkosten = werte.GeschaeftlicheFixkosten;
            k.PrivateFixkosten = werte.PrivateFixkosten;
            k.GeschaeftlicheFixEinnahmenNetto = werte.GeschaeftlicheFixEinnahmenNetto;
            k.GeschaeftlicheFixEinnahmenUmsatzsteuer = werte.GeschaeftlicheFixEinnahmenUmsatzsteuer;
            k.GeschaeftlicheFixkostenNetto = werte.GeschaeftlicheFixkostenNetto;
            k.GeschaeftlicheFixkostenVorsteuer = werte.GeschaeftlicheFixkostenVorsteuer;
        }

        private void BerechneEinnahmen(
            DashboardKennzahlen k,
            List<Einnahme> einnahmen,
            DateTime von,
            DateTime bis)
        {
            // Only paid income counts, and both bounds are inclusive; Einnahme dates loaded from
            // yyyy-MM-dd text sit at midnight, so a booking on the last day still falls on or
            // before bis.
            List<Einnahme> gefilterte = einnahmen
                .Where(x => x.Bezahlt && x.Datum >= von && x.Datum <= bis)
                .ToList();

            k.Einnahmen = gefilterte.Sum(x => x.Brutto) + k.GeschaeftlicheFixEinnahmen;
            k.EinnahmenNetto = gefilterte.Sum(x => x.Netto) + k.GeschaeftlicheFixEinnahmenNetto;
            // The count covers only the single bookings, not the fixed positions.
            k.EinnahmenAnzahl = gefilterte.Count();
        }

        private void BerechneAusgaben(
            DashboardKennzahlen k,
            List<Ausgabe> ausgaben,
            DateTime von,
            DateTime bis)
        {
            List<Ausgabe> gefilterte = ausgaben
                .Where(x => x.Bezahlt && x.Datum >= von && x.Datum <= bis)
                .ToList();

            // Business expenses are the paid, non-private bookings plus the business fixed costs;
            // private ones are summed separately for the balance.
            k.GeschaeftlicheAusgaben =
                gefilterte.Where(x => !x.Privat)
                          .Sum(x => x.Brutto) + k.GeschaeftlicheFixkosten;

            k.GeschaeftlicheAusgabenNetto =
                gefilterte.Where(x => !x.Privat)
                          .Sum(x => x.Netto) + k.GeschaeftlicheFixkostenNetto;

            k.PrivateAusgaben =
                gefilterte.Where(x => x.Privat)
                          .Sum(x => x.Brutto) + k.PrivateFixkosten;

            // Like the income count, this counts only non-private single bookings.
            k.AusgabenAnzahl = gefilterte.Count(x => !x.Privat);
        }

        private void BerechneGewinn(DashboardKennzahlen k)
        {
            // Profit uses net amounts on both sides, so VAT does not enter it; net income 5000 and
            // net business expenses 2000 give Gewinn 3000.
            k.Gewinn = k.EinnahmenNetto - k.GeschaeftlicheAusgabenNetto;
        }

        private void BerechneSteuern(
            DashboardKennzahlen k,
            List<Einnahme> einnahmen,
            List<Ausgabe> ausgaben,
            DateTime von,
            DateTime bis)
        {
            // Repeats the filters of BerechneEinnahmen and BerechneAusgaben so the tax figures
            // cover the same bookings.
            List<Einnahme> einnahmenGefiltert = einnahmen
                .Where(x => x.Bezahlt && x.Datum >= von && x.Datum <= bis)
                .ToList();

            List<Ausgabe> ausgabenGefiltert = ausgaben
                .Where(x => x.Bezahlt && !x.Privat && x.Datum >= von && x.Datum <= bis)
                .ToList();

            k.Umsatzsteuer = einnahmenGefiltert.Sum(x => x.Umsatzsteuer) + k.GeschaeftlicheFixEinnahmenUmsatzsteuer;
            k.Vorsteuer = ausgabenGefiltert.Sum(x => x.Vorsteuer) + k.GeschaeftlicheFixkostenVorsteuer;
            // A positive Zahllast means more VAT collected than input tax paid; for example 950
            // minus 300 gives 650.
            k.Zahllast = k.Umsatzsteuer - k.Vorsteuer;

            // The reserve is a percentage of profit rounded to cents: Gewinn 3000 at 30 percent
            // gives 900.00. A negative profit gives a negative value here.
            k.EmpfohleneSteuerruecklage =
                Math.Round(k.Gewinn * k.RuecklagenProzent / 100m, 2);
        }

        private void BerechneGuthaben(
            DashboardKennzahlen k,
            List<Finanzposition> finanzpositionen,
            DateTime von,
            DateTime bis)
        {
            DateTime heute = DateTime.Today;

            DateTime pruefDatum;

            // Chooses the date up to which private fixed costs count as due: the period end for a
            // past period, the day before the start for a period lying entirely after today,
            // otherwise today.
            if (bis < heute)
            {
                pruefDatum = bis;
            }
            else if (von > heute)
            {
                pruefDatum = von.AddDays(-1);
            }
            else
            {
                pruefDatum = heute;
            }

            decimal faelligePrivateFixkosten =
                _finanzpositionBerechnungService.BerechneFaelligePrivateFixkosten(finanzpositionen, pruefDatum);

            // Removes the fixed part from the period's private expenses, because fixed costs are
            // charged below only as far as they are due by pruefDatum, not for the whole period.
            decimal privateVariableAusgaben = k.PrivateAusgaben - k.PrivateFixkosten;

            // Example: Gewinn 3000, reserve 900, variable private expenses 400, due private fixed
            // costs 800 and private fixed income 100 give Guthaben 1000.
            k.Guthaben =
                k.Gewinn
                - k.EmpfohleneSteuerruecklage
                - privateVariableAusgaben
                - faelligePrivateFixkosten
                + k.PrivateFixEinnahmen;

            // Suggests saving 12 percent of a positive balance, rounded to cents; 1000 gives
            // 120.00, and a zero or negative balance gives 0.
            k.EmpfohleneSparbeitraege =
                k.Guthaben > 0 ? Math.Round(k.Guthaben * 0.12m, 2) : 0;
        }

        private void BerechneOffeneHonorare(
            DashboardKennzahlen k,
            List<Einnahme> einnahmen,
            DateTime von,
            DateTime bis)
        {
            // Unpaid income in the period, counted and summed gross; fixed positions are not
            // included.
            List<Einnahme> gefilterte = einnahmen
                .Where(x => !x.Bezahlt && x.Datum >= von && x.Datum <= bis)
                .ToList();

            k.OffeneHonorareAnzahl = gefilterte.Count();
            k.OffeneHonorare = gefilterte.Sum(x => x.Brutto);
        }

        private void BerechneDiagrammdaten(
            DashboardKennzahlen k,
            List<Einnahme> einnahmen,
            List<Ausgabe> ausgaben,
            List<Finanzposition> finanzpositionen)
        {
            // The chart series always cover the twelve months of the business year, whatever
            // period the filter selects.
            k.MonatsLabels = new string[12];
            k.EinnahmenMonate = new decimal[12];
            k.AusgabenMonate = new decimal[12];
            k.GewinnMonate = new decimal[12];
            k.GuthabenMonate = new decimal[12];

            DateTime heute = DateTime.Today;

            for (int monat = 1; monat <= 12; monat++)
            {
                DateTime monatVon = new DateTime(k.Geschaeftsjahr, monat, 1);
                // Last day of the month: 1 March plus one month minus one day is 31 March, and in
                // a leap year February ends on the 29th.
                DateTime monatBis = monatVon.AddMonths(1).AddDays(-1);

                // The month abbreviation comes from the current culture's date formatting.
                k.MonatsLabels[monat - 1] = monatVon.ToString("MMM");

                // In the current year, months that start after today stay at zero in every series.
                if (k.Geschaeftsjahr == heute.Year && monatVon > heute)
                {
                    k.EinnahmenMonate[monat - 1] = 0;
                    k.AusgabenMonate[monat - 1] = 0;
                    k.GewinnMonate[monat - 1] = 0;
                    k.GuthabenMonate[monat - 1] = 0;

                    continue;
                }

                // The running month is cut to today, so fixed positions are only counted up to
                // now.
                if (k.Geschaeftsjahr == heute.Year && monatBis > heute)
                {
                    monatBis = heute;
                }

                FinanzpositionMonatswerte finanzMonat =
                    _finanzpositionBerechnungService.BerechneMonatswerte(finanzpositionen, monatVon, monatBis);

                decimal einnahmenMonat =
                    einnahmen
                        .Where(x => x.Bezahlt && x.Datum >= monatVon && x.Datum <= monatBis)
                        .Sum(x => x.Brutto) + finanzMonat.GeschaeftlicheFixEinnahmen;

                decimal ausgabenMonat =
                    ausgaben
                        .Where(x => x.Bezahlt && !x.Privat && x.Datum >= monatVon && x.Datum <= monatBis)
                        .Sum(x => x.Brutto) + finanzMonat.GeschaeftlicheFixkosten;

                // Net income minus net business expenses for the month, the same profit rule
                // BerechneGewinn applies to the period.
                decimal gewinnMonat =
                    einnahmen
                        .Where(x => x.Bezahlt && x.Datum >= monatVon && x.Datum <= monatBis)
                        .Sum(x => x.Netto) + finanzMonat.GeschaeftlicheFixEinnahmenNetto
                        - (ausgaben
                            .Where(x => x.Bezahlt && !x.Privat && x.Datum >= monatVon && x.Datum <= monatBis)
                            .Sum(x => x.Netto) + finanzMonat.GeschaeftlicheFixkostenNetto);

                // Each month's reserve is rounded separately, so the twelve values need not add up
                // to a reserve computed over the year.
                decimal steuerruecklage =
                    Math.Round(gewinnMonat * k.RuecklagenProzent / 100m, 2);

                decimal privateAusgabenMonat =
                    ausgaben
                        .Where(x => x.Bezahlt && x.Privat && x.Datum >= monatVon && x.Datum <= monatBis)
                        .Sum(x => x.Brutto);

                // Here the month subtracts the private fixed costs that BerechneMonatswerte
                // returns, rather than calling BerechneFaelligePrivateFixkosten with a check date
                // as BerechneGuthaben does.
                decimal guthabenMonat =
                    gewinnMonat
                    - steuerruecklage
                    - privateAusgabenMonat
                    - finanzMonat.PrivateFixkosten
                    + finanzMonat.PrivateFixEinnahmen;

                k.EinnahmenMonate[monat - 1] = einnahmenMonat;
                k.AusgabenMonate[monat - 1] = ausgabenMonat;
                k.GewinnMonate[monat - 1] = gewinnMonat;
                k.GuthabenMonate[monat - 1] = guthabenMonat;
            }

            // The top list uses the selected period, not the chart year: the ten largest paid
            // business expenses by gross amount, or fewer if fewer exist.
            List<Ausgabe> topAusgaben = ausgaben
                .Where(x => x.Bezahlt && !x.Privat && x.Datum >= k.ZeitraumVon && x.Datum <= k.ZeitraumBis)
                .OrderByDescending(x => x.Brutto)
                .Take(10)
                .ToList();

            // A label falls back to the description when the supplier is empty or whitespace; both
            // arrays keep the same order.
            k.TopAusgabenLabels = topAusgaben
                .Select(x => string.IsNullOrWhiteSpace(x.Lieferant) ? x.Beschreibung : x.Lieferant)
                .ToArray();

            k.TopAusgabenWerte = topAusgaben
                .Select(x => x.Brutto)
                .ToArray();
        }

        /// <summary>
        /// Example: Quartal 3 gives start month (3-1)*3+1 = 7, so 1 July to 30 September. Halbjahr
        /// treats any number other than 1 as the second half. For Monat and Quartal, a number that
        /// leads to a month outside 1 to 12 makes the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void ErmittleZeitraum(
            int jahr,
            DashboardZeitraum zeitraum,
            int nummer,
            out DateTime von,
            out DateTime bis)
        {
            switch (zeitraum)
            {
                case DashboardZeitraum.Monat:

                    von = new DateTime(jahr, nummer, 1);
                    bis = von.AddMonths(1).AddDays(-1);

                    break;

                case DashboardZeitraum.Quartal:

                    int startMonatQ = ((nummer - 1) * 3) + 1;

                    von = new DateTime(jahr, startMonatQ, 1);
                    bis = von.AddMonths(3).AddDays(-1);

                    break;

                case DashboardZeitraum.Halbjahr:

                    int startMonatHj;

                    if (nummer == 1)
                    {
                        startMonatHj = 1;
                    }
                    else
                    {
                        startMonatHj = 7;
                    }

                    von = new DateTime(jahr, startMonatHj, 1);
                    bis = von.AddMonths(6).AddDays(-1);

                    break;

                // Any other period value uses the whole calendar year.
                default:

                    von = new DateTime(jahr, 1, 1);
                    bis = new DateTime(jahr, 12, 31);

                    break;
            }

            bis = BegrenzeAufHeute(jahr, bis);
        }

        /// <summary>
        /// Only in the current year is an end later than now replaced by the current date and time,
        /// so bis can carry a time of day; for other years it is returned unchanged.
        /// </summary>
        private DateTime BegrenzeAufHeute(int jahr, DateTime bis)
        {
            if (jahr == DateTime.Now.Year && bis > DateTime.Now)
            {
                return DateTime.Now;
            }

            return bis;
        }
    }
}
