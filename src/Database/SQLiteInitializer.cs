/*
 * Creates the database file on first run, brings its schema up to date and seeds the settings row,
 * all over the one connection that Initialize opens. Tables are created first. UpdateDatabase then
 * adds any columns that older database files lack. Only after that is the default settings row
 * inserted, because that insert names columns that the update step may just have added. Each step
 * can be repeated: existing tables, columns and the settings row stay as they are.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace USTToolPro.Database
{
    public class SQLiteInitializer
    {
        /// <summary>
        /// Same file that DatabaseConnection.GetConnection opens. Both build the path from the
        /// application base directory, so changing one without the other would spread the data over
        /// two files.
        /// </summary>
        private readonly string databasePath;

        /// <summary>
        /// Only builds the path; no file or folder is touched until Initialize.
        /// </summary>
        public SQLiteInitializer()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            databasePath = Path.Combine(
              baseDirectory,
              "Data",
              "Datenbanken",
              "FinanzHubPlus.db");
        }

        // ========================================
        // Datenbank initialisieren
        // ========================================

        public void Initialize()
        {
            // CreateFile writes an empty database file; the tables come from the statements below.
            // The Data\Datenbanken folder is not created here.
            if (!File.Exists(databasePath))
            {
                SQLiteConnection.CreateFile(databasePath);
            }

            using (SQLiteConnection connection =
                new SQLiteConnection(
                    $"Data Source={databasePath};Version=3;"))
            {
                connection.Open();

                // Tabellen anlegen

                Execute(DatabaseTables.CreateEinnahmenTable(), connection);

                Execute(DatabaseTables.CreateAusgabenTable(), connection);

                Execute(DatabaseTables.CreateEinstellungenTable(), connection);

                Execute(DatabaseTables.CreateFinanzpositionenTable(), connection);

                // Schema Update

                UpdateDatabase(connection);

                // Debug output only shows in an attached debugger and does not affect the
                // database.
                System.Diagnostics.Debug.WriteLine(
                    "Datenbank: " + databasePath);

                System.Diagnostics.Debug.WriteLine("Spalten:");

                // Standardwerte
                System.Diagnostics.Debug.WriteLine("spalten");

                // Runs on every start; once row 1 exists, this insert changes nothing.
                Execute(DatabaseTables.CreateStandardSettings(), connection);
            }
        }

        // ========================================
        // SQL ausführen
        // ========================================

        private void Execute(
            string sql,
            SQLiteConnection connection)
        {
            // Runs one statement per call and disposes the command, while the connection stays
            // open for the caller's next step.
            using (SQLiteCommand command =
                new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        // ========================================
        // Datenbankupdate
        // ========================================

        private void UpdateDatabase(
            SQLiteConnection connection)
        {
            // Each column is checked on its own, so a file that lacks any subset of these columns
            // gets only those added. The definitions repeat the CREATE TABLE defaults so that old
            // and new files end up with the same columns.
            AddColumnIfMissing(
                connection,
                "Einstellungen",
                "DashboardJahr",
                "INTEGER DEFAULT 0");

            AddColumnIfMissing(
                connection,
                "Einstellungen",
                "DashboardZeitraum",
                "INTEGER DEFAULT 3");

            AddColumnIfMissing(
                connection,
                "Einstellungen",
                "DashboardZeitraumNummer",
                "INTEGER DEFAULT 1");

            AddColumnIfMissing(
                connection,
                "Einstellungen",
                "RuecklagenProzent",
                "INTEGER DEFAULT 40");

            AddColumnIfMissing(
                connection,
                "Einstellungen",
                "Geschaeftsjahr",
                "INTEGER DEFAULT 0");

			AddColumnIfMissing(
				connection,
				"Einstellungen",
				"LetzterImportZeitpunkt",
				"TEXT");

			AddColumnIfMissing(
				connection,
				"Einstellungen",
				"LetzterImportStatus",
				"TEXT");

			AddColumnIfMissing(
				connection,
				"Einstellungen",
				"LetzterExportZeitpunkt",
				"TEXT");

			AddColumnIfMissing(
				connection,
				"Einstellungen",
				"LetzterExportStatus",
				"TEXT");

			// On a new table StartDatum already exists, so this is skipped. On an older table,
			// SQLite fills the default '2000-01-01' into every existing row when the column is
			// added.
			AddColumnIfMissing(
                connection,
                "Finanzpositionen",
                "StartDatum",
                "TEXT DEFAULT '2000-01-01'");

            AddColumnIfMissing(
                connection,
                "Finanzpositionen",
                "Intervall",
                "INTEGER DEFAULT 0");

            AddColumnIfMissing(
                connection,
                "Finanzpositionen",
                "Abrechnungstag",
                "INTEGER DEFAULT 1");

            // MwStSatz is in no CREATE TABLE statement, so every database, new or old, gets this
            // column only through this call.
            AddColumnIfMissing(
                connection,
                "Finanzpositionen",
                "MwStSatz",
                "INTEGER DEFAULT 0");
        }

        // ========================================
        // Spalte prüfen und fehlende Spalte anlegen
        // ========================================

        private void AddColumnIfMissing(
            SQLiteConnection connection,
            string tableName,
            string columnName,
            string definition)
        {
            bool exists = false;

            using (SQLiteCommand command =
                new SQLiteCommand(
                    $"PRAGMA table_info({tableName});",
                    connection))
            {
                using (SQLiteDataReader reader =
                    command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader["name"].ToString() == columnName)
                        {
                            exists = true;
                            break;
                        }
                    }
                }
            }

            if (exists)
            {
                return;
            }

            // Table, column and definition are written straight into the SQL text, because SQLite
            // cannot bind identifiers as parameters. They come only from the constant strings in
            // UpdateDatabase.
            string sql =
                $"ALTER TABLE {tableName} ADD COLUMN {columnName} {definition};";

            using (SQLiteCommand command =
                new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
