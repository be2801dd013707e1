/*
 * Locates the SQLite database file in the Data/Datenbanken folder under the application's base
 * directory and reports whether that file exists.
 */
using System;
using System.IO;
using USTToolPro.Helpers;
using System.Data.SQLite;

namespace USTToolPro.Services
{
    public class DatabaseService
    {
        /// <summary>
        /// The path is rebuilt on every read.
        /// </summary>
        public string DatabasePath
        {
            get
            {
                string appPath =
                    AppDomain.CurrentDomain.BaseDirectory;

                return Path.Combine(
                    appPath,
                    "Data",
                    "Datenbanken",
                    "FinanzHubPlus.db");
            }
        }

        public bool Exists()
        {
            return File.Exists(DatabasePath);
        }
    }
}
