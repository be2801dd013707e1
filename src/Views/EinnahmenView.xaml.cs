/*
 * Lists the stored income entries with totals for net, tax and gross, and offers add, edit and
 * delete. The control is its own DataContext. Laden refills one ObservableCollection from
 * EinnahmenService and then raises change notifications for the three totals, which are summed
 * afresh on every read. Each add, edit or delete ends with Laden, so the grid and the totals show
 * the stored state after every action.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using USTToolPro.Models;
using USTToolPro.Services;

namespace USTToolPro.Views
{
    public partial class EinnahmenView : UserControl, INotifyPropertyChanged
    {
        public ObservableCollection<Einnahme> Einnahmen { get; set; }

        /// <summary>
        /// Read by the edit and delete handlers; it raises no change notification of its own.
        /// </summary>
        public Einnahme AusgewaehlteEinnahme { get; set; }

        // ==========================

        // SUMMEN

        // ==========================

        public decimal SummeNetto
        {
            get
            {
                // Summed on each read, and an empty list yields 0. Bindings see new totals only
                // when AktualisiereSummen raises their notifications.
                decimal summe = 0;

                foreach (var e in Einnahmen)
                {
                    summe += e.Netto;
                }

                return summe;
            }
        }

        public decimal SummeUmsatzsteuer
        {
            get
            {
                decimal summe = 0;

                foreach (var e in Einnahmen)
                {
                    summe += e.Umsatzsteuer;
                }

                return summe;
            }
        }

        public decimal SummeBrutto
        {
            get
            {
                decimal summe = 0;

                foreach (var e in Einnahmen)
                {
                    summe += e.Brutto;
                }

                return summe;
            }
        }

        public EinnahmenView()
        {
            InitializeComponent();

            // Created before DataContext is set, so the sum getters never see a null collection.
            Einnahmen = new ObservableCollection<Einnahme>();

            DataContext = this;

            Laden();
        }

        private void Laden()
        {
            // The same collection instance is cleared and refilled, so bindings to it stay
            // attached.
            Einnahmen.Clear();

            var service = new EinnahmenService();

            foreach (var e in service.Laden())
            {
                Einnahmen.Add(e);
            }

            // Adding items notifies the collection's observers but not the sum properties, so
            // their notifications are raised here.
            AktualisiereSummen();
        }

        private void AktualisiereSummen()
        {
            OnPropertyChanged(nameof(SummeNetto));
            OnPropertyChanged(nameof(SummeUmsatzsteuer));
            OnPropertyChanged(nameof(SummeBrutto));
        }

        private void NeueEinnahme_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new EinnahmeDialog();
            // ShowDialog blocks until the dialog closes; the list is reloaded whether or not the
            // entry was saved.
            dialog.ShowDialog();
            Laden();
        }

        private void Loeschen_Click(object sender, RoutedEventArgs e)
        {
            if (AusgewaehlteEinnahme == null)
            {
                MessageBox.Show("Bitte zuerst eine Einnahme auswählen.");
                return;
            }

            var result = MessageBox.Show(
                "Möchten Sie diese Einnahme wirklich löschen?",
                "Löschen",
                MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                var service = new EinnahmenService();
                // Deletes by Id, then reloads so that the row and its share of the totals
                // disappear together.
                service.Löschen(AusgewaehlteEinnahme.Id);
                Laden();
            }
        }

        private void Bearbeiten_Click(object sender, RoutedEventArgs e)
        {
            if (AusgewaehlteEinnahme == null)
            {
                MessageBox.Show("Bitte zuerst eine Einnahme auswählen.");
                return;
            }

            var dialog = new EinnahmeDialog(AusgewaehlteEinnahme);
            dialog.ShowDialog();
            Laden();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(
                this,
                new PropertyChangedEventArgs(propertyName));
        }
    }
}
