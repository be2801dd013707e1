/*
 * Company master data stored as plain strings plus an integer Id. Postal code and tax numbers are
 * strings, so leading zeros and separators are kept.
 */
namespace USTToolPro.Models
{
    public class Firma
    {
        public int Id { get; set; }

        public string Firmenname { get; set; }

        public string Strasse { get; set; }

        public string PLZ { get; set; }

        public string Ort { get; set; }

        public string Telefon { get; set; }

        public string Email { get; set; }

        public string Finanzamt { get; set; }

        public string Steuernummer { get; set; }

        public string UStIdNr { get; set; }
    }
}
