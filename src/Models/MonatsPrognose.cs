/*
 * Holds parallel lists for a forecast, where each index pairs a label with income, expense, profit
 * and balance values. The lists themselves can't be replaced, but their contents can change.
 */
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;

using System.Collections.Generic;

namespace USTToolPro.Models
{
    public class MonatsPrognose
    {
        public List<string> Labels { get; } = new();

        public List<decimal> Einnahmen { get; } = new();

        public List<decimal> Ausgaben { get; } = new();

        public List<decimal> Gewinn { get; } = new();

        public List<decimal> Guthaben { get; } = new();
    }
}
