/*
 * Checks LizenzValidator and LizenzImportService against the licence file at
 * LizenzValidator.LizenzPfad, which the constructor deletes so each test starts with no licence
 * installed. The tests show that reading a licence and judging it valid are separate steps, and
 * that a failed import stores nothing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using USTToolPro.Models;
using USTToolPro.Services;
using Xunit;

namespace USTToolPro.Tests
{
    /// <summary>
    /// No key is made here: without the maker's public key beside the program, no signature
    /// verifies, and nothing may let a licence past the check.
    /// </summary>
    public class LizenzTests
    {
        /// <summary>
        /// Import source file, kept apart from the installed licence path so the tests can check
        /// that nothing was copied there.
        /// </summary>
        private readonly string _datei =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fremd.lic");

        public LizenzTests()
        {
            File.Delete(LizenzValidator.LizenzPfad);
        }

        /// <summary>
        /// Valid from today for one year, so only the signature can make validation fail.
        /// </summary>
        private static LizenzInfo Lizenz()
        {
            return new LizenzInfo
            {
                Produkt = new ProduktInfo { ProduktID = "1", Produktname = "FinanzHub+" },
                Kunde = new KundenInfo { Vorname = "Erika", Nachname = "Muster" },
                Lizenznummer = "L-1",
                LizenzTypWert = 2,
                Ausstellungsdatum = DateTime.Today,
                GueltigBis = DateTime.Today.AddYears(1),
                Signatur = Convert.ToBase64String(new byte[256])
            };
        }

        private static void Schreibe(string pfad, LizenzInfo lizenz)
        {
            using (FileStream stream = File.Create(pfad))
            {
                new XmlSerializer(typeof(LizenzInfo)).Serialize(stream, lizenz);
            }
        }

        [Fact]
        public void OhneLizenzdatei_IstKeineLizenzGueltig()
        {
            Assert.False(LizenzValidator.IstLizenzGueltig());
            Assert.Null(LizenzValidator.AktuelleLizenz());
            Assert.Equal(0, LizenzValidator.VerbleibendeTage());
        }

        [Fact]
        public void LizenzOhnePassendeSignatur_IstNichtGueltig()
        {
            Schreibe(LizenzValidator.LizenzPfad, Lizenz());

            Assert.Equal("L-1", LizenzValidator.AktuelleLizenz().Lizenznummer);
            // AktuelleLizenz reads the file without judging the signature. 365 or 366 days remain,
            // depending on whether the coming year holds 29 February.
            Assert.InRange(LizenzValidator.VerbleibendeTage(), 365, 366);
            Assert.False(LizenzValidator.IstLizenzGueltig());
        }

        [Fact]
        public void Importieren_KeineLizenzOderFalscheSignatur_WirftUndSpeichertNichts()
        {
            // Text that is not licence XML must make the import throw with a message and store
            // nothing.
            File.WriteAllText(_datei, "keine Lizenz");

            Exception keine = Assert.ThrowsAny<Exception>(() => LizenzImportService.Importieren(_datei));
            Assert.False(string.IsNullOrWhiteSpace(keine.Message));
            Assert.False(File.Exists(LizenzValidator.LizenzPfad));

            Schreibe(_datei, Lizenz());

            // Well-formed XML whose signature does not verify must fail with a message naming the
            // signature, again before anything is stored.
            Exception falsch = Assert.ThrowsAny<Exception>(() => LizenzImportService.Importieren(_datei));
            Assert.Contains("Signatur", falsch.Message);
            Assert.False(File.Exists(LizenzValidator.LizenzPfad));
        }
    }
}
