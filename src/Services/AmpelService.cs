/*
 * Turns the analysis figures into a traffic-light status; the balance check runs first, so a
 * negative balance gives Rot whatever the other figures are.
 */
namespace USTToolPro.Services
{
    public class AmpelService
    {
        public AmpelStatus ErmittleStatus(
            Models.AnalyseKennzahlen analyse)
        {
            if (analyse.Guthaben < 0)
                return AmpelStatus.Rot;

            // The comparison is strict: with Einnahmen 1000, Ausgaben 700 and a reserve of 300 the
            // sum equals the income, so the result is Gelb, not Gruen.
            if (analyse.Einnahmen >
                analyse.Ausgaben +
                analyse.EmpfohleneSteuerruecklage)
            {
                return AmpelStatus.Gruen;
            }

            return AmpelStatus.Gelb;
        }
    }
}
