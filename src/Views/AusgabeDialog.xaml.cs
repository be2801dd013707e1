/*
 * Dialog for entering a new expense or editing an existing one. The gross amount and the selected
 * tax rate drive a live preview of the net amount and input tax. On save, the form values are
 * written into the held expense, net and input tax are recomputed, and the expense goes to
 * AusgabenService, inserted when its Id is 0 and updated otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using USTToolPro.Models;
using USTToolPro.Services;
using System.Globalization;

namespace USTToolPro.Views
{
    public partial class AusgabeDialog : Window
    {
        /// <summary>
        /// The expense being edited: a new instance in create mode, or the one passed in for
        /// editing.
        /// </summary>
        private Ausgabe aktuelleAusgabe;

        public AusgabeDialog()
        {
            InitializeComponent();
            aktuelleAusgabe = new Ausgabe();
            DatumBox.SelectedDate = DateTime.Now;
            SteuerBox.SelectedIndex = 0;
        }

        public AusgabeDialog(Ausgabe ausgabe)
        {
            InitializeComponent();

            aktuelleAusgabe = ausgabe;

            DatumBox.SelectedDate = ausgabe.Datum;
            BelegnummerBox.Text = ausgabe.Belegnummer;
            LieferantBox.Text = ausgabe.Lieferant;
            KategorieBox.Text = ausgabe.Kategorie;
            BeschreibungBox.Text = ausgabe.Beschreibung;
            BruttoBox.Text = ausgabe.Brutto.ToString("0.00");

            BezahltBox.IsChecked = ausgabe.Bezahlt;
            PrivatBox.IsChecked = ausgabe.Privat;
            BemerkungBox.Text = ausgabe.Bemerkung;

            // Maps the stored rate to a combo index: 19 selects index 0, 7 selects index 1, and
            // any other rate falls to index 2.
            if (ausgabe.Steuersatz == 19)
                SteuerBox.SelectedIndex = 0;
            else if (ausgabe.Steuersatz == 7)
                SteuerBox.SelectedIndex = 1;
            else
                SteuerBox.SelectedIndex = 2;

            // Runs once all fields are loaded, so the preview reflects the stored gross amount and
            // rate.
            Berechnen();
        }

        private void Betrag_TextChanged(object sender, TextChangedEventArgs e)
        {
            Berechnen();
        }

        private void SteuerBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Berechnen();
        }

        private void Berechnen()
        {
            // Commas become dots before the invariant parse, so "119,00" and "119.00" both give
            // 119.
            if (!decimal.TryParse(
                BruttoBox.Text.Replace(",", "."),
                NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out decimal brutto))
            {
                NettoAnzeige.Text = "0,00 €";
                VorsteuerAnzeige.Text = "0,00 €";
                return;
            }

            // Falls back to 19 when no ComboBoxItem is selected; otherwise the item's content must
            // convert to an integer.
            int steuer = 19;

            if (SteuerBox.SelectedItem is ComboBoxItem item)
                steuer = Convert.ToInt32(item.Content);

            // The 100m literal keeps the division in decimal; for example, 119 gross at 19 gives
            // 119 / 1.19 = 100 net and 19 input tax.
            decimal netto = brutto / (1 + steuer / 100m);
            decimal vorsteuer = brutto - netto;

            NettoAnzeige.Text = netto.ToString("0.00") + " €";
            VorsteuerAnzeige.Text = vorsteuer.ToString("0.00") + " €";
        }

        private void Speichern_Click(object sender, RoutedEventArgs e)
        {
            if (!decimal.TryParse(
                BruttoBox.Text.Replace(",", "."),
                NumberStyles.Any,
                CultureInfo.InvariantCulture,
                out decimal brutto))
            {
                MessageBox.Show("Bitte einen gültigen Bruttobetrag eingeben.");
                return;
            }

            int steuer = 19;

            if (SteuerBox.SelectedItem is ComboBoxItem item)
                steuer = Convert.ToInt32(item.Content);

            // An empty date picker saves the current time.
            aktuelleAusgabe.Datum = DatumBox.SelectedDate ?? DateTime.Now;
            aktuelleAusgabe.Belegnummer = BelegnummerBox.Text;
            aktuelleAusgabe.Lieferant = LieferantBox.Text;
            aktuelleAusgabe.Kategorie = KategorieBox.Text;
            aktuelleAusgabe.Beschreibung = BeschreibungBox.Text;

            aktuelleAusgabe.Brutto = brutto;
            aktuelleAusgabe.Steuersatz = steuer;
            // Recomputed from the parsed values rather than read back from the preview text.
            aktuelleAusgabe.Netto = brutto / (1 + steuer / 100m);
            aktuelleAusgabe.Vorsteuer = brutto - aktuelleAusgabe.Netto;

            aktuelleAusgabe.Bezahlt = BezahltBox.IsChecked == true;
            aktuelleAusgabe.Privat = PrivatBox.IsChecked == true;
            aktuelleAusgabe.Bemerkung = BemerkungBox.Text;

            AusgabenService service = new AusgabenService();

            if (aktuelleAusgabe.Id == 0)
                service.Speichern(aktuelleAusgabe);
            else
                service.Aktualisieren(aktuelleAusgabe);

            // Tells the caller the dialog ended with a save.
            DialogResult = true;
            Close();
        }
    }
}
