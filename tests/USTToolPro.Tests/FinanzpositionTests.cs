/*
 * Round-trips every field of Finanzposition through FinanzpositionService on the new database from
 * TestDatenbank. It then checks that LadeAktive follows the Aktiv flag and that Aktualisieren and
 * Löschen act on the record with the loaded Id.
 */
using System;
using System.Collections.Generic;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    public class FinanzpositionTests : TestDatenbank
    {
        [Fact]
        public void Speichern_Laden_Aktualisieren_Loeschen_BehaeltJedesFeld()
        {
            FinanzpositionService service = new FinanzpositionService();

            service.Speichern(new Finanzposition
            {
                Bezeichnung = "Honorar Pauschale",
                Betrag = 1190.5m,
                MwStSatz = 19,
                IstEinnahme = true,
                Privat = false,
                Aktiv = true,
                StartDatum = new DateTime(2024, 3, 15),
                Intervall = IntervallTyp.Quartalsweise,
                Abrechnungstag = 15
            });
            service.Speichern(new Finanzposition
            {
                Bezeichnung = "Fitness",
                Betrag = 39.9m,
                MwStSatz = 0,
                IstEinnahme = false,
                Privat = true,
                Aktiv = false,
                StartDatum = new DateTime(2023, 1, 1),
                Intervall = IntervallTyp.Jaehrlich,
                Abrechnungstag = 31
            });

            // Honorar, saved first and with the later start date, is expected at index 0. Fitness
            // is expected at index 1, and is still there after its update.
            List<Finanzposition> alle = service.Laden();
            Assert.Equal(2, alle.Count);

            Finanzposition honorar = alle[0];
            Assert.Equal("Honorar Pauschale", honorar.Bezeichnung);
            // The decimal 1190.5 must come back exactly after storage.
            Assert.Equal(1190.5m, honorar.Betrag);
            Assert.Equal(19, honorar.MwStSatz);
            Assert.True(honorar.IstEinnahme);
            Assert.False(honorar.Privat);
            Assert.True(honorar.Aktiv);
            Assert.Equal(new DateTime(2024, 3, 15), honorar.StartDatum);
            Assert.Equal(IntervallTyp.Quartalsweise, honorar.Intervall);
            Assert.Equal(15, honorar.Abrechnungstag);

            Finanzposition fitness = alle[1];
            Assert.False(fitness.IstEinnahme);
            Assert.True(fitness.Privat);
            Assert.False(fitness.Aktiv);
            Assert.Equal(IntervallTyp.Jaehrlich, fitness.Intervall);

            // Fitness is saved inactive, so only Honorar is returned here.
            Assert.Equal("Honorar Pauschale", Assert.Single(service.LadeAktive()).Bezeichnung);

            fitness.Aktiv = true;
            fitness.Betrag = 45m;
            fitness.Intervall = IntervallTyp.Halbjaehrlich;
            // Aktiv, Betrag and Intervall change together, so one Aktualisieren call must write
            // all three; the count of two below proves the Aktiv change.
            service.Aktualisieren(fitness);

            Assert.Equal(2, service.LadeAktive().Count);
            Finanzposition geaendert = service.Laden()[1];
            Assert.Equal(45m, geaendert.Betrag);
            Assert.Equal(IntervallTyp.Halbjaehrlich, geaendert.Intervall);

            // The Id comes from the loaded object, not from the one passed to Speichern.
            service.Löschen(honorar.Id);

            Assert.Equal("Fitness", Assert.Single(service.Laden()).Bezeichnung);
        }
    }
}
