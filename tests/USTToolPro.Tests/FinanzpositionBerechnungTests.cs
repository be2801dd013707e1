/*
 * Tests the calculations of FinanzpositionBerechnungService on in-memory positions, without a
 * database. Position builds a business expense that starts on 1 January 2024 with no VAT unless
 * the arguments say otherwise. Each test then checks how amounts are spread per month, which
 * positions count, and how net and tax are rounded.
 */
using System;
using System.Collections.Generic;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    public class FinanzpositionBerechnungTests
    {
        private readonly FinanzpositionBerechnungService _service = new FinanzpositionBerechnungService();

        private static readonly DateTime Januar = new DateTime(2024, 1, 1);
        private static readonly DateTime Dezember = new DateTime(2024, 12, 31);

        private static Finanzposition Position(decimal betrag, IntervallTyp intervall,
            bool einnahme = false, bool privat = false, string start = "2024-01-01", int mwSt = 0)
        {
            return new Finanzposition
            {
                Betrag = betrag, Intervall = intervall, IstEinnahme = einnahme, Privat = privat,
                StartDatum = DateTime.Parse(start), MwStSatz = mwSt
            };
        }

        [Theory]
        [InlineData(IntervallTyp.Monatlich, 100)]
        [InlineData(IntervallTyp.Quartalsweise, 300)]
        [InlineData(IntervallTyp.Halbjaehrlich, 600)]
        [InlineData(IntervallTyp.Jaehrlich, 1200)]
        public void Monatsanteil_JeIntervall(IntervallTyp intervall, int betrag)
        {
            List<Finanzposition> positionen = new List<Finanzposition> { Position(betrag, intervall) };

            // Each amount divided by its interval's months gives 100: 100/1, 300/3, 600/6 and
            // 1200/12. The whole-year range still yields 100, a single monthly share.
            Assert.Equal(100m, _service.BerechneFixkosten(positionen, Januar, Dezember));
        }

        [Fact]
        public void Zeitraumwerte_ZaehlenNurAktiveMonateAbStart()
        {
            Finanzposition inaktiv = Position(70m, IntervallTyp.Monatlich);
            inaktiv.Aktiv = false;

            List<Finanzposition> positionen = new List<Finanzposition>
            {
                Position(50m, IntervallTyp.Monatlich, start: "2024-03-15"),
                Position(80m, IntervallTyp.Monatlich, start: "2025-01-01"),
                inaktiv
            };

            FinanzpositionMonatswerte werte = _service.BerechneZeitraumwerte(positionen, Januar, Dezember);

            // 500 is 50 for the ten months March to December, so the start month counts although
            // the position begins on the 15th; the 2025 position and the inactive one add nothing.
            Assert.Equal(500m, werte.GeschaeftlicheFixkosten);
            Assert.Equal(500m, werte.GeschaeftlicheFixkostenNetto);
            Assert.Equal(0m, werte.GeschaeftlicheFixkostenVorsteuer);
            Assert.Equal(0m, werte.PrivateFixkosten);
        }

        [Fact]
        public void NettoUndSteuer_WerdenJeMonatGerundet()
        {
            List<Finanzposition> positionen = new List<Finanzposition>
            {
                Position(1190m, IntervallTyp.Jaehrlich, einnahme: true, mwSt: 19)
            };

            FinanzpositionMonatswerte werte = _service.BerechneMonatswerte(positionen, Januar, Dezember);

            // Gross holds the unrounded share 1190/12, while net and tax equal twelve rounded
            // monthly values: 99.1667/1.19 rounds to 83.33 and 99.1667 − 83.33 rounds to 15.84,
            // giving 999.96 and 190.08 instead of 1000 and 190.
            Assert.Equal(1190m / 12m, werte.GeschaeftlicheFixEinnahmen);
            Assert.Equal(999.96m, werte.GeschaeftlicheFixEinnahmenNetto);
            Assert.Equal(190.08m, werte.GeschaeftlicheFixEinnahmenUmsatzsteuer);
            Assert.Equal(0m, werte.PrivateFixEinnahmen);
        }

        [Fact]
        public void FaelligePrivateFixkosten_BisZumStichtag()
        {
            List<Finanzposition> positionen = new List<Finanzposition>
            {
                Position(1200m, IntervallTyp.Jaehrlich, privat: true),
                Position(500m, IntervallTyp.Monatlich, privat: false),
                Position(500m, IntervallTyp.Monatlich, einnahme: true, privat: true),
                Position(500m, IntervallTyp.Monatlich, privat: true, start: "2024-04-01")
            };

            // Only the first position is a private expense that has started by 10 March 2024. The
            // 300 equals three monthly shares of 100 for January to March; the business, income
            // and April positions add nothing.
            Assert.Equal(300m, _service.BerechneFaelligePrivateFixkosten(positionen, new DateTime(2024, 3, 10)));
        }
    }
}
