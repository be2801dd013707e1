/*
 * Bundles projected business and private amounts, with Zahllast derived on read instead of stored.
 */
namespace USTToolPro.Models
{
    public class AnalysePrognoseWerte
    {
        public decimal GeschaeftlicheEinnahmen
        { get; set; }

        public decimal GeschaeftlicheEinnahmenNetto
        { get; set; }

        public decimal Umsatzsteuer
        { get; set; }

        public decimal GeschaeftlicheAusgaben
        { get; set; }

        public decimal GeschaeftlicheAusgabenNetto
        { get; set; }

        public decimal Vorsteuer
        { get; set; }

        public decimal PrivateAusgaben
        { get; set; }

        public decimal PrivateEinnahmen
        { get; set; }

        public decimal Zahllast
        {
            get
            {
                // Computed on every read from the two stored taxes: 190 minus 76 gives 114. It
                // turns negative when Vorsteuer exceeds Umsatzsteuer, and it cannot be set
                // directly.
                return Umsatzsteuer - Vorsteuer;
            }
        }
    }
}
