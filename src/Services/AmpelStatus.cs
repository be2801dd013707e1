using LiveChartsCore.Kernel.Sketches;


using USTToolPro.Helpers;

using USTToolPro.Models;

namespace USTToolPro.Services
{
    /// <summary>
    /// Three-level traffic-light rating numbered from 1, so default(AmpelStatus), which is 0,
    /// matches no named member.
    /// </summary>
    public enum AmpelStatus
    {
        Gruen = 1,
        Gelb = 2,
        Rot = 3
    }
}
