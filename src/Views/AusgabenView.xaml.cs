/*
 * Lists expenses loaded from AusgabenService and shows their gross, net and input-tax totals. The
 * control is its own DataContext and raises PropertyChanged itself. Every add, edit or delete goes
 * through the service or AusgabeDialog and is followed by Laden. Laden refills the collection and
 * announces the totals again.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using USTToolPro.Models;
using USTToolPro.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace USTToolPro.Views
{
    public partial class AusgabenView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once in the constructor and refilled in place by Laden, so bindings keep the
        /// same collection instance.
        /// </summary>
        public ObservableCollection<Ausgabe> Ausgaben
        {
            get;
            set;
        }

        public AusgabenView()
        {
            InitializeComponent();

            Ausgaben =
                new ObservableCollection<Ausgabe>();

            DataContext = this;

            Laden();
        }

        private void Laden()
        {
            // Clearing first means the list mirrors exactly what the service returns, with no
            // leftovers or duplicates from the previous load.
            Ausgaben.Clear();

            AusgabenService service =
                new AusgabenService();

            foreach (
                Ausgabe a
                in service.Laden())
            {
                Ausgaben.Add(a);
            }

            // The totals are computed properties with no change events of their own, so they are
            // announced here after each reload.
            AktualisiereSummen();
        }

        private void AktualisiereSummen()
        {
            OnPropertyChanged(nameof(SummeBrutto));
            OnPropertyChanged(nameof(SummeNetto));
            OnPropertyChanged(nameof(SummeVorsteuer));
        }

        private Ausgabe ausgewaehlteAusgabe;

        public Ausgabe AusgewaehlteAusgabe
        {
            get
            {
                return ausgewaehlteAusgabe;
            }

            set
            {
                ausgewaehlteAusgabe = value;
                OnPropertyChanged(nameof(AusgewaehlteAusgabe));
            }
        }


        /// <summary>
        /// Recomputed by summing over the whole collection on every read; an empty list gives 0.
        /// The two following totals work the same way.
        /// </summary>
        public decimal SummeBrutto
        {
            get
            {
                decimal summe = 0;

                foreach (Ausgabe a in Ausgaben)
                    summe += a.Brutto;

                return summe;
            }
        }

        public decimal SummeNetto
        {
            get
            {
                decimal summe = 0;

                foreach (Ausgabe a in Ausgaben)
                    summe += a.Netto;

                return summe;
            }
        }

        public decimal SummeVorsteuer
        {
            get
            {
                decimal summe = 0;

                foreach (Ausgabe a in Ausgaben)
                    summe += a.Vorsteuer;

                return summe;
            }
        }

        private void NeueAusgabe_Click(
            object sender,
            RoutedEventArgs e)
        {
            AusgabeDialog dlg =
                new AusgabeDialog();

            // Reloads after the dialog closes whatever its result, so a cancelled dialog still
            // triggers a full reload.
            dlg.ShowDialog();

            Laden();
        }

        private void Bearbeiten_Click(
            object sender,
            RoutedEventArgs e)
        {
            if (AusgewaehlteAusgabe == null)
            {
                MessageBox.Show(
                    "Bitte zuerst eine Ausgabe auswählen."
                );

                return;
            }

            // The selected expense is handed to the dialog, and the list is reloaded from the
            // service afterwards.
            AusgabeDialog dlg =
                new AusgabeDialog(
                    AusgewaehlteAusgabe
                );

            dlg.ShowDialog();

            Laden();
        }

        private void Loeschen_Click(
            object sender,
            RoutedEventArgs e)
        {
            if (
                AusgewaehlteAusgabe
                == null)
            {
                MessageBox.Show(
                    "Bitte zuerst eine Ausgabe auswählen."
                );

                return;
            }

            MessageBoxResult result =
                MessageBox.Show(
                    "Möchten Sie diese Ausgabe wirklich löschen?",
                    "Löschen",
                    MessageBoxButton.YesNo
                );

            if (
                result
                ==
                MessageBoxResult.Yes
            )
            {
                AusgabenService service =
                    new AusgabenService();

                // Deletes by Id only after the user confirms with Yes; declining leaves the list
                // untouched.
                service.Löschen(
                    AusgewaehlteAusgabe.Id
                );

                Laden();
            }
        }

        public event PropertyChangedEventHandler
                PropertyChanged;

        private void OnPropertyChanged(
            string name)
        {
            // Raising is skipped when no handler is subscribed, avoiding a null invocation.
            if (
                PropertyChanged
                != null)
            {
                PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(
                        name
                    )
                );
            }
        }
    }
}
