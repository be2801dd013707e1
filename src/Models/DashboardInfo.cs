/*
 * Holds net, tax and gross totals for income and expenses and derives two figures from them.
 * Example: EinnahmenNetto 1000 and AusgabenNetto 400 give Gewinn 600. EinnahmenUSt 190 and
 * Vorsteuer 76 give Zahllast 114, which turns negative when Vorsteuer is larger.
 */
namespace USTToolPro.Models
{
    public class DashboardInfo
    {
        public decimal EinnahmenNetto { get; set; }

        public decimal EinnahmenUSt { get; set; }

        public decimal EinnahmenBrutto { get; set; }

        public decimal AusgabenNetto { get; set; }

        public decimal Vorsteuer { get; set; }

        public decimal AusgabenBrutto { get; set; }

        // ========================================
        // Berechnungen
        // ========================================

        public decimal Gewinn
        {
            get
            {
                return EinnahmenNetto - AusgabenNetto;
            }
        }

        public decimal Zahllast
        {
            get
            {
                return EinnahmenUSt - Vorsteuer;
            }
        }
    }
}
