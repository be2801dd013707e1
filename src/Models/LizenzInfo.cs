/*
 * Three plain classes describe a license: LizenzInfo plus nested product and customer records.
 * LizenzSignaturHelper joins most of their values into the signed text but leaves out Signatur,
 * LizenzTyp and OriginalGueltigBis.
 */
using System;

namespace USTToolPro.Models
{
    

    // ================= HAUPTKLASSE =================

    public class LizenzInfo
    {
        /// <summary>
        /// Produkt and Kunde must be set before the signature is checked, because
        /// LizenzSignaturHelper reads their members without a null check.
        /// </summary>
        public ProduktInfo Produkt { get; set; }

        public KundenInfo Kunde { get; set; }

        public string Lizenznummer { get; set; }

        public string LizenzTyp { get; set; }

        public int LizenzTypWert { get; set; }

        public DateTime Ausstellungsdatum { get; set; }

        public DateTime GueltigBis { get; set; }

        public string Signatur { get; set; }

        public string OriginalGueltigBis { get; set; }
    }

    // ================= PRODUKT =================

    public class ProduktInfo
    {
        public string ProduktID { get; set; }

        public string ProduktKuerzel { get; set; }

        public string Produktname { get; set; }

        public string Version { get; set; }
    }

    // ================= KUNDE =================

    public class KundenInfo
    {
        public string KundenID { get; set; }

        public string Vorname { get; set; }

        public string Nachname { get; set; }

        public string Firma { get; set; }

        public string EMail { get; set; }
    }
}
