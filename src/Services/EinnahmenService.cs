/*
 * Stores and reads income records in the Einnahmen table of a SQLite database. Speichern inserts a
 * row, Laden returns every row, Aktualisieren overwrites a row by Id and Löschen removes one. Each
 * method opens its own connection from DatabaseConnection and disposes it at the end, and all
 * values go through named parameters. Dates are written as yyyy-MM-dd text, which Laden parses
 * back and DashboardService filters by.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using USTToolPro.Helpers;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class EinnahmenService
    {
        /// <summary>
        /// The new row's Id is not read back, so the passed object keeps whatever Id it had.
        /// </summary>
        public void Speichern(Einnahme einnahme)
        {
            using (SQLiteConnection conn =
                   DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql = @"

INSERT INTO Einnahmen

(
Datum,
Rechnungsnummer,
Kunde,
Beschreibung,
Netto,
Steuersatz,
Umsatzsteuer,
Brutto,
Bezahlt,
Bemerkung
)

VALUES

(
@Datum,
@Rechnung,
@Kunde,
@Beschreibung,
@Netto,
@Steuer,
@USt,
@Brutto,
@Bezahlt,
@Bemerkung
)

";

                using SQLiteCommand cmd =
                    new SQLiteCommand(
                        sql,
                        conn);

                // Storing the date as yyyy-MM-dd drops the time of day and makes the text sort
                // chronologically, which the ORDER BY in Laden relies on.
                cmd.Parameters.AddWithValue(
                    "@Datum",
                    einnahme.Datum.ToString(
                        "yyyy-MM-dd"));

                cmd.Parameters.AddWithValue(
                    "@Rechnung",
                    einnahme.Rechnungsnummer);

                cmd.Parameters.AddWithValue(
                    "@Kunde",
                    einnahme.Kunde);

                cmd.Parameters.AddWithValue(
                    "@Beschreibung",
                    einnahme.Beschreibung);

                cmd.Parameters.AddWithValue(
                    "@Netto",
                    einnahme.Netto);

                cmd.Parameters.AddWithValue(
                    "@Steuer",
                    einnahme.Steuersatz);

                cmd.Parameters.AddWithValue(
                    "@USt",
                    einnahme.Umsatzsteuer);

                cmd.Parameters.AddWithValue(
                    "@Brutto",
                    einnahme.Brutto);

                cmd.Parameters.AddWithValue(
                    "@Bezahlt",
                    einnahme.Bezahlt);

                cmd.Parameters.AddWithValue(
                    "@Bemerkung",
                    einnahme.Bemerkung);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns all rows, newest date first, with no filtering; an empty table gives an empty
        /// list.
        /// </summary>
        public List<Einnahme> Laden()
        {
            List<Einnahme> liste =
                new List<Einnahme>();

            using (SQLiteConnection conn =
                   DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql =
                    "SELECT * FROM Einnahmen ORDER BY Datum DESC";

                using (SQLiteCommand cmd =
                       new SQLiteCommand(
                       sql,
                       conn))
                {
                    using (SQLiteDataReader r =
                           cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            Einnahme e =
                                new Einnahme();

                            // Convert.ToInt32 and Convert.ToBoolean throw on a DBNull value, so
                            // Id, Steuersatz and Bezahlt must be filled in every row.
                            e.Id =
                                Convert.ToInt32(
                                    r["Id"]);

                            // DateTime.Parse and decimal.Parse use the current culture, so stored
                            // values must be readable in it; a NULL column becomes an empty string
                            // and makes these parses throw FormatException.
                            e.Datum =
                                DateTime.Parse(
                                    r["Datum"].ToString());

                            // Text columns use ToString, so a NULL becomes an empty string rather
                            // than null.
                            e.Rechnungsnummer =
                                r["Rechnungsnummer"].ToString();

                            e.Kunde =
                                r["Kunde"].ToString();

                            e.Beschreibung =
                                r["Beschreibung"].ToString();

                            e.Netto =
                                decimal.Parse(
                                    r["Netto"].ToString());

                            e.Steuersatz =
                                Convert.ToInt32(
                                    r["Steuersatz"]);

                            e.Umsatzsteuer =
                                decimal.Parse(
                                    r["Umsatzsteuer"].ToString());

                            e.Brutto =
                                decimal.Parse(
                                    r["Brutto"].ToString());

                            e.Bezahlt =
                                Convert.ToBoolean(
                                    r["Bezahlt"]);

                            e.Bemerkung =
                                r["Bemerkung"].ToString();

                            liste.Add(e);
                        }
                    }
                }

                // The list is returned from inside the using block, and the connection is still
                // disposed when the method leaves it.
                return liste;
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose Id matches. An Id with no row changes nothing
        /// and raises no error, since the affected-row count is ignored.
        /// </summary>
        public void Aktualisieren(Einnahme einnahme)
        {
            using (SQLiteConnection conn =
                   DatabaseConnection.GetConnection())
            {
                conn.Open();

                // The parameter names match those in Speichern, so both writes bind the same
                // fields.
                string sql = @"

        UPDATE Einnahmen SET

Datum=@Datum,
Rechnungsnummer=@Rechnung,
Kunde=@Kunde,
Beschreibung=@Beschreibung,
Netto=@Netto,
Steuersatz=@Steuer,
Umsatzsteuer=@USt,
Brutto=@Brutto,
Bezahlt=@Bezahlt,
Bemerkung=@Bemerkung

WHERE Id=@Id

        ";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                cmd.Parameters.AddWithValue(
                    "@Datum",
                    einnahme.Datum.ToString("yyyy-MM-dd"));

                cmd.Parameters.AddWithValue(
                    "@Rechnung",
                    einnahme.Rechnungsnummer);

                cmd.Parameters.AddWithValue(
                    "@Kunde",
                    einnahme.Kunde);

                cmd.Parameters.AddWithValue(
                    "@Beschreibung",
                    einnahme.Beschreibung);

                cmd.Parameters.AddWithValue(
                    "@Netto",
                    einnahme.Netto);

                cmd.Parameters.AddWithValue(
                    "@Steuer",
                    einnahme.Steuersatz);

                cmd.Parameters.AddWithValue(
                    "@USt",
                    einnahme.Umsatzsteuer);

                cmd.Parameters.AddWithValue(
                    "@Brutto",
                    einnahme.Brutto);

                cmd.Parameters.AddWithValue(
                    "@Bezahlt",
                    einnahme.Bezahlt);

                cmd.Parameters.AddWithValue(
                    "@Bemerkung",
                    einnahme.Bemerkung);

                cmd.Parameters.AddWithValue(
                    "@Id",
                    einnahme.Id);

                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Deletes the row with this Id; an Id with no row does nothing and raises no error.
        /// </summary>
        public void Löschen(int id)
        {
            using (SQLiteConnection conn =
                   DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql =
                    "DELETE FROM Einnahmen WHERE Id=@Id";

                using SQLiteCommand cmd =
                    new SQLiteCommand(
                        sql,
                        conn);

                cmd.Parameters.AddWithValue(
                    "@Id",
                    id);

                cmd.ExecuteNonQuery();
            }
        }
    }
}
