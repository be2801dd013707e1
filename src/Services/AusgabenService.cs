/*
 * Reads and writes rows of the SQLite Ausgaben table, mapping each row to an Ausgabe. Every method
 * opens its own connection from DatabaseConnection.GetConnection and disposes it when done, so
 * calls share no state and need no set order. Values are passed as named parameters, and
 * LadeOffeneAusgaben builds on Laden by filtering in memory.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using USTToolPro.Helpers;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class AusgabenService
    {
        /// <summary>
        /// Inserts one row from the given Ausgabe. Id is not in the column list, so the object's Id
        /// is neither sent nor set here.
        /// </summary>
        public void Speichern(Ausgabe ausgabe)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                // The connection must be open before the command runs; the using block closes it
                // even if the insert throws.
                conn.Open();

                string sql = @"
INSERT INTO Ausgaben
(
    Datum,
    Belegnummer,
    Lieferant,
    Kategorie,
    Beschreibung,
    Netto,
    Steuersatz,
    Vorsteuer,
    Brutto,
    Bezahlt,
	Privat,
    Bemerkung
)
VALUES
(
    @Datum,
    @Belegnummer,
    @Lieferant,
    @Kategorie,
    @Beschreibung,
    @Netto,
    @Steuersatz,
    @Vorsteuer,
    @Brutto,
    @Bezahlt,
	@Privat,
    @Bemerkung
)";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                // Dates are stored as yyyy-MM-dd text, which Laden parses back and which sorts
                // chronologically as plain text for its ORDER BY.
                cmd.Parameters.AddWithValue(
                    "@Datum",
                    ausgabe.Datum.ToString("yyyy-MM-dd"));

                cmd.Parameters.AddWithValue(
                    "@Belegnummer",
                    ausgabe.Belegnummer);

                cmd.Parameters.AddWithValue(
                    "@Lieferant",
                    ausgabe.Lieferant);

                cmd.Parameters.AddWithValue(
                    "@Kategorie",
                    ausgabe.Kategorie);

                cmd.Parameters.AddWithValue(
                    "@Beschreibung",
                    ausgabe.Beschreibung);

                cmd.Parameters.AddWithValue(
                    "@Netto",
                    ausgabe.Netto);

                // The rate and the three money fields are stored as passed in; none of them is
                // derived from the others here.
                cmd.Parameters.AddWithValue(
                    "@Steuersatz",
                    ausgabe.Steuersatz);

                cmd.Parameters.AddWithValue(
                    "@Vorsteuer",
                    ausgabe.Vorsteuer);

                cmd.Parameters.AddWithValue(
                    "@Brutto",
                    ausgabe.Brutto);

                // Bezahlt and Privat go in as booleans and come back through Convert.ToBoolean in
                // Laden.
                cmd.Parameters.AddWithValue(
                    "@Bezahlt",
                    ausgabe.Bezahlt);

                cmd.Parameters.AddWithValue(
                    "@Privat",
                    ausgabe.Privat);

                cmd.Parameters.AddWithValue(
                    "@Bemerkung",
                    ausgabe.Bemerkung);

                // Nothing here catches errors, so any SQLite failure reaches the caller as an
                // exception.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns every row as a new list, newest Datum first; an empty table yields an empty
        /// list.
        /// </summary>
        public List<Ausgabe> Laden()
        {
            List<Ausgabe> liste = new List<Ausgabe>();

            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql =
                  "SELECT * " +
"FROM Ausgaben " +
"ORDER BY Datum DESC";

                using (SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn))
                using (SQLiteDataReader reader =
                    cmd.ExecuteReader())
                {
                    // Builds one Ausgabe per row and adds it in the order the query returns them.
                    while (reader.Read())
                    {
                        Ausgabe a = new Ausgabe();

                        // Columns are read by name, so the column order of SELECT * does not
                        // matter.
                        a.Id =
                            Convert.ToInt32(
                                reader["Id"]);

                        a.Datum =
                            DateTime.Parse(
                                reader["Datum"].ToString());

                        // A NULL in a text column becomes an empty string, since ToString on
                        // DBNull returns one.
                        a.Belegnummer =
                            reader["Belegnummer"].ToString();

                        a.Lieferant =
                            reader["Lieferant"].ToString();

                        a.Kategorie =
                            reader["Kategorie"].ToString();

                        a.Beschreibung =
                            reader["Beschreibung"].ToString();

                        // Money values pass through their string form into decimal.Parse. A value
                        // the parser cannot read throws and ends the whole load.
                        a.Netto =
                            decimal.Parse(
                                reader["Netto"].ToString());

                        a.Steuersatz =
                            Convert.ToInt32(
                                reader["Steuersatz"]);

                        a.Vorsteuer =
                            decimal.Parse(
                                reader["Vorsteuer"].ToString());

                        a.Brutto =
                            decimal.Parse(
                                reader["Brutto"].ToString());

                        a.Bezahlt =
                            Convert.ToBoolean(
                                reader["Bezahlt"]);

                        a.Privat =
                            Convert.ToBoolean(
                                reader["Privat"]);

                        a.Bemerkung =
                            reader["Bemerkung"].ToString();

                        liste.Add(a);
                    }
                }
            }

            return liste;
        }
        /// <summary>
        /// Overwrites every column of the row whose Id matches ausgabe.Id. With no match nothing
        /// changes and no error is raised, because the affected-row count is not checked.
        /// </summary>
        public void Aktualisieren(Ausgabe ausgabe)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql =
              @"
UPDATE Ausgaben SET
Datum=@Datum,
Belegnummer=@Belegnummer,
Lieferant=@Lieferant,
Kategorie=@Kategorie,
Beschreibung=@Beschreibung,
Netto=@Netto,
Steuersatz=@Steuersatz,
Vorsteuer=@Vorsteuer,
Brutto=@Brutto,
Bezahlt=@Bezahlt,
Privat=@Privat,
Bemerkung=@Bemerkung
WHERE Id=@Id";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                cmd.Parameters.AddWithValue(
                    "@Datum",
                    ausgabe.Datum.ToString("yyyy-MM-dd"));

                cmd.Parameters.AddWithValue(
                    "@Belegnummer",
                    ausgabe.Belegnummer);

                cmd.Parameters.AddWithValue(
                    "@Lieferant",
                    ausgabe.Lieferant);

                cmd.Parameters.AddWithValue(
                    "@Kategorie",
                    ausgabe.Kategorie);

                cmd.Parameters.AddWithValue(
                    "@Beschreibung",
                    ausgabe.Beschreibung);

                cmd.Parameters.AddWithValue(
                    "@Netto",
                    ausgabe.Netto);

                cmd.Parameters.AddWithValue(
                    "@Steuersatz",
                    ausgabe.Steuersatz);

                cmd.Parameters.AddWithValue(
                    "@Vorsteuer",
                    ausgabe.Vorsteuer);

                cmd.Parameters.AddWithValue(
                    "@Brutto",
                    ausgabe.Brutto);

                cmd.Parameters.AddWithValue(
                    "@Bezahlt",
                    ausgabe.Bezahlt);

                cmd.Parameters.AddWithValue(
                    "@Privat",
                    ausgabe.Privat);

                cmd.Parameters.AddWithValue(
                    "@Bemerkung",
                    ausgabe.Bemerkung);

                // Id only selects the row in the WHERE clause and is never changed itself.
                cmd.Parameters.AddWithValue(
                    "@Id",
                    ausgabe.Id);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes by Id; an Id that matches no row deletes nothing and does not throw.
        /// </summary>
        public void Löschen(int id)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql =
                    "DELETE FROM Ausgaben WHERE Id=@Id";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                cmd.Parameters.AddWithValue(
                    "@Id",
                    id);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads the whole table and keeps only unpaid entries, still newest first, since FindAll
        /// preserves list order.
        /// </summary>
        public List<Ausgabe> LadeOffeneAusgaben()
        {
            return Laden().FindAll(a => !a.Bezahlt);
        }
    }
}
