/*
 * Keeps the program's settings in memory and mirrors them to the single row with Id 1 in the
 * Einstellungen table. The constructor sets defaults, Laden overwrites them from that row, and
 * each Speichern method writes one group of columns and then copies the same values into the
 * properties. Every method opens its own connection from DatabaseConnection.GetConnection and
 * disposes it before returning, so no connection is shared between calls. The setters are private,
 * so outside code can change these values only through the Speichern methods.
 */
using System;
using System.Data.SQLite;
using USTToolPro.Helpers;

namespace USTToolPro.Services
{
    public class EinstellungenService
    {
        public int DashboardJahr { get; private set; }
        public int DashboardZeitraum { get; private set; }
        public int DashboardZeitraumNummer { get; private set; }
        public int RuecklagenProzent { get; private set; }
        public int Geschaeftsjahr { get; private set; }
        /// <summary>
        /// The four import and export values are text, kept exactly as passed to the Speichern
        /// methods or read from the table; no date parsing happens here.
        /// </summary>
        public string LetzterImportZeitpunkt { get; private set; }
        public string LetzterImportStatus { get; private set; }
        public string LetzterExportZeitpunkt { get; private set; }
        public string LetzterExportStatus { get; private set; }

        /// <summary>
        /// These values stay in effect when Laden finds no row with Id 1; the two years and the
        /// percentage are also what Laden puts back when the stored column holds 0.
        /// </summary>
        public EinstellungenService()
        {
            DashboardJahr = DateTime.Now.Year;
            DashboardZeitraum = 3;
            DashboardZeitraumNummer = 1;
            RuecklagenProzent = 40;
            Geschaeftsjahr = DateTime.Now.Year;
        }

        public void Laden()
        {
            using (SQLiteConnection connection = DatabaseConnection.GetConnection())
            {
                connection.Open();

                string sql = @"SELECT
                        DashboardJahr,
                        DashboardZeitraum,
                        DashboardZeitraumNummer,
                        RuecklagenProzent,
                        Geschaeftsjahr,
                        LetzterImportZeitpunkt,
                        LetzterImportStatus,
                        LetzterExportZeitpunkt,
                        LetzterExportStatus
                      FROM Einstellungen
                      WHERE Id = 1";

                using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // With no row for Id 1, every property keeps its current value, whether a
                        // constructor default or a value from an earlier call, and no error is
                        // raised.
                        if (!reader.Read())
                            return;

                        // A NULL in any of these five integer columns arrives as DBNull and makes
                        // Convert.ToInt32 throw, by which point the properties assigned before it
                        // have already changed.
                        DashboardJahr =
                            Convert.ToInt32(reader["DashboardJahr"]);

                        DashboardZeitraum =
                            Convert.ToInt32(
                                reader["DashboardZeitraum"]);

                        DashboardZeitraumNummer =
                            Convert.ToInt32(
                                reader["DashboardZeitraumNummer"]);

                        RuecklagenProzent =
                            Convert.ToInt32(
                                reader["RuecklagenProzent"]);

                        Geschaeftsjahr =
                            Convert.ToInt32(
                                reader["Geschaeftsjahr"]);

                        // A NULL text column comes back as DBNull, whose ToString gives an empty
                        // string. These properties are null only before the first Laden or
                        // Speichern call, or when a Speichern method is passed null.
                        LetzterImportZeitpunkt =
                            reader["LetzterImportZeitpunkt"]?.ToString();

                        LetzterImportStatus =
                            reader["LetzterImportStatus"]?.ToString();

                        LetzterExportZeitpunkt =
                            reader["LetzterExportZeitpunkt"]?.ToString();

                        LetzterExportStatus =
                            reader["LetzterExportStatus"]?.ToString();

                        // A stored 0 counts as unset: the two years fall back to the current year
                        // and the percentage to 40, while DashboardZeitraum and
                        // DashboardZeitraumNummer keep a 0 as read. A percentage of 0 saved
                        // through SpeichernRuecklagenProzent therefore stays 0 in memory only
                        // until the next Laden turns it into 40.
                        if (DashboardJahr == 0)
                            DashboardJahr = DateTime.Now.Year;

                        if (Geschaeftsjahr == 0)
                            Geschaeftsjahr = DateTime.Now.Year;

                        if (RuecklagenProzent == 0)
                            RuecklagenProzent = 40;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the three dashboard columns in one UPDATE, with the values passed as parameters
        /// rather than placed in the SQL text.
        /// </summary>
        public void SpeichernDashboard(
            int jahr,
            int zeitraum,
            int zeitraumNummer)
        {
            using (SQLiteConnection connection =
                   DatabaseConnection.GetConnection())
            {
                connection.Open();

                string sql = @"UPDATE Einstellungen
                      SET
                        DashboardJahr=@Jahr,
                        DashboardZeitraum=@Zeitraum,
                        DashboardZeitraumNummer=@Nummer
                      WHERE Id=1";

                using (SQLiteCommand command =
                       new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue(
                        "@Jahr",
                        jahr);

                    command.Parameters.AddWithValue(
                        "@Zeitraum",
                        zeitraum);

                    command.Parameters.AddWithValue(
                        "@Nummer",
                        zeitraumNummer);

                    // The affected row count is ignored, so without a row for Id 1 nothing is
                    // written and no error follows, yet the properties below are still set. If the
                    // command throws, the properties keep their old values because they are
                    // assigned only afterwards.
                    command.ExecuteNonQuery();
                }

                DashboardJahr = jahr;
                DashboardZeitraum = zeitraum;
                DashboardZeitraumNummer = zeitraumNummer;
            }
        }

        public void SpeichernRuecklagenProzent(int prozent)
        {
            using (SQLiteConnection connection =
                   DatabaseConnection.GetConnection())
            {
                connection.Open();

                string sql = @"UPDATE Einstellungen
                      SET RuecklagenProzent=@Prozent
                      WHERE Id=1";

                using (SQLiteCommand command =
                       new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue(
                        "@Prozent",
                        prozent);

                    command.ExecuteNonQuery();
                }

                // As in SpeichernDashboard, memory changes only after the UPDATE returns, and the
                // value is not checked, so 0 or a negative number is stored as given.
                RuecklagenProzent = prozent;
            }
        }

        public void SpeichernGeschaeftsjahr(int jahr)
        {
            using (SQLiteConnection connection =
                   DatabaseConnection.GetConnection())
            {
                connection.Open();

                string sql = @"UPDATE Einstellungen
                      SET Geschaeftsjahr=@Jahr
                      WHERE Id=1";

                using (SQLiteCommand command =
                       new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue(
                        "@Jahr",
                        jahr);

                    command.ExecuteNonQuery();
                }

                Geschaeftsjahr = jahr;
            }
        }

        /// <summary>
        /// Time stamp and status are stored in whatever format the caller chose, and Laden reads
        /// them back as plain text.
        /// </summary>
        public void SpeichernImportStatus(
            string zeitpunkt,
            string status)
        {
            using (SQLiteConnection connection =
                   DatabaseConnection.GetConnection())
            {
                connection.Open();

                string sql = @"UPDATE Einstellungen
                      SET
                        LetzterImportZeitpunkt=@Zeitpunkt,
                        LetzterImportStatus=@Status
                      WHERE Id=1";

                using (SQLiteCommand command =
                       new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue(
                        "@Zeitpunkt",
                        zeitpunkt);

                    command.Parameters.AddWithValue(
                        "@Status",
                        status);

                    command.ExecuteNonQuery();
                }

                LetzterImportZeitpunkt = zeitpunkt;
                LetzterImportStatus = status;
            }
        }

        /// <summary>
        /// Works the same way as SpeichernImportStatus, but on the two export columns, with the
        /// database write again coming before the memory update.
        /// </summary>
        public void SpeichernExportStatus(
            string zeitpunkt,
            string status)
        {
            using (SQLiteConnection connection =
                   DatabaseConnection.GetConnection())
            {
                connection.Open();

                string sql = @"UPDATE Einstellungen
                      SET
                        LetzterExportZeitpunkt=@Zeitpunkt,
                        LetzterExportStatus=@Status
                      WHERE Id=1";

                using (SQLiteCommand command =
                       new SQLiteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue(
                        "@Zeitpunkt",
                        zeitpunkt);

                    command.Parameters.AddWithValue(
                        "@Status",
                        status);

                    command.ExecuteNonQuery();
                }

                LetzterExportZeitpunkt = zeitpunkt;
                LetzterExportStatus = status;
            }
        }
    }
}
