using System;
using System.Data.SQLite;
using System.IO;
using USTToolPro.Database;
using USTToolPro.Helpers;
using USTToolPro.Services;
using Xunit;

// All tests share the one database file under the output folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace USTToolPro.Tests
{
    /// <summary>
    /// Each test class derives from this, so each test starts from a new database, created the
    /// way App.OnStartup creates it.
    /// </summary>
    public abstract class TestDatenbank
    {
        public static readonly string DatenOrdner =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        protected TestDatenbank()
        {
            SQLiteConnection.ClearAllPools();

            if (Directory.Exists(DatenOrdner))
                Directory.Delete(DatenOrdner, true);

            new StartupService().Initialize();
            new SQLiteInitializer().Initialize();
        }

        protected static object Wert(string sql)
        {
            using (SQLiteConnection conn = DatabaseConnection.GetConnection())
            {
                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
