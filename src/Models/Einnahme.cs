/*
 * One income record. Netto, Steuersatz, Umsatzsteuer and Brutto are stored separately, and no code
 * here derives one from another or checks that they agree.
 */
using System;

namespace USTToolPro.Models
{
    public class Einnahme
    {
        public int Id { get; set; }

        public DateTime Datum { get; set; }

        public string Rechnungsnummer { get; set; }

        public string Kunde { get; set; }

        public string Beschreibung { get; set; }
        public decimal Netto { get; set; }

        public int Steuersatz { get; set; }
        public decimal Brutto { get; set; }

        public decimal Umsatzsteuer { get; set; }

        public bool Bezahlt { get; set; }

        public string Bemerkung { get; set; }
    }
}
