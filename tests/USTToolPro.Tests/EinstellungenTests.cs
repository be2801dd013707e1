/*
 * Checks that EinstellungenService writes dashboard, reserve and import and export status values
 * that a second, new instance reads back with Laden, so the values must come from the database and
 * not from the writing instance. A stored zero year or reserve percent loads as the current year
 * and 40, while a zero period stays zero.
 */
using System;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    public class EinstellungenTests : TestDatenbank
    {
        [Fact]
        public void Speichern_KommtBeimLadenZurueck()
        {
            EinstellungenService service = new EinstellungenService();
            service.SpeichernDashboard(2023, 1, 2);
            service.SpeichernRuecklagenProzent(30);
            service.SpeichernImportStatus("01.02.2024 10:00 Uhr", "Import ok");
            service.SpeichernExportStatus("02.02.2024 11:00 Uhr", "Export ok");

            EinstellungenService geladen = new EinstellungenService();
            geladen.Laden();

            Assert.Equal(2023, geladen.DashboardJahr);
            Assert.Equal(1, geladen.DashboardZeitraum);
            Assert.Equal(2, geladen.DashboardZeitraumNummer);
            Assert.Equal(30, geladen.RuecklagenProzent);
            Assert.Equal("01.02.2024 10:00 Uhr", geladen.LetzterImportZeitpunkt);
            Assert.Equal("Import ok", geladen.LetzterImportStatus);
            Assert.Equal("02.02.2024 11:00 Uhr", geladen.LetzterExportZeitpunkt);
            Assert.Equal("Export ok", geladen.LetzterExportStatus);
        }

        [Fact]
        public void GespeicherteNull_LaedtAlsStandardwert()
        {
            EinstellungenService service = new EinstellungenService();
            service.SpeichernDashboard(0, 0, 5);
            service.SpeichernRuecklagenProzent(0);

            EinstellungenService geladen = new EinstellungenService();
            geladen.Laden();

            // The 0 saved for the year and for the percent come back as defaults, but
            // DashboardZeitraum 0 is kept as it is, so only some fields treat zero as unset.
            Assert.Equal(DateTime.Now.Year, geladen.DashboardJahr);
            Assert.Equal(40, geladen.RuecklagenProzent);
            Assert.Equal(0, geladen.DashboardZeitraum);
            Assert.Equal(5, geladen.DashboardZeitraumNummer);
        }
    }
}
