/*
 * Checks how the database is created and upgraded at startup. The first test looks at the file
 * that TestDatenbank's setup leaves. The second replaces that file with tables that have fewer
 * columns, reruns SQLiteInitializer, and checks that the old rows survive and that the new fields
 * and settings load with their defaults.
 */
using System;
using System.Data.SQLite;
using System.IO;
using USTToolPro.Database;
using USTToolPro.Helpers;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    public class StartTests : TestDatenbank
    {
        [Fact]
        public void OhneOrdner_LegtDatenbankMitTabellenUndEinstellungenAn()
        {
            Assert.True(new DatabaseService().Exists());

            // COUNT(*) returns a long, hence 4L and the other long literals.
            Assert.Equal(4L, Wert(
                "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name IN " +
                "('Einnahmen','Ausgaben','Einstellungen','Finanzpositionen')"));

            Assert.Equal(1L, Wert("SELECT COUNT(*) FROM Einstellungen WHERE Id=1"));
            Assert.Equal(3L, Wert("SELECT DashboardZeitraum FROM Einstellungen WHERE Id=1"));
            Assert.Equal(40L, Wert("SELECT RuecklagenProzent FROM Einstellungen WHERE Id=1"));
        }

        [Fact]
        public void AlteDatenbank_BekommtFehlendeSpaltenUndBehaeltZeilen()
        {
            // Pooled connections can keep the file open, so they are released before the file is
            // deleted.
            SQLiteConnection.ClearAllPools();
            File.Delete(new DatabaseService().DatabasePath);

            // Opening a connection on the deleted file creates a new, empty database, into which
            // the old-layout tables and one row each are written.
            using (SQLiteConnection conn = DatabaseConnection.GetConnection())
            {
                conn.Open();

                new SQLiteCommand(
                    "CREATE TABLE Finanzpositionen (Id INTEGER PRIMARY KEY AUTOINCREMENT, " +
                    "Bezeichnung TEXT NOT NULL, Betrag REAL NOT NULL, Typ INTEGER NOT NULL, " +
                    "Privat INTEGER NOT NULL DEFAULT 0, Aktiv INTEGER NOT NULL DEFAULT 1);" +
                    "INSERT INTO Finanzpositionen (Bezeichnung, Betrag, Typ) VALUES ('Miete', 800, 0);" +
                    "CREATE TABLE Einstellungen (Id INTEGER PRIMARY KEY, Firmenname TEXT, Strasse TEXT, " +
                    "PLZ TEXT, Ort TEXT, Telefon TEXT, Email TEXT, Finanzamt TEXT, Steuernummer TEXT, UStIdNr TEXT);" +
                    "INSERT INTO Einstellungen (Id, Firmenname) VALUES (1, 'Alt GmbH');",
                    conn).ExecuteNonQuery();
            }

            new SQLiteInitializer().Initialize();

            Finanzposition position = Assert.Single(new FinanzpositionService().Laden());
            Assert.Equal("Miete", position.Bezeichnung);
            Assert.Equal(800m, position.Betrag);
            // The old row comes back with start 1 January 2000, monthly interval, billing day 1
            // and no VAT, values it never stored.
            Assert.Equal(new DateTime(2000, 1, 1), position.StartDatum);
            Assert.Equal(IntervallTyp.Monatlich, position.Intervall);
            Assert.Equal(1, position.Abrechnungstag);
            Assert.Equal(0, position.MwStSatz);

            EinstellungenService einstellungen = new EinstellungenService();
            einstellungen.Laden();
            // The old settings row holds no dashboard or reserve values. They come back as the
            // current year, period 3, number 1 and 40 percent, and the import status comes back
            // empty rather than null.
            Assert.Equal(DateTime.Now.Year, einstellungen.DashboardJahr);
            Assert.Equal(3, einstellungen.DashboardZeitraum);
            Assert.Equal(1, einstellungen.DashboardZeitraumNummer);
            Assert.Equal(40, einstellungen.RuecklagenProzent);
            Assert.Equal("", einstellungen.LetzterImportStatus);
            Assert.Equal("Alt GmbH", Wert("SELECT Firmenname FROM Einstellungen WHERE Id=1"));
        }
    }
}
