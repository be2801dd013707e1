/*
 * Turns recurring financial positions into monthly and period totals, split into income or expense
 * and business or private. FiltereGueltigePositionen chooses the active positions that start no
 * later than the period end, and BerechneMonatswert spreads each amount over one month.
 * BerechneAktiveMonate or BerechneFaelligeMonate supplies the month count to multiply by, and
 * BerechneNetto and BerechneSteuer split a gross amount by the position's VAT rate.
 * BerechneZukuenftigeAusgaben instead steps through the months one by one and adds the full amount
 * whenever a payment falls due. The class holds no state, so its methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using USTToolPro.Models;

namespace USTToolPro.Services
{
    public class FinanzpositionBerechnungService
    {
        /// <summary>
        /// Only Aktiv and a start on or before bis decide, and von is not tested. Because positions
        /// have no end date, anything that started earlier still counts. Null input gives an empty
        /// list, which makes every sum built on it 0.
        /// </summary>
        public List<Finanzposition> FiltereGueltigePositionen(
            List<Finanzposition> positionen,
            DateTime von,
            DateTime bis)
        {
            if (positionen == null)
                return new List<Finanzposition>();

            return positionen
                .Where(p =>
                    p.Aktiv &&
                    p.StartDatum <= bis)
                .ToList();
        }

        /// <summary>
        /// Spreads the amount to a monthly share: quarterly 300 gives 100, half-yearly 300 gives
        /// 50, and yearly 1200 gives 100. Any interval not listed counts as monthly. No rounding
        /// happens here.
        /// </summary>
        private decimal BerechneMonatswert(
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
        /// Treats the amount as gross and removes VAT: 119 at a rate of 19 gives 119 / 1.19 =
        /// 100.00. A rate of 0 or less returns the amount unchanged. Math.Round with two digits
        /// uses banker's rounding, so an exact half cent goes to the even cent.
        /// </summary>
        private decimal BerechneNetto(
            decimal brutto,
            int mwstSatz)
        {
            if (mwstSatz <= 0)
                return brutto;

            return Math.Round(
                brutto / (1m + (decimal)mwstSatz / 100m),
                2);
        }

        /// <summary>
        /// Tax is the gross amount minus the already rounded net, so the rounding falls on the net
        /// first: 119 at 19 gives 119 - 100.00 = 19.00.
        /// </summary>
        private decimal BerechneSteuer(
            decimal brutto,
            int mwstSatz)
        {
            return Math.Round(
                brutto - BerechneNetto(brutto, mwstSatz),
                2);
        }

        /// <summary>
        /// Counts calendar months from the later of StartDatum and von through bis, both ends
        /// included and days ignored. For example, a start in mid-March with von in January and bis
        /// in June of the same year gives 0 * 12 + 6 - 3 + 1 = 4. A start after bis gives 0.
        /// </summary>
        private int BerechneGueltigeMonate(
            Finanzposition position,
            DateTime von,
            DateTime bis)
        {
            DateTime start =
                position.StartDatum > von
                    ? position.StartDatum
                    : von;

            if (start > bis)
                return 0;

            return
                ((bis.Year - start.Year) * 12) +
                (bis.Month - start.Month) + 1;
        }

        /// <summary>
        /// Counts months from the start month through the month of heute, both included and days
        /// ignored. A start on 31 January with heute on 1 March of the same year gives 3, and a
        /// start after heute gives 0.
        /// </summary>
        private int BerechneFaelligeMonate(
            Finanzposition position,
            DateTime heute)
        {
            if (position.StartDatum > heute)
                return 0;

            return
                ((heute.Year - position.StartDatum.Year) * 12) +
                (heute.Month - position.StartDatum.Month) + 1;
        }

        /// <summary>
        /// The result is one month's worth: the monthly shares of active business expenses, added
        /// up without multiplying by any month count. For example, monthly 50 plus yearly 1200
        /// gives 50 + 100 = 150.
        /// </summary>
        public decimal BerechneFixkosten(
            List<Finanzposition> positionen,
            DateTime von,
            DateTime bis)
        {
            var gültige = FiltereGueltigePositionen(
                positionen,
                von,
                bis);

            return gültige
                .Where(p => !p.IstEinnahme && !p.Privat)
                .Sum(p => BerechneMonatswert(p));
        }

        /// <summary>
        /// Gives the same one-month sum as BerechneFixkosten, but only for private expenses.
        /// </summary>
        public decimal BerechnePrivateFixkosten(
            List<Finanzposition> positionen,
            DateTime von,
            DateTime bis)
        {
            var gültige = FiltereGueltigePositionen(
                positionen,
                von,
                bis);

            return gültige
                .Where(p => !p.IstEinnahme && p.Privat)
                .Sum(p => BerechneMonatswert(p));
        }

        /// <summary>
        /// Adds business and private income alike, because only IstEinnahme is tested.
        /// </summary>
        public decimal BerechneRegelmaessigeEinnahmen(
            List<Finanzposition> positionen,
            DateTime von,
            DateTime bis)
        {
            var gültige = FiltereGueltigePositionen(
                positionen,
                von,
                bis);

            return gültige
                .Where(p => p.IstEinnahme)
                .Sum(p => BerechneMonatswert(p));
        }

        /// <summary>
        /// The four gross fields hold one month's share, while the net and tax fields multiply the
        /// rounded monthly net or tax by BerechneAktiveMonate. For example, a business expense of
        /// 119 per month at 19 with three active months gives GeschaeftlicheFixkosten 119,
        /// GeschaeftlicheFixkostenNetto 300.00 and GeschaeftlicheFixkostenVorsteuer 57.00. Private
        /// positions get no net or tax split.
        /// </summary>
        public FinanzpositionMonatswerte BerechneMonatswerte(
            List<Finanzposition> positionen,
            DateTime von,
            DateTime bis)
        {
            if (positionen == null)
                return new FinanzpositionMonatswerte();

            var gültige = FiltereGueltigePositionen(
                positionen,
                von,
                bis);

            // Net and tax are rounded per month before multiplying, so their totals can differ
            // from the gross total. For example, yearly 100 at 19 gives a monthly share of 8.3333,
            // net 7.00 and tax 1.33, which over 12 months become 84.00 and 15.96, or 99.96
            // together.
            return new FinanzpositionMonatswerte
            {
                GeschaeftlicheFixEinnahmen =
                    gültige
                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p)),

                PrivateFixEinnahmen =
                    gültige
                        .Where(p =>
                            p.IstEinnahme &&
                            p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p)),

                GeschaeftlicheFixkosten =
                    gültige
                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p)),

                PrivateFixkosten =
                    gültige
                        .Where(p =>
                            !p.IstEinnahme &&
                            p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p)),

                GeschaeftlicheFixEinnahmenNetto =
                    gültige
                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneNetto(
                                BerechneMonatswert(p),
                                p.MwStSatz)
                            * BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixEinnahmenUmsatzsteuer =
                    gültige
                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneSteuer(
                                BerechneMonatswert(p),
                                p.MwStSatz)
                            * BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixkostenNetto =
                    gültige
                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneNetto(
                                BerechneMonatswert(p),
                                p.MwStSatz)
                            * BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixkostenVorsteuer =
                    gültige
                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneSteuer(
                                BerechneMonatswert(p),
                                p.MwStSatz)
                            * BerechneAktiveMonate(
                                p,
                                von,
                                bis))
            };
        }

        /// <summary>
        /// Adds up what active private expenses have accrued from their start month through the
        /// month of stichtag, using the monthly share rather than actual payment months. For
        /// example, quarterly 300 started in January with stichtag in May gives 100 * 5 = 500. Null
        /// input gives 0.
        /// </summary>
        public decimal BerechneFaelligePrivateFixkosten(
            List<Finanzposition> positionen,
            DateTime stichtag)
        {
            if (positionen == null)
                return 0;

            decimal gesamt = 0;

            foreach (var position in positionen)
            {
                if (!position.Aktiv)
                    continue;

                if (position.IstEinnahme)
                    continue;

                if (!position.Privat)
                    continue;

                if (position.StartDatum > stichtag)
                    continue;

                int faelligeMonate =
                    BerechneFaelligeMonate(
                        position,
                        stichtag);

                gesamt +=
                    BerechneMonatswert(position)
                    * faelligeMonate;
            }

            return gesamt;
        }

        /// <summary>
        /// Uses the same split as BerechneMonatswerte, but here every field, the gross ones
        /// included, is the monthly share times the active months. For example, a private expense
        /// of 50 per month starting in mid-March, with von in January and bis in June, gives
        /// PrivateFixkosten 50 * 4 = 200.
        /// </summary>
        public FinanzpositionMonatswerte BerechneZeitraumwerte(
            List<Finanzposition> positionen,
            DateTime von,
            DateTime bis)
        {
            if (positionen == null)
                return new FinanzpositionMonatswerte();

            var gueltige =
                FiltereGueltigePositionen(
                    positionen,
                    von,
                    bis);

            return new FinanzpositionMonatswerte
            {
                GeschaeftlicheFixEinnahmen =
                    gueltige
                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                PrivateFixEinnahmen =
                    gueltige
                        .Where(p =>
                            p.IstEinnahme &&
                            p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixkosten =
                    gueltige
                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                PrivateFixkosten =
                    gueltige
                        .Where(p =>
                            !p.IstEinnahme &&
                            p.Privat)
                        .Sum(p =>
                            BerechneMonatswert(p) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixEinnahmenNetto =
                    gueltige
                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneNetto(
                                    BerechneMonatswert(p),
                                    p.MwStSatz) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixEinnahmenUmsatzsteuer =
                    gueltige
                        .Where(p =>
                            p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneSteuer(
                                    BerechneMonatswert(p),
                                    p.MwStSatz) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixkostenNetto =
                    gueltige
                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneNetto(
                                    BerechneMonatswert(p),
                                    p.MwStSatz) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis)),

                GeschaeftlicheFixkostenVorsteuer =
                    gueltige
                        .Where(p =>
                            !p.IstEinnahme &&
                            !p.Privat)
                        .Sum(p =>
                            BerechneSteuer(
                                    BerechneMonatswert(p),
                                    p.MwStSatz) *
                            BerechneAktiveMonate(
                                p,
                                von,
                                bis))
            };
        }

        /// <summary>
        /// Counts months from the later of StartDatum and von through bis by calendar month, both
        /// ends included. A von after bis gives 0, so a position that passed the filter adds
        /// nothing.
        /// </summary>
        private int BerechneAktiveMonate(
            Finanzposition position,
            DateTime von,
            DateTime bis)
        {
            DateTime start =
                position.StartDatum > von
                    ? position.StartDatum
                    : von;

            if (start > bis)
                return 0;

            return
                ((bis.Year - start.Year) * 12)
                + bis.Month - start.Month + 1;
        }

        /// <summary>
        /// Sums actual payments, each at the full Betrag, for every calendar month from the one
        /// after heute through the month of zeitraumBis. Active business and private expenses both
        /// count, because Privat is not tested.
        /// </summary>
        public decimal BerechneZukuenftigeAusgaben(
            List<Finanzposition> positionen,
            DateTime heute,
            DateTime zeitraumBis)
        {
            if (positionen == null)
                return 0;

            decimal gesamt = 0;

            // Starts at the first day of the following month, so the current month is never
            // counted. Each step stays on day 1, so the month of zeitraumBis is included, and an
            // end in the current month or earlier runs the loop zero times.
            DateTime naechsterMonat =
                new DateTime(heute.Year, heute.Month, 1).AddMonths(1);

            foreach (var position in positionen)
            {
                if (!position.Aktiv)
                    continue;

                if (position.IstEinnahme)
                    continue;

                if (position.StartDatum > zeitraumBis)
                    continue;

                for (DateTime datum = naechsterMonat;
                    datum <= zeitraumBis;
                    datum = datum.AddMonths(1))
                {
                    // Months before the start month are skipped by comparing year * 12 + month, so
                    // the day of StartDatum plays no part.
                    if ((datum.Year * 12) + datum.Month <
                        (position.StartDatum.Year * 12) + position.StartDatum.Month)
                        continue;

                    bool faellig = false;

                    switch (position.Intervall)
                    {
                        case IntervallTyp.Monatlich:
                            faellig = true;
                            break;

                        // A payment is due when the distance in months from the start month is a
                        // multiple of 3, with the start month itself counting as due. For example,
                        // started in February, with April to August in range, May and August are
                        // due, so a quarterly 300 adds 600.
                        case IntervallTyp.Quartalsweise:
                            faellig =
                                ((datum.Year -
                                  position.StartDatum.Year) * 12
                                + datum.Month -
                                  position.StartDatum.Month)
                                % 3 == 0;
                            break;

                        case IntervallTyp.Halbjaehrlich:
                            faellig =
                                ((datum.Year -
                                  position.StartDatum.Year) * 12
                                + datum.Month -
                                  position.StartDatum.Month)
                                % 6 == 0;
                            break;

                        // Due in the start's calendar month each year.
                        case IntervallTyp.Jaehrlich:
                            faellig =
                                datum.Month ==
                                position.StartDatum.Month;
                            break;
                    }

                    // An interval outside these four cases leaves faellig false, so such a
                    // position adds nothing here, although BerechneMonatswert treats it as
                    // monthly.
                    if (faellig)
                        gesamt += position.Betrag;
                }
            }

            return gesamt;
        }
    }
}
