/*
 * Writes the company master data into the existing Einstellungen row with Id 1 over a connection
 * that lives only for this call. The statement is only an UPDATE, so the row has to exist
 * beforehand. Without such a row nothing is stored and no error is raised.
 */
using System.Data.SQLite;
using USTToolPro.Helpers;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    /// <summary>
    /// Stores the company master data in the single settings row (Id 1) of Einstellungen.
    /// </summary>
    public class FirmaService
    {
        /// <summary>
        /// Every one of the nine columns is overwritten, so the caller must pass the complete set
        /// of values, not only the changed ones. The values are bound as parameters, so quotes or
        /// semicolons in them do not change the SQL statement.
        /// </summary>
        public void Speichern(Firma firma)
        {
            using (SQLiteConnection conn =
                DatabaseConnection.GetConnection())
            {
                conn.Open();

                string sql = @"
UPDATE Einstellungen SET
Firmenname=@Firmenname,
Strasse=@Strasse,
PLZ=@PLZ,
Ort=@Ort,
Telefon=@Telefon,
Email=@Email,
Finanzamt=@Finanzamt,
Steuernummer=@Steuernummer,
UStIdNr=@UStIdNr
WHERE Id=1";

                using SQLiteCommand cmd =
                    new SQLiteCommand(sql, conn);

                cmd.Parameters.AddWithValue(
                    "@Firmenname",
                    firma.Firmenname);

                cmd.Parameters.AddWithValue(
                    "@Strasse",
                    firma.Strasse);

                cmd.Parameters.AddWithValue(
                    "@PLZ",
                    firma.PLZ);

                cmd.Parameters.AddWithValue(
                    "@Ort",
                    firma.Ort);

                cmd.Parameters.AddWithValue(
                    "@Telefon",
                    firma.Telefon);

                cmd.Parameters.AddWithValue(
                    "@Email",
                    firma.Email);

                cmd.Parameters.AddWithValue(
                    "@Finanzamt",
                    firma.Finanzamt);

                cmd.Parameters.AddWithValue(
                    "@Steuernummer",
                    firma.Steuernummer);

                cmd.Parameters.AddWithValue(
                    "@UStIdNr",
                    firma.UStIdNr);

                cmd.ExecuteNonQuery();
            }
        }
    }
}
