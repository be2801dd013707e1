/*
 * A recurring financial item. Its defaults make a new instance an active, non-private,
 * expense-side item with a 0 % rate and a monthly interval starting today.
 */
using System;

namespace USTToolPro.Models
{
    public class Finanzposition
    {
        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        public decimal Betrag { get; set; }

        public int MwStSatz { get; set; } = 0;

        public bool IstEinnahme { get; set; } = false;

        public bool Privat { get; set; } = false;

        public bool Aktiv { get; set; } = true;

        public DateTime StartDatum { get; set; }
            = DateTime.Today;

        public IntervallTyp Intervall { get; set; }
            = IntervallTyp.Monatlich;

        /// <summary>
        /// Takes today's day of month at construction, so the value lies between 1 and 31 and
        /// depends on when the object is created.
        /// </summary>
        public int Abrechnungstag { get; set; }
            = DateTime.Today.Day;

        // ================= ANZEIGE =================

        public string TypAnzeige
        {
            get
            {
                return IstEinnahme
                    ? "Einnahme"
                    : "Ausgabe";
            }
        }

        public string MwStAnzeige
        {
            get
            {
                // Formats the whole-number rate with a space before the percent sign: 19 gives "19
                // %".
                return $"{MwStSatz} %";
            }
        }
    }
}
