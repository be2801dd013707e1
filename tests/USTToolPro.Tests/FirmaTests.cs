/*
 * Saves company data through FirmaService and reads each column back with raw SQL. This shows that
 * the data lands in the Einstellungen row with Id 1 that startup already created, not in a new
 * row.
 */
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    public class FirmaTests : TestDatenbank
    {
        [Fact]
        public void Speichern_SchreibtFirmendatenInEinstellungenZeileEins()
        {
            new FirmaService().Speichern(new Firma
            {
                Firmenname = "Muster Design",
                Strasse = "Hauptstraße 1",
                PLZ = "10115",
                Ort = "Berlin",
                Steuernummer = "12/345/67890",
                UStIdNr = "DE123456789"
            });

            Assert.Equal("Muster Design", Wert("SELECT Firmenname FROM Einstellungen WHERE Id=1"));
            Assert.Equal("Hauptstraße 1", Wert("SELECT Strasse FROM Einstellungen WHERE Id=1"));
            Assert.Equal("10115", Wert("SELECT PLZ FROM Einstellungen WHERE Id=1"));
            Assert.Equal("Berlin", Wert("SELECT Ort FROM Einstellungen WHERE Id=1"));
            Assert.Equal("12/345/67890", Wert("SELECT Steuernummer FROM Einstellungen WHERE Id=1"));
            Assert.Equal("DE123456789", Wert("SELECT UStIdNr FROM Einstellungen WHERE Id=1"));
            // COUNT(*) comes back boxed as a long, so the expected value must be 1L for
            // Assert.Equal to match.
            Assert.Equal(1L, Wert("SELECT COUNT(*) FROM Einstellungen"));
        }
    }
}
