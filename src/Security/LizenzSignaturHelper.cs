/*
 * Builds the exact text whose signature RsaLicenseValidator checks, joining product, customer and
 * license values with a pipe.
 */
using USTToolPro.Models;

namespace USTToolPro.Security
{
    /// <summary>
    /// Erzeugt den exakt gleichen Datensatz wie der Signaturgenerator.
    ///
    /// WICHTIG:
    /// - Keine Signatur enthalten
    /// - Reihenfolge niemals ändern
    /// - Trennzeichen bleibt |
    /// </summary>
    public static class LizenzSignaturHelper
    {
        public static string ErzeugeLizenzString(
            LizenzInfo lizenz)
        {
            // string.Join turns null members into empty fields, and the int type value uses its
            // ToString form. Both dates keep only year, month and day as eight digits, so the time
            // of day never reaches the text. Any change of a field's value, the order or the
            // separator does change it.
            return string.Join(
                "|",

                lizenz.Produkt.ProduktID,
                lizenz.Produkt.ProduktKuerzel,
                lizenz.Produkt.Produktname,
                lizenz.Produkt.Version,

                lizenz.Kunde.KundenID,
                lizenz.Kunde.Vorname,
                lizenz.Kunde.Nachname,
                lizenz.Kunde.Firma,
                lizenz.Kunde.EMail,

                lizenz.Lizenznummer,

                lizenz.LizenzTypWert,

                lizenz.Ausstellungsdatum
                    .ToString("yyyyMMdd"),

                lizenz.GueltigBis
                    .ToString("yyyyMMdd")
            );
        }
    }
}
