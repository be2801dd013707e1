/*
 * Round-trip tests for the CSV path. Rows are stored through EinnahmenService and AusgabenService,
 * written out with ExportService and read back with ImportService, which must restore every field.
 * xUnit creates a new instance for each test, so the constructor stores two incomes and one
 * expense before every test. Switching CurrentCulture to de-DE makes the export write comma
 * decimals, which the import must turn back. Dispose restores the former culture so that later
 * tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    /// <summary>
    /// ExportService writes amounts in the current culture, so these tests run under de-DE, as
    /// the program does for its users.
    /// </summary>
    public class CsvTests : TestDatenbank, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the culture before
        /// it is switched.
        /// </summary>
        private readonly CultureInfo _kultur = CultureInfo.CurrentCulture;
        /// <summary>
        /// Every test in this class writes to and reads from this one path inside the inherited
        /// DatenOrdner.
        /// </summary>
        private readonly string _datei = Path.Combine(DatenOrdner, "export.csv");

        public CsvTests()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            EinnahmenService einnahmen = new EinnahmenService();
            // R-2 is stored first although its date is later. The assertions below expect it as
            // importiert[0], which is the storage order, not the date order.
            einnahmen.Speichern(new Einnahme
            {
                Datum = new DateTime(2024, 5, 3), Rechnungsnummer = "R-2", Kunde = "Beta AG",
                Brutto = 107m, Netto = 100m, Umsatzsteuer = 7m, Steuersatz = 7, Bezahlt = false
            });
            einnahmen.Speichern(new Einnahme
            {
                Datum = new DateTime(2024, 4, 1), Rechnungsnummer = "R-1", Kunde = "Alpha GmbH",
                Brutto = 1190m, Netto = 1000m, Umsatzsteuer = 190m, Steuersatz = 19, Bezahlt = true
            });

            // Privat and Bemerkung are set so that the expense tests also cover the columns that
            // only the expense layout has.
            new AusgabenService().Speichern(new Ausgabe
            {
                Datum = new DateTime(2024, 4, 20), Belegnummer = "B-7", Lieferant = "Bürohaus",
                Kategorie = "Büro", Beschreibung = "Papier", Brutto = 59.5m, Netto = 50m,
                Vorsteuer = 9.5m, Steuersatz = 19, Bezahlt = true, Privat = true, Bemerkung = "bar"
            });
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _kultur;
        }

        [Fact]
        public void Einnahmen_BruttoExport_KommenBeimImportZurueck()
        {
            new ExportService().ExportiereEinnahmen(_datei, false);

            // The flag matches the export. A gross import looks for a Brutto column, which is why
            // this file was exported as gross.
            List<Einnahme> importiert = new ImportService().ImportiereEinnahmen(_datei, false);

            Assert.Equal(2, importiert.Count);
            Einnahme beta = importiert[0];
            Assert.Equal(new DateTime(2024, 5, 3), beta.Datum);
            Assert.Equal("R-2", beta.Rechnungsnummer);
            Assert.Equal("Beta AG", beta.Kunde);
            Assert.Equal(107m, beta.Brutto);
            Assert.Equal(100m, beta.Netto);
            Assert.Equal(7m, beta.Umsatzsteuer);
            Assert.Equal(7, beta.Steuersatz);
            Assert.False(beta.Bezahlt);
            Assert.True(importiert[1].Bezahlt);
            // R-1's net value is computed back from its gross amount: 1190 / (1 + 19/100) = 1000.
            Assert.Equal(1000m, importiert[1].Netto);
        }

        [Fact]
        public void Einnahmen_NettoExport_LeitetBruttoUndSteuerAb()
        {
            new ExportService().ExportiereEinnahmen(_datei, true);

            List<Einnahme> importiert = new ImportService().ImportiereEinnahmen(_datei, true);

            // The net import derives the other values: gross is 1000 × 1.19 = 1190, and the VAT is
            // 1190 − 1000 = 190.
            Einnahme alpha = importiert[1];
            Assert.Equal(1000m, alpha.Netto);
            Assert.Equal(1190m, alpha.Brutto);
            Assert.Equal(190m, alpha.Umsatzsteuer);
        }

        [Fact]
        public void Ausgaben_Export_KommenBeimImportZurueck()
        {
            new ExportService().ExportiereAusgaben(_datei, false);

            Ausgabe a = Assert.Single(new ImportService().ImportiereAusgaben(_datei, false));

            Assert.Equal(new DateTime(2024, 4, 20), a.Datum);
            Assert.Equal("B-7", a.Belegnummer);
            Assert.Equal("Bürohaus", a.Lieferant);
            Assert.Equal("Büro", a.Kategorie);
            Assert.Equal("Papier", a.Beschreibung);
            Assert.Equal(59.5m, a.Brutto);
            Assert.Equal(50m, a.Netto);
            Assert.Equal(9.5m, a.Vorsteuer);
            Assert.Equal(19, a.Steuersatz);
            Assert.True(a.Bezahlt);
            Assert.True(a.Privat);
            Assert.Equal("bar", a.Bemerkung);

            // The gross export file is read again with the net flag, which requires a Netto column
            // in it. The result must agree: 50 × 1.19 = 59.5.
            Ausgabe netto = Assert.Single(new ImportService().ImportiereAusgaben(_datei, true));
            Assert.Equal(50m, netto.Netto);
            Assert.Equal(59.5m, netto.Brutto);
        }

        [Fact]
        public void Ausgaben_TextMitSemikolonAnfuehrungszeichenUndZeilenumbruch_BleibtEinFeld()
        {
            // A semicolon, a quoted word and a CRLF line break each need quoting in the file. Each
            // must come back inside its own field.
            new AusgabenService().Speichern(new Ausgabe
            {
                Datum = new DateTime(2024, 3, 1), Belegnummer = "B-8", Lieferant = "Meier; Söhne",
                Kategorie = "Büro", Beschreibung = "Toner \"XL\"", Brutto = 119m, Netto = 100m,
                Vorsteuer = 19m, Steuersatz = 19, Bezahlt = false, Bemerkung = "Teil 1\r\nTeil 2"
            });

            new ExportService().ExportiereAusgaben(_datei, false);

            List<Ausgabe> importiert = new ImportService().ImportiereAusgaben(_datei, false);

            // Exactly two entries show that the line break inside Bemerkung did not split the
            // record.
            Assert.Equal(2, importiert.Count);
            Ausgabe a = importiert[1];
            Assert.Equal("Meier; Söhne", a.Lieferant);
            Assert.Equal("Toner \"XL\"", a.Beschreibung);
            Assert.Equal(119m, a.Brutto);
            Assert.Equal("Teil 1\r\nTeil 2", a.Bemerkung);
        }

        [Fact]
        public void FehlendeSpalteOderUngueltigerWert_NenntSieInDerMeldung()
        {
            // The net export lacks a Brutto column, so the gross import below must fail and name
            // that column.
            new ExportService().ExportiereEinnahmen(_datei, true);

            Exception fehlt = Assert.ThrowsAny<Exception>(
                () => new ImportService().ImportiereEinnahmen(_datei, false));
            Assert.Contains("Brutto", fehlt.Message);

            // This file has a valid header and one data line whose Bezahlt value is not a boolean
            // word. The error message must quote both the column and the value.
            File.WriteAllText(_datei, "Datum;Rechnung;Auftraggeber;Netto;Steuersatz;Bezahlt\n" +
                                      "01.04.2024;R-1;Alpha;100;19;vielleicht\n");

            Exception ungueltig = Assert.ThrowsAny<Exception>(
                () => new ImportService().ImportiereEinnahmen(_datei, true));
            Assert.Contains("Bezahlt", ungueltig.Message);
            Assert.Contains("vielleicht", ungueltig.Message);
        }
    }
}
