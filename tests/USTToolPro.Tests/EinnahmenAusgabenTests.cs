/*
 * Runs the income and expense services against the new database that TestDatenbank builds before
 * each test. Each test saves two records, reads them back through Laden and checks every saved
 * field. It then updates one record and deletes the other, so Speichern, Laden, Aktualisieren and
 * Löschen must agree on the same table and order. The expense test also checks LadeOffeneAusgaben.
 */
using System;
using System.Collections.Generic;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    public class EinnahmenAusgabenTests : TestDatenbank
    {
        [Fact]
        public void Einnahmen_Speichern_LadenNeuesteZuerst_Aktualisieren_Loeschen()
        {
            EinnahmenService service = new EinnahmenService();

            service.Speichern(new Einnahme
            {
                Datum = new DateTime(2024, 3, 1), Rechnungsnummer = "R-1", Kunde = "Alpha",
                Beschreibung = "Logo", Netto = 100m, Steuersatz = 19, Umsatzsteuer = 19m,
                Brutto = 119m, Bezahlt = true, Bemerkung = "schnell"
            });
            // R-2 is both saved later and dated later than R-1, so the expected order R-2, R-1
            // holds whether Laden sorts by date or by insertion, descending in each case.
            service.Speichern(new Einnahme
            {
                Datum = new DateTime(2024, 11, 30), Rechnungsnummer = "R-2", Kunde = "Beta",
                Netto = 50m, Steuersatz = 7, Umsatzsteuer = 3.5m, Brutto = 53.5m
            });

            List<Einnahme> liste = service.Laden();
            Assert.Equal(new[] { "R-2", "R-1" }, liste.ConvertAll(e => e.Rechnungsnummer));

            Einnahme alpha = liste[1];
            Assert.Equal(new DateTime(2024, 3, 1), alpha.Datum);
            Assert.Equal("Alpha", alpha.Kunde);
            Assert.Equal("Logo", alpha.Beschreibung);
            Assert.Equal(100m, alpha.Netto);
            Assert.Equal(19, alpha.Steuersatz);
            Assert.Equal(19m, alpha.Umsatzsteuer);
            Assert.Equal(119m, alpha.Brutto);
            Assert.True(alpha.Bezahlt);
            Assert.Equal("schnell", alpha.Bemerkung);
            // R-2 never set Bezahlt, so its default false must come back unchanged.
            Assert.False(liste[0].Bezahlt);

            alpha.Kunde = "Alpha GmbH";
            alpha.Bezahlt = false;
            service.Aktualisieren(alpha);
            // Index 1 is still Alpha after the update because no date changed, so the order from
            // Laden stays the same.
            Einnahme geaendert = service.Laden()[1];
            Assert.Equal("Alpha GmbH", geaendert.Kunde);
            Assert.False(geaendert.Bezahlt);

            // The Id comes from the loaded record, because the objects passed to Speichern were
            // never given one here.
            service.Löschen(liste[0].Id);
            Assert.Equal("R-1", Assert.Single(service.Laden()).Rechnungsnummer);
        }

        [Fact]
        public void Ausgaben_Speichern_LadenNeuesteZuerst_Aktualisieren_Loeschen()
        {
            AusgabenService service = new AusgabenService();

            service.Speichern(new Ausgabe
            {
                Datum = new DateTime(2024, 2, 10), Belegnummer = "B-1", Lieferant = "Bürohaus",
                Kategorie = "Büro", Beschreibung = "Papier", Netto = 10m, Steuersatz = 19,
                Vorsteuer = 1.9m, Brutto = 11.9m, Bezahlt = true, Privat = false, Bemerkung = "bar"
            });
            service.Speichern(new Ausgabe
            {
                Datum = new DateTime(2024, 6, 1), Belegnummer = "B-2", Lieferant = "Bäcker",
                Kategorie = "Essen", Netto = 5m, Brutto = 5m, Bezahlt = false, Privat = true
            });

            List<Ausgabe> liste = service.Laden();
            Assert.Equal(new[] { "B-2", "B-1" }, liste.ConvertAll(a => a.Belegnummer));

            Ausgabe papier = liste[1];
            Assert.Equal(new DateTime(2024, 2, 10), papier.Datum);
            Assert.Equal("Bürohaus", papier.Lieferant);
            Assert.Equal("Büro", papier.Kategorie);
            Assert.Equal("Papier", papier.Beschreibung);
            Assert.Equal(10m, papier.Netto);
            Assert.Equal(19, papier.Steuersatz);
            Assert.Equal(1.9m, papier.Vorsteuer);
            Assert.Equal(11.9m, papier.Brutto);
            Assert.True(papier.Bezahlt);
            Assert.False(papier.Privat);
            Assert.Equal("bar", papier.Bemerkung);
            Assert.True(liste[0].Privat);
            // Only B-2 is unpaid, so open means Bezahlt is false; B-2 being private shows that
            // private expenses stay in this list.
            Assert.Equal("B-2", Assert.Single(service.LadeOffeneAusgaben()).Belegnummer);

            papier.Privat = true;
            // Brutto changes while Netto and Vorsteuer stay the same, so the check below shows
            // that Aktualisieren stores the values as given rather than deriving Brutto from them.
            papier.Brutto = 23.8m;
            service.Aktualisieren(papier);
            Ausgabe geaendert = service.Laden()[1];
            Assert.True(geaendert.Privat);
            Assert.Equal(23.8m, geaendert.Brutto);

            service.Löschen(liste[0].Id);
            Assert.Equal("B-1", Assert.Single(service.Laden()).Belegnummer);
        }
    }
}
