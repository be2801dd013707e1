/*
 * Writes every income or expense record returned by EinnahmenService or AusgabenService to a
 * semicolon-separated CSV file. Each export builds the whole text in memory first and then
 * replaces the target file in a single write. Text fields pass through Feld, so a semicolon, quote
 * or line break inside them does not split a row.
 */
using System.Text;
using System.IO;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class ExportService
    {
        private readonly EinnahmenService _einnahmenService;
        private readonly AusgabenService _ausgabenService;

        public ExportService()
        {
            _einnahmenService = new EinnahmenService();
            _ausgabenService = new AusgabenService();
        }

        /// <summary>
        /// exportAlsNetto selects one of two layouts: six columns without Brutto and MwSt, or eight
        /// columns that include both. Each header must list its columns in the same order as the
        /// rows written after it.
        /// </summary>
        public void ExportiereEinnahmen(string dateipfad, bool exportAlsNetto)
        {
            var einnahmen = _einnahmenService.Laden();
            var csv = new StringBuilder();

            if (exportAlsNetto)
            {
                csv.AppendLine("Datum;Rechnung;Auftraggeber;Netto;Steuersatz;Bezahlt");
                foreach (var einnahme in einnahmen)
                {
                    // Dates use the fixed pattern dd.MM.yyyy, while amounts and Bezahlt are
                    // formatted by the current culture, so a decimal may appear as 12,50 and a
                    // bool as True or False.
                    csv.AppendLine(
                        $"{einnahme.Datum:dd.MM.yyyy};" +
                        $"{Feld(einnahme.Rechnungsnummer)};" +
                        $"{Feld(einnahme.Kunde)};" +
                        $"{einnahme.Netto};" +
                        $"{einnahme.Steuersatz};" +
                        $"{einnahme.Bezahlt}");
                }
            }
            else
            {
                csv.AppendLine("Datum;Rechnung;Auftraggeber;Brutto;Netto;MwSt;Steuersatz;Bezahlt");
                foreach (var einnahme in einnahmen)
                {
                    csv.AppendLine(
                        $"{einnahme.Datum:dd.MM.yyyy};" +
                        $"{Feld(einnahme.Rechnungsnummer)};" +
                        $"{Feld(einnahme.Kunde)};" +
                        $"{einnahme.Brutto};" +
                        $"{einnahme.Netto};" +
                        $"{einnahme.Umsatzsteuer};" +
                        $"{einnahme.Steuersatz};" +
                        $"{einnahme.Bezahlt}");
                }
            }

            // With Encoding.UTF8, File.WriteAllText writes a byte order mark at the start, and any
            // existing file at the path is overwritten.
            File.WriteAllText(dateipfad, csv.ToString(), Encoding.UTF8);
        }

        public void ExportiereAusgaben(string dateipfad, bool exportAlsNetto)
        {
            var ausgaben = _ausgabenService.Laden();
            var csv = new StringBuilder();
            
            // Header and row both have twelve columns, so adding a field means changing both lines
            // together.
            csv.AppendLine("Datum;Belegnummer;Lieferant;Kategorie;Beschreibung;Brutto;Netto;Vorsteuer;Steuersatz;Bezahlt;Privat;Bemerkung");

            foreach (var ausgabe in ausgaben)
            {
                csv.AppendLine(
                    $"{ausgabe.Datum:dd.MM.yyyy};" +
                    $"{Feld(ausgabe.Belegnummer)};" +
                    $"{Feld(ausgabe.Lieferant)};" +
                    $"{Feld(ausgabe.Kategorie)};" +
                    $"{Feld(ausgabe.Beschreibung)};" +
                    $"{ausgabe.Brutto};" +
                    $"{ausgabe.Netto};" +
                    $"{ausgabe.Vorsteuer};" +
                    $"{ausgabe.Steuersatz};" +
                    $"{ausgabe.Bezahlt};" +
                    $"{ausgabe.Privat};" +
                    $"{Feld(ausgabe.Bemerkung)}");
            }

            File.WriteAllText(dateipfad, csv.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// A text that holds a semicolon, a quote or a line break goes in quotes, its quotes
        /// doubled, so it stays one field; ImportService reads it back.
        /// </summary>
        private static string Feld(string text)
        {
            // Null passes through unchanged and is written as an empty field. For example, the
            // text a"b;c holds a quote and a semicolon, so it becomes "a""b;c".
            if (text == null || text.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0)
                return text;

            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
