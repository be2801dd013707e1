/*
 * Supplies the SQLite statements that define four tables and seed one settings row. Each method
 * only returns SQL text and runs nothing itself. The CREATE statements use IF NOT EXISTS, so
 * running them against an existing database leaves its tables and rows unchanged. The seed insert
 * needs the Einstellungen table to exist first, and its INSERT OR IGNORE keeps a repeated run from
 * failing on the fixed Id 1.
 */
using System.Data.SQLite;

namespace USTToolPro.Database
{
    public static class DatabaseTables
    {
        /// <summary>
        /// Id is AUTOINCREMENT, so SQLite never hands out the id of a deleted row again. Only Datum
        /// is required; every other column may be left null by an insert.
        /// </summary>
        public static string CreateEinnahmenTable()
        {
            return @"

            CREATE TABLE IF NOT EXISTS Einnahmen
            (

                Id INTEGER PRIMARY KEY AUTOINCREMENT,

                Datum TEXT NOT NULL,

                Rechnungsnummer TEXT,

                Kunde TEXT,

                Beschreibung TEXT,

                Netto REAL,

                Steuersatz INTEGER,

                Umsatzsteuer REAL,

                Brutto REAL,

                Bezahlt INTEGER,

                Bemerkung TEXT

            );

            ";
        }

        /// <summary>
        /// Same layout as Einnahmen, with Belegnummer, Lieferant and Kategorie added. Privat falls
        /// back to 0 when an insert leaves it out.
        /// </summary>
        public static string CreateAusgabenTable()
        {
            return @"

            CREATE TABLE IF NOT EXISTS Ausgaben
            (

                Id INTEGER PRIMARY KEY AUTOINCREMENT,

                Datum TEXT NOT NULL,

                Belegnummer TEXT,

                Lieferant TEXT,

                Kategorie TEXT,

                Beschreibung TEXT,

                Netto REAL,

                Steuersatz INTEGER,

                Vorsteuer REAL,

                Brutto REAL,

                Bezahlt INTEGER,

                Privat INTEGER DEFAULT 0,

                Bemerkung TEXT

            );

            ";
        }

        /// <summary>
        /// Id has no AUTOINCREMENT because the table holds the single row that
        /// CreateStandardSettings writes with Id 1. The defaults here match the seed values and the
        /// column additions in SQLiteInitializer.
        /// </summary>
        public static string CreateEinstellungenTable()
        {
            return @"

            CREATE TABLE IF NOT EXISTS Einstellungen
            (

                Id INTEGER PRIMARY KEY,

                Firmenname TEXT,

                Strasse TEXT,

                PLZ TEXT,

                Ort TEXT,

                Telefon TEXT,

                Email TEXT,

                Finanzamt TEXT,

                Steuernummer TEXT,

                UStIdNr TEXT,

                DashboardJahr INTEGER DEFAULT 0,

                DashboardZeitraum INTEGER DEFAULT 3,

                DashboardZeitraumNummer INTEGER DEFAULT 1,

                RuecklagenProzent INTEGER DEFAULT 40,

                Geschaeftsjahr INTEGER DEFAULT 0,

				LetzterImportZeitpunkt TEXT,
				LetzterImportStatus TEXT,

				LetzterExportZeitpunkt TEXT,
				LetzterExportStatus TEXT

            );

            ";
        }

        /// <summary>
        /// Every column but Id is NOT NULL, and StartDatum has no default, so each insert has to
        /// supply it.
        /// </summary>
        public static string CreateFinanzpositionenTable()
        {
            return @"

    CREATE TABLE IF NOT EXISTS Finanzpositionen
    (

        Id INTEGER PRIMARY KEY AUTOINCREMENT,

        Bezeichnung TEXT NOT NULL,

        Betrag REAL NOT NULL,

        Typ INTEGER NOT NULL,

        Privat INTEGER NOT NULL DEFAULT 0,

        Aktiv INTEGER NOT NULL DEFAULT 1,

        StartDatum TEXT NOT NULL,

        Intervall INTEGER NOT NULL DEFAULT 0,

        Abrechnungstag INTEGER NOT NULL DEFAULT 1

    );

    ";
        }

        /// <summary>
        /// Only the dashboard, reserve and business-year columns are set, so the company fields
        /// stay null. If row 1 already exists, OR IGNORE skips the insert and stored settings are
        /// not reset.
        /// </summary>
        public static string CreateStandardSettings()
        {
            return @"

            INSERT OR IGNORE INTO Einstellungen
            (
                Id,
                DashboardJahr,
                DashboardZeitraum,
                DashboardZeitraumNummer,
                RuecklagenProzent,
                Geschaeftsjahr
            )

            VALUES
            (
                1,
                0,
                3,
                1,
                40,
                0
            );

            ";
        }
    }
}
