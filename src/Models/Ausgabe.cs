/*
 * One expense record. Net, rate, input tax and gross are stored separately, and nothing here
 * checks that they agree.
 */
using System;

namespace USTToolPro.Models
{
    public class Ausgabe
    {
        public int Id { get; set; }

        public DateTime Datum { get; set; }

        public string Belegnummer { get; set; }

        public string Lieferant { get; set; }

        public string Kategorie { get; set; }

        public string Beschreibung { get; set; }

        public decimal Netto { get; set; }
        public int Steuersatz { get; set; }
        public decimal Vorsteuer { get; set; }


        public decimal Brutto { get; set; }

        public bool Bezahlt { get; set; }

        public string Bemerkung { get; set; }

        /// <summary>
        /// StatistikService puts an expense into its category pie only when Bezahlt is true and
        /// Privat is false.
        /// </summary>
        public bool Privat { get; set; }
    }
}
