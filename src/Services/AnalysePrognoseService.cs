/*
 * Turns a list of recurring Finanzposition entries into monthly figures. Berechnen totals one
 * average month per category, and BerechneMonatsPrognose walks forward month by month to project
 * income, costs and a running balance. Both convert each entry to a monthly amount through
 * MonatsWert, and Berechnen splits gross amounts into net and tax through Netto and Steuer. An
 * entry counts only if Aktiv is set and its StartDatum is not after the cut-off date, and the
 * projection leaves private entries out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class AnalysePrognoseService
    {
        /// <summary>
        /// Each total is one month's worth of every qualifying entry, not a sum over the range. An
        /// entry qualifies when it is active and has started by bis; von plays no part. Business
        /// income feeds three totals and business costs three more, while private entries get gross
        /// sums only.
        /// </summary>
        public AnalysePrognoseWerte Berechnen(

            List<Finanzposition> finanzpositionen,
            DateTime von,
            DateTime bis)
        {
            var werte = new AnalysePrognoseWerte();

            // AKTUELLER MONAT

            var heute = DateTime.Today;
            var monatsStart = new DateTime(
                heute.Year,
                heute.Month,
                1);
            var monatsEnde = monatsStart.AddMonths(1);

            // AKTIVE POSITIONEN

            var aktiveFinanzpositionen =
                finanzpositionen
                    .Where(p =>
                        p.Aktiv &&
                        p.StartDatum <= bis)
                    .ToList();

            // GESCHÄFTLICHE EINNAHMEN

            werte.GeschaeftlicheEinnahmen =

                aktiveFinanzpositionen

                .Where(p =>
                    p.IstEinnahme &&
                    !p.Privat)

                .Sum(p =>
                    MonatsWert(p));

            // Net and tax are rounded per entry before summing, so a total can differ by cents
            // from rounding the gross sum once. For 119 at 19 percent, one entry adds 100.00 here
            // and 19.00 to Umsatzsteuer.
            werte.GeschaeftlicheEinnahmenNetto =

                aktiveFinanzpositionen

                .Where(p =>
                    p.IstEinnahme &&
                    !p.Privat)

                .Sum(p =>
                    Netto(
                        MonatsWert(p),
                        p.MwStSatz));

            werte.Umsatzsteuer =

                aktiveFinanzpositionen

                .Where(p =>
                    p.IstEinnahme &&
                    !p.Privat)

                .Sum(p =>
                    Steuer(
                        MonatsWert(p),
                        p.MwStSatz));

            // AUSGABEN

            werte.GeschaeftlicheAusgaben =

                aktiveFinanzpositionen

                .Where(p =>
                    !p.IstEinnahme &&
                    !p.Privat)

                .Sum(p =>
                    MonatsWert(p));

            werte.GeschaeftlicheAusgabenNetto =

                aktiveFinanzpositionen

                .Where(p =>
                    !p.IstEinnahme &&
                    !p.Privat)

                .Sum(p =>
                    Netto(
                        MonatsWert(p),
                        p.MwStSatz));

            werte.Vorsteuer =

                aktiveFinanzpositionen

                .Where(p =>
                    !p.IstEinnahme &&
                    !p.Privat)

                .Sum(p =>
                    Steuer(
                        MonatsWert(p),
                        p.MwStSatz));

            // PRIVATE KOSTEN

            werte.PrivateAusgaben =

                aktiveFinanzpositionen

                .Where(p =>
                    !p.IstEinnahme &&
                    p.Privat)

                .Sum(p =>
                    MonatsWert(p));

            // PRIVATE EINNAHMEN

            werte.PrivateEinnahmen =

                aktiveFinanzpositionen

                .Where(p =>
                    p.IstEinnahme &&
                    p.Privat)

                .Sum(p =>
                    MonatsWert(p));

            return werte;
        }

        /// <summary>
        /// Starts at the 1st of the month after von and steps one month at a time while that day is
        /// not after bis. A von on the 15th therefore starts at the next month's 1st, and a bis on
        /// the 10th still includes its month. Each step appends one entry to each of the five
        /// lists, keeping them equally long; if bis lies before the first step, all stay empty.
        /// </summary>
        public MonatsPrognose BerechneMonatsPrognose(
            List<Finanzposition> finanzpositionen,
            DateTime von,
            DateTime bis,
            decimal startGuthaben)
        {
            var prognose = new MonatsPrognose();

            decimal aktuellesGuthaben = startGuthaben;

            DateTime aktuellerMonat =
                new DateTime(
                    von.Year,
                    von.Month,
                    1).AddMonths(1);

            while (aktuellerMonat <= bis)
            {
                // An entry whose StartDatum is after the month's 1st is left out of that month and
                // counts from the next one on.
                var aktiveFinanzpositionen =
                    finanzpositionen
                        .Where(p =>
                            p.Aktiv &&
                            p.StartDatum <= aktuellerMonat)
                        .ToList();

                decimal einnahmen =
                    aktiveFinanzpositionen

                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)

                        .Sum(p =>
                            MonatsWert(p));

                decimal ausgaben =
                    aktiveFinanzpositionen

                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)

                        .Sum(p =>
                            MonatsWert(p));

                decimal gewinn =
                    einnahmen - ausgaben;

                // The balance carries over, so with a start of 1000 and gains of 200 and then -50
                // the series reads 1200, then 1150.
                aktuellesGuthaben += gewinn;

                // DATEN SPEICHERN

                prognose.Labels.Add(
                    aktuellerMonat.ToString("MMM"));

                prognose.Einnahmen.Add(einnahmen);

                prognose.Ausgaben.Add(ausgaben);

                prognose.Gewinn.Add(gewinn);

                prognose.Guthaben.Add(
                    aktuellesGuthaben);

                aktuellerMonat =
                    aktuellerMonat.AddMonths(1);
            }

            return prognose;
        }
        /// <summary>
        /// Spreads an amount evenly over the months it covers, without rounding: 300 quarterly
        /// gives 100, and 1200 yearly gives 100. Monthly entries and any other Intervall value
        /// return Betrag unchanged.
        /// </summary>
        private decimal MonatsWert(
            Finanzposition position)
        {
            switch (position.Intervall)
            {
                case IntervallTyp.Monatlich:
                    return position.Betrag;

                case IntervallTyp.Quartalsweise:
                    return position.Betrag / 3m;

                case IntervallTyp.Halbjaehrlich:
                    return position.Betrag / 6m;

                case IntervallTyp.Jaehrlich:
                    return position.Betrag / 12m;

                default:
                    return position.Betrag;
            }
        }
        /// <summary>
        /// Takes the rate as a whole percent and divides it out of the gross, rounding to two
        /// places with Math.Round's default to-even midpoint rule: 119 at 19 gives 119 / 1.19 =
        /// 100.00. A rate of zero or less returns brutto unrounded.
        /// </summary>
        private decimal Netto(
            decimal brutto,
            int mwstSatz)
        {
            if (mwstSatz <= 0)
                return brutto;

            return Math.Round(
                brutto /
                (1m + mwstSatz / 100m),
                2);
        }

        /// <summary>
        /// Tax is the gross minus the rounded net from Netto: 119 at 19 gives 19.00. When the gross
        /// has at most two decimals, net and tax add back up to it exactly.
        /// </summary>
        private decimal Steuer(
            decimal brutto,
            int mwstSatz)
        {
            if (mwstSatz <= 0)
                return 0m;

            decimal netto =
                Netto(
                    brutto,
                    mwstSatz);

            return Math.Round(
                brutto - netto,
                2);
        }
    }
}
