/*
 * Maps Finanzposition objects to rows of the Finanzpositionen table and back over SQLite. Each
 * public method gets its own connection from DatabaseConnection.GetConnection, opens it and
 * disposes it at the end of its using block, so no connection state is shared between calls.
 * Speichern and Aktualisieren bind the row values through SetzeParameter, so the encoding of Typ,
 * StartDatum and Intervall lives in one place. Laden undoes that encoding column by column, and
 * LadeAktive filters Laden's result in memory. Aktualisieren and Löschen address a row by the Id
 * that Laden reads back from the table.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using USTToolPro.Helpers;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    /// <summary>
    /// Reads and writes recurring positions in the Finanzpositionen table. Typ is 1 for income and
    /// 0 for an expense; StartDatum is stored as yyyy-MM-dd text and Intervall as the enum's number.
    /// </summary>
    public class FinanzpositionService
    {
        /// <summary>
        /// Inserts a new row. position.Id is never bound, so whatever it holds is ignored here.
        /// </summary>
        public void Speichern(Finanzposition position)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                // The using block closes and disposes the connection even when the command below
                // throws.
                conn.Open();

                string sql = @"
INSERT INTO Finanzpositionen
(
    Bezeichnung,
    Betrag,
    Typ,
    Privat,
    Aktiv,
    StartDatum,
    Intervall,
    Abrechnungstag,
    MwStSatz
)
VALUES
(
    @Bezeichnung,
    @Betrag,
    @Typ,
    @Privat,
    @Aktiv,
    @StartDatum,
    @Intervall,
    @Abrechnungstag,
    @MwStSatz
)";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                // SetzeParameter adds the nine parameter names that the VALUES list uses, so the
                // two must be kept in step when a column is added.
                SetzeParameter(cmd, position);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns all positions, active or not, in the order they were stored.
        /// </summary>
        public List<Finanzposition> Laden()
        {
            // Stays empty when the table has no rows, so callers get an empty list rather than
            // null.
            List<Finanzposition> liste = new List<Finanzposition>();

            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                // Columns are read by name below, so the column order of the table is not relied
                // on.
                string sql =
                    "SELECT * FROM Finanzpositionen ORDER BY Id";

                using (SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn))
                using (SQLiteDataReader reader =
                    cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Finanzposition p = new Finanzposition();

                        p.Id =
                            Convert.ToInt32(
                                reader["Id"]);

                        p.Bezeichnung =
                            reader["Bezeichnung"].ToString();

                        p.Betrag =
                            Convert.ToDecimal(
                                reader["Betrag"]);

                        // Typ is decoded by comparing it with 1. A 1 gives income, while 0 or any
                        // other number gives an expense; for example, a stored 0 yields
                        // IstEinnahme = false.
                        p.IstEinnahme =
                            Convert.ToInt32(
                                reader["Typ"]) == 1;

                        // Convert.ToBoolean also accepts a stored integer, where any nonzero value
                        // is true.
                        p.Privat =
                            Convert.ToBoolean(
                                reader["Privat"]);

                        p.Aktiv =
                            Convert.ToBoolean(
                                reader["Aktiv"]);

                        // StartDatum was written as text such as "2024-01-01". DateTime.Parse
                        // reads that ISO form back as midnight of that day.
                        p.StartDatum =
                            DateTime.Parse(
                                reader["StartDatum"].ToString());

                        // The stored number is cast straight back to the enum. A number with no
                        // matching member still yields an IntervallTyp value without an error.
                        p.Intervall =
                            (IntervallTyp)Convert.ToInt32(
                                reader["Intervall"]);

                        p.Abrechnungstag =
                            Convert.ToInt32(
                                reader["Abrechnungstag"]);

                        p.MwStSatz =
                            Convert.ToInt32(
                                reader["MwStSatz"]);

                        liste.Add(p);
                    }
                }
            }

            return liste;
        }

        /// <summary>
        /// Only the positions with Aktiv = 1, in the order of Laden.
        /// </summary>
        public List<Finanzposition> LadeAktive()
        {
            // Loads every row and then filters in memory, so it costs as much as Laden.
            return Laden().FindAll(p => p.Aktiv);
        }

        /// <summary>
        /// Overwrites all nine value columns of the row whose Id equals position.Id. If no row has
        /// that Id, nothing changes and no error is raised.
        /// </summary>
        public void Aktualisieren(Finanzposition position)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql = @"
UPDATE Finanzpositionen SET
Bezeichnung=@Bezeichnung,
Betrag=@Betrag,
Typ=@Typ,
Privat=@Privat,
Aktiv=@Aktiv,
StartDatum=@StartDatum,
Intervall=@Intervall,
Abrechnungstag=@Abrechnungstag,
MwStSatz=@MwStSatz
WHERE Id=@Id";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                SetzeParameter(cmd, position);

                // @Id is added after the shared parameters because only the WHERE clause of the
                // update needs it.
                cmd.Parameters.AddWithValue(
                    "@Id",
                    position.Id);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes the row with this Id. An unknown Id deletes nothing and does not throw.
        /// </summary>
        public void Löschen(int id)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql =
                    "DELETE FROM Finanzpositionen WHERE Id=@Id";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                cmd.Parameters.AddWithValue(
                    "@Id",
                    id);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Shared by Speichern and Aktualisieren so that both write the same encodings, which Laden
        /// reverses. IstEinnahme becomes 1 or 0, StartDatum becomes yyyy-MM-dd text, and Intervall
        /// becomes its enum number.
        /// </summary>
        private void SetzeParameter(
            SQLiteCommand cmd,
            Finanzposition position)
        {
            cmd.Parameters.AddWithValue(
                "@Bezeichnung",
                position.Bezeichnung);

            cmd.Parameters.AddWithValue(
                "@Betrag",
                position.Betrag);

            cmd.Parameters.AddWithValue(
                "@Typ",
                position.IstEinnahme ? 1 : 0);

            cmd.Parameters.AddWithValue(
                "@Privat",
                position.Privat);

            cmd.Parameters.AddWithValue(
                "@Aktiv",
                position.Aktiv);

            // The fixed format drops the time of day; for example, 1 January 2024 at 15:30 is
            // stored as "2024-01-01".
            cmd.Parameters.AddWithValue(
                "@StartDatum",
                position.StartDatum.ToString("yyyy-MM-dd"));

            cmd.Parameters.AddWithValue(
                "@Intervall",
                (int)position.Intervall);

            cmd.Parameters.AddWithValue(
                "@Abrechnungstag",
                position.Abrechnungstag);

            cmd.Parameters.AddWithValue(
                "@MwStSatz",
                position.MwStSatz);
        }
    }
}
