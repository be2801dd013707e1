/*
 * Lists recurrence intervals from monthly to yearly; Monatlich has value 0.
 */
namespace USTToolPro.Models
{
    public enum IntervallTyp
    {
        Monatlich,
        Quartalsweise,
        Halbjaehrlich,
        Jaehrlich
    }
}
