/*
 * Checks DashboardService.Berechnen against hand-summed figures, and StandardFilter against the
 * saved settings. The helpers store every entry at a rate of 19 with the VAT taken as gross minus
 * net, so each amount pair fixes its tax. Position stores recurring positions that start on 1
 * January 2024 and leaves their other settings at their defaults.
 */
using System;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    /// <summary>
    /// The periods lie in 2024, so today's date does not cut them.
    /// </summary>
    public class DashboardTests : TestDatenbank
    {
        /// <summary>
        /// Datum is parsed from ISO text such as "2024-04-10". Umsatzsteuer follows from the
        /// amounts; for example, 1190 − 1000 = 190.
        /// </summary>
        private static void Einnahme(string datum, decimal brutto, decimal netto, bool bezahlt)
        {
            new EinnahmenService().Speichern(new Einnahme
            {
                Datum = DateTime.Parse(datum), Netto = netto, Brutto = brutto,
                Umsatzsteuer = brutto - netto, Steuersatz = 19, Bezahlt = bezahlt
            });
        }

        private static void Ausgabe(string datum, decimal brutto, decimal netto, bool bezahlt,
            bool privat, string lieferant = "", string beschreibung = "")
        {
            new AusgabenService().Speichern(new Ausgabe
            {
                Datum = DateTime.Parse(datum), Netto = netto, Brutto = brutto,
                Vorsteuer = brutto - netto, Steuersatz = 19, Bezahlt = bezahlt, Privat = privat,
                Lieferant = lieferant, Beschreibung = beschreibung
            });
        }

        private static void Position(decimal betrag, bool einnahme, bool privat, int mwSt)
        {
            new FinanzpositionService().Speichern(new Finanzposition
            {
                Bezeichnung = "Position", Betrag = betrag, IstEinnahme = einnahme,
                Privat = privat, MwStSatz = mwSt, StartDatum = new DateTime(2024, 1, 1)
            });
        }

        [Fact]
        public void Berechnen_Quartal_ErgibtDieKennzahlen()
        {
            // Q2 2024 runs from April to June, so the income of 2024-07-01 falls outside the
            // period and is excluded from every figure.
            Einnahme("2024-04-10", 1190m, 1000m, true);
            Einnahme("2024-05-15", 535m, 500m, true);
            Einnahme("2024-06-01", 238m, 200m, false);
            Einnahme("2024-07-01", 1000m, 1000m, true);
            Ausgabe("2024-04-20", 119m, 100m, true, false, lieferant: "Büro");
            Ausgabe("2024-06-10", 238m, 200m, true, false, beschreibung: "Laptop");
            Ausgabe("2024-05-05", 300m, 300m, true, true);
            Ausgabe("2024-05-20", 500m, 500m, false, false);
            Position(119m, true, false, 19);
            Position(59.5m, false, false, 19);
            Position(100m, false, true, 0);
            Position(200m, true, true, 0);

            DashboardKennzahlen k = new DashboardService().Berechnen(new DashboardFilter
            {
                Jahr = 2024, Zeitraum = DashboardZeitraum.Quartal, ZeitraumNummer = 2,
                RuecklagenProzent = 40
            });

            // Only paid incomes count, plus the business income position three times in the
            // quarter. Gross is 1190 + 535 + 3 × 119 = 2082, and net is 1000 + 500 + 3 × 100 =
            // 1800.
            Assert.Equal(2082m, k.Einnahmen);
            Assert.Equal(1800m, k.EinnahmenNetto);
            // Paid business expenses plus the business expense position three times give 119 + 238
            // + 3 × 59.5 = 535.5 gross and 100 + 200 + 3 × 50 = 450 net. The unpaid 500 and the
            // private 300 are left out.
            Assert.Equal(535.5m, k.GeschaeftlicheAusgaben);
            Assert.Equal(450m, k.GeschaeftlicheAusgabenNetto);
            // The private one-off 300 plus the private position three times, 3 × 100, gives 600.
            Assert.Equal(600m, k.PrivateAusgaben);
            // Net income minus net business expenses gives the profit, 1800 − 450 = 1350. Forty
            // percent of that is the reserve of 540.
            Assert.Equal(1350m, k.Gewinn);
            // The VAT is 190 + 35 + 3 × 19 = 282 and the input tax is 19 + 38 + 3 × 9.5 = 85.5.
            // Their difference, 196.5, is the payable amount.
            Assert.Equal(282m, k.Umsatzsteuer);
            Assert.Equal(85.5m, k.Vorsteuer);
            Assert.Equal(196.5m, k.Zahllast);
            Assert.Equal(540m, k.EmpfohleneSteuerruecklage);
            // Private fixed costs are due from their start in January up to 30 June: 6 x 100.
            Assert.Equal(510m, k.Guthaben);
            Assert.Equal(61.2m, k.EmpfohleneSparbeitraege);
            // Only the unpaid income of the quarter is open: a single entry of 238.
            Assert.Equal(238m, k.OffeneHonorare);
            Assert.Equal(1, k.OffeneHonorareAnzahl);
            // The two paid business expenses appear in descending gross order. Each is labelled by
            // whichever text was filled in, Lieferant or Beschreibung.
            Assert.Equal(new[] { "Laptop", "Büro" }, k.TopAusgabenLabels);
            Assert.Equal(new[] { 238m, 119m }, k.TopAusgabenWerte);
        }

        [Fact]
        public void StandardFilter_NimmtDenGespeichertenFilter()
        {
            EinstellungenService einstellungen = new EinstellungenService();
            // Saves year 2023, period type 2 and period number 2. The assertions show that type 2
            // is read back as DashboardZeitraum.Halbjahr.
            einstellungen.SpeichernDashboard(2023, 2, 2);
            einstellungen.SpeichernRuecklagenProzent(35);

            DashboardFilter filter = new DashboardService().StandardFilter();

            Assert.Equal(2023, filter.Jahr);
            Assert.Equal(DashboardZeitraum.Halbjahr, filter.Zeitraum);
            Assert.Equal(2, filter.ZeitraumNummer);
            Assert.Equal(35, filter.RuecklagenProzent);
        }

        /// <summary>
        /// Berechnen computes the period bounds even on an empty database. February 2024 ends on
        /// the 29th because 2024 is a leap year, Q3 runs from July to September, and H1 from
        /// January to June.
        /// </summary>
        [Theory]
        [InlineData(DashboardZeitraum.Monat, 2, "2024-02-01", "2024-02-29")]
        [InlineData(DashboardZeitraum.Quartal, 3, "2024-07-01", "2024-09-30")]
        [InlineData(DashboardZeitraum.Halbjahr, 1, "2024-01-01", "2024-06-30")]
        public void Berechnen_ZeitraumGrenzen(DashboardZeitraum zeitraum, int nummer, string von, string bis)
        {
            DashboardKennzahlen k = new DashboardService().Berechnen(new DashboardFilter
            {
                Jahr = 2024, Zeitraum = zeitraum, ZeitraumNummer = nummer
            });

            Assert.Equal(DateTime.Parse(von), k.ZeitraumVon);
            Assert.Equal(DateTime.Parse(bis), k.ZeitraumBis);
        }
    }
}
