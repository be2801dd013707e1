/*
 * Carries eight fixed-amount totals under the same property names DashboardKennzahlen uses:
 * business and private income and cost, plus net and tax parts for the business ones.
 */
namespace USTToolPro.Models
{
    public class FinanzpositionMonatswerte
    {
        public decimal GeschaeftlicheFixEinnahmen
        { get; set; }

        public decimal PrivateFixEinnahmen { get; set; }

        public decimal GeschaeftlicheFixkosten
        { get; set; }

        public decimal PrivateFixkosten { get; set; }

        public decimal GeschaeftlicheFixEinnahmenNetto { get; set; }

        public decimal GeschaeftlicheFixEinnahmenUmsatzsteuer { get; set; }

        public decimal GeschaeftlicheFixkostenNetto { get; set; }

        public decimal GeschaeftlicheFixkostenVorsteuer { get; set; }
    }
}
