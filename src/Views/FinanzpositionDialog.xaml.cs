/*
 * Edit dialog for a single Finanzposition: the parameterless constructor prepares a new entry with
 * default control values, the other fills the controls from an existing one, and Speichern_Click
 * writes the controls back and stores the position. Id 0 marks a new record, which is inserted;
 * any other Id is updated. Combo-box indices map straight to values: TypBox 1 means income,
 * BereichBox 1 means private, the IntervallBox index is the IntervallTyp value, and SteuerBox 0, 1
 * and 2 stand for 19, 7 and 0 percent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.Views;

public partial class FinanzpositionDialog : Window
{
    private Finanzposition aktuellePosition;

    private FinanzpositionService service;

    public FinanzpositionDialog()
    {
        InitializeComponent();

        aktuellePosition = new Finanzposition();
        service = new FinanzpositionService();

        AktivRadio.IsChecked = true;
        StartDatumPicker.SelectedDate = DateTime.Today;
        IntervallBox.SelectedIndex = 0;
        BereichBox.SelectedIndex = 0;
        TypBox.SelectedIndex = 0;
        SteuerBox.SelectedIndex = 2;
    }

    public FinanzpositionDialog(Finanzposition position)
    {
        InitializeComponent();

        aktuellePosition = position;
        service = new FinanzpositionService();
        BezeichnungBox.Text = position.Bezeichnung;
        BetragBox.Text = position.Betrag.ToString("0.00");
        TypBox.SelectedIndex = position.IstEinnahme ? 1 : 0;
        BereichBox.SelectedIndex = position.Privat ? 1 : 0;

        if (position.Aktiv)
        {
            AktivRadio.IsChecked = true;
        }
        else
        {
            PassivRadio.IsChecked = true;
        }

        StartDatumPicker.SelectedDate = position.StartDatum;
        IntervallBox.SelectedIndex = (int)position.Intervall;
        // Rates other than 19 and 7 select index 2, which Speichern_Click turns back into 0.
        switch (position.MwStSatz)
        {
            case 19:
                SteuerBox.SelectedIndex = 0;
                break;
            case 7:
                SteuerBox.SelectedIndex = 1;
                break;
            default:
                SteuerBox.SelectedIndex = 2;
                break;
        }
    }

    private void Speichern_Click(object sender, RoutedEventArgs e)
    {
        // Commas become dots and parsing is culture-invariant, so "12,50" reads as 12.50;
        // "1.234,50" becomes "1.234.50" and fails with the message below.
        if (!decimal.TryParse(BetragBox.Text.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var result))
        {
            MessageBox.Show("Bitte einen gültigen Betrag eingeben.", "Finanz-Cockpit Pro", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return;
        }

        aktuellePosition.Bezeichnung = BezeichnungBox.Text;
        aktuellePosition.Betrag = result;
        aktuellePosition.MwStSatz = SteuerBox.SelectedIndex switch
        {
            0 => 19,
            1 => 7,
            _ => 0,
        };
        aktuellePosition.IstEinnahme = TypBox.SelectedIndex == 1;
        aktuellePosition.Privat = BereichBox.SelectedIndex == 1;
        aktuellePosition.Aktiv = AktivRadio.IsChecked ?? false;
        // An empty date picker falls back to today.
        aktuellePosition.StartDatum = StartDatumPicker.SelectedDate ?? DateTime.Today;
        aktuellePosition.Intervall = (IntervallTyp)IntervallBox.SelectedIndex;

        if (aktuellePosition.Id == 0)
        {
            service.Speichern(aktuellePosition);
        }
        else
        {
            service.Aktualisieren(aktuellePosition);
        }

        // DialogResult true tells the caller of ShowDialog that the position was stored;
        // Abbrechen_Click sets false instead.
        DialogResult = true;
        Close();
    }

    private void Abbrechen_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
