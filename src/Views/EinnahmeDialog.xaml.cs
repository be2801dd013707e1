using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.Views
{
	// Dialog für das Anlegen/Bearbeiten von Einnahmen
	public partial class EinnahmeDialog : Window
	{
		// Aktuelles Einnahme-Objekt
		private Einnahme aktuelleEinnahme;

		// Konstruktor für neuen Eintrag
		public EinnahmeDialog()
		{
			InitializeComponent();
			aktuelleEinnahme = new Einnahme();

			// Standardwerte setzen
			DatumBox.SelectedDate = DateTime.Now;
			SteuerBox.SelectedIndex = 0;
		}

		// Konstruktor für Bearbeiten
		public EinnahmeDialog(Einnahme einnahme)
		{
			InitializeComponent();
			// The passed object is changed in place, but only on save; closing otherwise leaves it
			// untouched.
			aktuelleEinnahme = einnahme;

			// Daten in Felder laden
			DatumBox.SelectedDate = einnahme.Datum;
			RechnungBox.Text = einnahme.Rechnungsnummer;
			KundeBox.Text = einnahme.Kunde;
			BeschreibungBox.Text = einnahme.Beschreibung;
			// Despite its name, NettoBox holds the gross amount.
			NettoBox.Text = einnahme.Brutto.ToString("0.00");
			BezahltBox.IsChecked = einnahme.Bezahlt;

			// Steuersatz setzen
			if (einnahme.Steuersatz == 19)
				SteuerBox.SelectedIndex = 0;
			else if (einnahme.Steuersatz == 7)
				SteuerBox.SelectedIndex = 1;
			else
				SteuerBox.SelectedIndex = 2;

			Berechnen();
		}

		// Wird aufgerufen, wenn der Nettobetrag geändert wird
		private void Betrag_TextChanged(object sender, System.EventArgs e)
		{
			Berechnen();
		}

		// Wird aufgerufen, wenn Steuersatz geändert wird
		private void Betrag_TextChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			Berechnen();
		}

		// Berechnung von Netto/USt
		private void Berechnen()
		{
			// InvariantCulture bei Decimal/Double Parsing stabilisiert die Vorschau
			decimal intBrutto;
			// Replacing the comma lets "12,50" and "12.50" parse alike under InvariantCulture.
			bool valid = decimal.TryParse(NettoBox.Text.Replace(",", "."), System.Globalization.NumberStyles.Any,
										  System.Globalization.CultureInfo.InvariantCulture, out intBrutto);

			if (!valid)
			{
				NettoAnzeige.Text = "0,00 €";
				UstAnzeige.Text = "0,00 €";
				return;
			}

			// Steuersatz ermitteln
			int satz = 19;
			// Falls back to 19 when nothing is selected; the items' content strings from the XAML
			// are parsed as the rate.
			if (SteuerBox.SelectedItem is ComboBoxItem item)
				satz = Convert.ToInt32(item.Content);

			// Berechnung rückwärts (Brutto → Netto)
			decimal netto = intBrutto / (1 + (decimal)satz / 100);
			decimal ust = intBrutto - netto;

			// Ergebnisse anzeigen
			NettoAnzeige.Text = netto.ToString("0.00") + " €";
			UstAnzeige.Text = ust.ToString("0.00") + " €";
		}

		// Speichern/Aktualisieren-Button
		private void Speichern_Click(object sender, RoutedEventArgs e)
		{
			// Brutto validieren und in Objekt übernehmen
			// InvariantCulture bei Decimal/Double Parsing stabilisiert die Vorschau
			decimal intBrutto;
			if (!decimal.TryParse(NettoBox.Text.Replace(",", "."), System.Globalization.NumberStyles.Any,
								  System.Globalization.CultureInfo.InvariantCulture, out intBrutto))
			{
				MessageBox.Show("Bitte einen gültigen Bruttobetrag eingeben.");
				return;
			}

			if (!DatumBox.SelectedDate.HasValue)
			{
				MessageBox.Show("Bitte ein Datum auswählen.");
				return;
			}

			// Steuersatz ermitteln
			int satz = 19;
			if (SteuerBox.SelectedItem is ComboBoxItem item)
				satz = Convert.ToInt32(item.Content);

			// Objekt aktualisieren
			aktuelleEinnahme.Datum = DatumBox.SelectedDate.Value;
			aktuelleEinnahme.Rechnungsnummer = RechnungBox.Text;
			aktuelleEinnahme.Kunde = KundeBox.Text;
			aktuelleEinnahme.Beschreibung = BeschreibungBox.Text;
			aktuelleEinnahme.Steuersatz = satz;
			aktuelleEinnahme.Brutto = intBrutto;

			// Netto und USt aus Brutto ableiten (Brutto-Modell: Netto wird nicht eingegeben)
			aktuelleEinnahme.Netto = intBrutto / (1 + (decimal)satz / 100);
			aktuelleEinnahme.Umsatzsteuer = intBrutto - aktuelleEinnahme.Netto;

			// IsChecked is nullable; null counts as unpaid.
			aktuelleEinnahme.Bezahlt = BezahltBox.IsChecked == true;

			// Über den Service speichern oder aktualisieren
			var service = new EinnahmenService();

			// Id 0 marks a record not yet stored.
			if (aktuelleEinnahme.Id == 0)
				service.Speichern(aktuelleEinnahme);
			else
				service.Aktualisieren(aktuelleEinnahme);

			// Dialog als OK schließen
			DialogResult = true;
			Close();
		}
	}
}
