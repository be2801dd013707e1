using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    /// <summary>
    /// Reads the semicolon-separated CSV files that ExportService writes. Columns are found by
    /// their header name, so the gross and the net layout both work. Nothing is saved here; the
    /// caller stores the returned entries.
    /// </summary>
    public class ImportService
    {
        /// <summary>
        /// The amount is read from Netto when betragIstNetto is set, else from Brutto. The other
        /// amount and the VAT follow from Steuersatz, as in EinnahmeDialog.
        /// </summary>
        public List<Einnahme> ImportiereEinnahmen(string dateipfad, bool betragIstNetto)
        {
            string betragSpalte = betragIstNetto ? "Netto" : "Brutto";

            List<CsvZeile> zeilen = LeseZeilen(
                dateipfad,
                "Datum", "Rechnung", "Auftraggeber", betragSpalte, "Steuersatz", "Bezahlt");

            List<Einnahme> liste = new List<Einnahme>();

            foreach (CsvZeile zeile in zeilen)
            {
                Einnahme e = new Einnahme();

                e.Datum = zeile.Datum("Datum");
                e.Rechnungsnummer = zeile.Text("Rechnung");
                e.Kunde = zeile.Text("Auftraggeber");
                e.Steuersatz = zeile.Zahl("Steuersatz");
                e.Bezahlt = zeile.Wahrheitswert("Bezahlt");

                decimal betrag = zeile.Betrag(betragSpalte);

                e.Netto = betragIstNetto ? betrag : Netto(betrag, e.Steuersatz);
                e.Brutto = betragIstNetto ? Brutto(betrag, e.Steuersatz) : betrag;
                e.Umsatzsteuer = e.Brutto - e.Netto;

                liste.Add(e);
            }

            return liste;
        }

        /// <summary>
        /// Works like ImportiereEinnahmen, with the VAT as Vorsteuer, as in AusgabeDialog.
        /// </summary>
        public List<Ausgabe> ImportiereAusgaben(string dateipfad, bool betragIstNetto)
        {
            string betragSpalte = betragIstNetto ? "Netto" : "Brutto";

            List<CsvZeile> zeilen = LeseZeilen(
                dateipfad,
                "Datum", "Belegnummer", "Lieferant", "Kategorie", "Beschreibung",
                betragSpalte, "Steuersatz", "Bezahlt", "Privat", "Bemerkung");

            List<Ausgabe> liste = new List<Ausgabe>();

            foreach (CsvZeile zeile in zeilen)
            {
                Ausgabe a = new Ausgabe();

                a.Datum = zeile.Datum("Datum");
                a.Belegnummer = zeile.Text("Belegnummer");
                a.Lieferant = zeile.Text("Lieferant");
                a.Kategorie = zeile.Text("Kategorie");
                a.Beschreibung = zeile.Text("Beschreibung");
                a.Steuersatz = zeile.Zahl("Steuersatz");
                a.Bezahlt = zeile.Wahrheitswert("Bezahlt");
                a.Privat = zeile.Wahrheitswert("Privat");
                a.Bemerkung = zeile.Text("Bemerkung");

                decimal betrag = zeile.Betrag(betragSpalte);

                a.Netto = betragIstNetto ? betrag : Netto(betrag, a.Steuersatz);
                a.Brutto = betragIstNetto ? Brutto(betrag, a.Steuersatz) : betrag;
                a.Vorsteuer = a.Brutto - a.Netto;

                liste.Add(a);
            }

            return liste;
        }

        private decimal Netto(decimal brutto, int steuersatz)
        {
            return brutto / (1 + steuersatz / 100m);
        }

        private decimal Brutto(decimal netto, int steuersatz)
        {
            return netto * (1 + steuersatz / 100m);
        }

        /// <summary>
        /// The first line is the header. Every named column must be in it, else the exception
        /// names the missing one. Blank lines are skipped.
        /// </summary>
        private List<CsvZeile> LeseZeilen(string dateipfad, params string[] spalten)
        {
            List<(int Nummer, string[] Felder)> saetze =
                LeseSaetze(File.ReadAllText(dateipfad, Encoding.UTF8));

            if (saetze.Count == 0)
                throw new InvalidDataException("Die CSV-Datei ist leer.");

            string[] kopf = saetze[0].Felder;

            foreach (string spalte in spalten)
            {
                if (Array.IndexOf(kopf, spalte) < 0)
                    throw new InvalidDataException(
                        $"Die Spalte '{spalte}' fehlt in der CSV-Datei.");
            }

            List<CsvZeile> liste = new List<CsvZeile>();

            for (int i = 1; i < saetze.Count; i++)
            {
                if (saetze[i].Felder.Length == 1 && string.IsNullOrWhiteSpace(saetze[i].Felder[0]))
                    continue;

                liste.Add(new CsvZeile(saetze[i].Nummer, kopf, saetze[i].Felder));
            }

            return liste;
        }

        /// <summary>
        /// Splits the text into records of fields, each with the number of the line it starts on.
        /// A field that begins with a quote runs to its closing quote and may hold semicolons and
        /// line breaks; "" in it stands for one quote, as ExportService writes it.
        /// </summary>
        private static List<(int Nummer, string[] Felder)> LeseSaetze(string text)
        {
            List<(int Nummer, string[] Felder)> saetze = new List<(int Nummer, string[] Felder)>();
            List<string> felder = new List<string>();
            StringBuilder feld = new StringBuilder();
            bool inAnfuehrung = false;
            int zeile = 1;
            int start = 1;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                bool zeilenende = c == '\n' || (c == '\r' && (i + 1 == text.Length || text[i + 1] != '\n'));

                if (zeilenende)
                    zeile++;

                if (inAnfuehrung)
                {
                    if (c != '"')
                        feld.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        feld.Append(text[++i]);
                    else
                        inAnfuehrung = false;
                }
                else if (c == '"' && feld.Length == 0)
                    inAnfuehrung = true;
                else if (c == ';' || zeilenende)
                {
                    felder.Add(feld.ToString());
                    feld.Clear();

                    if (zeilenende)
                    {
                        saetze.Add((start, felder.ToArray()));
                        felder.Clear();
                        start = zeile;
                    }
                }
                else if (c != '\r')
                    feld.Append(c);
            }

            if (feld.Length > 0 || felder.Count > 0)
            {
                felder.Add(feld.ToString());
                saetze.Add((start, felder.ToArray()));
            }

            return saetze;
        }

        /// <summary>
        /// One data line, read by column name. A value that cannot be read throws an exception
        /// naming the line, the column and the value.
        /// </summary>
        private class CsvZeile
        {
            private readonly int _nummer;
            private readonly Dictionary<string, string> _werte = new Dictionary<string, string>();

            public CsvZeile(int nummer, string[] kopf, string[] felder)
            {
                _nummer = nummer;

                for (int i = 0; i < kopf.Length && i < felder.Length; i++)
                {
                    _werte[kopf[i]] = felder[i];
                }
            }

            public string Text(string spalte)
            {
                return _werte.TryGetValue(spalte, out string wert) ? wert : "";
            }

            public DateTime Datum(string spalte)
            {
                if (!DateTime.TryParseExact(Text(spalte).Trim(), "dd.MM.yyyy",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime wert))
                    throw Fehler(spalte);

                return wert;
            }

            /// <summary>
            /// Commas become dots before the invariant parse, as in the dialogs, so the amounts
            /// that ExportService writes in any culture read back.
            /// </summary>
            public decimal Betrag(string spalte)
            {
                if (!decimal.TryParse(Text(spalte).Replace(",", "."), NumberStyles.Any,
                        CultureInfo.InvariantCulture, out decimal wert))
                    throw Fehler(spalte);

                return wert;
            }

            public int Zahl(string spalte)
            {
                if (!int.TryParse(Text(spalte).Trim(), NumberStyles.Integer,
                        CultureInfo.InvariantCulture, out int wert))
                    throw Fehler(spalte);

                return wert;
            }

            public bool Wahrheitswert(string spalte)
            {
                if (!bool.TryParse(Text(spalte).Trim(), out bool wert))
                    throw Fehler(spalte);

                return wert;
            }

            private InvalidDataException Fehler(string spalte)
            {
                return new InvalidDataException(
                    $"Zeile {_nummer}: Der Wert '{Text(spalte)}' in der Spalte '{spalte}' ist ungültig.");
            }
        }
    }
}
