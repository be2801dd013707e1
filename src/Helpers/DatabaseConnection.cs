/*
 * Builds a new, unopened connection to the database file in the application's Data\Datenbanken
 * folder; the caller opens and disposes it. BusyTimeout=5000 makes a locked database wait up to
 * 5000 ms before an error is raised.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace USTToolPro.Helpers
{
    public static class DatabaseConnection
    {
        public static SQLiteConnection GetConnection()
        {
            string basePath = AppDomain.CurrentDomain.BaseDirectory;

            // 🔥 Pfad zentral definieren
            string databasePath = Path.Combine(
              basePath,
              "Data",
              "Datenbanken",
              "FinanzHubPlus.db");

            string connectionString =
                $"Data Source={databasePath};Version=3;BusyTimeout=5000;";

            return new SQLiteConnection(connectionString);
        }
    }
}
