using System;
using System.IO;
using System.Xml.Serialization;
using USTToolPro.Models;
using USTToolPro.Security;

namespace USTToolPro.Services
{
    /// <summary>
    /// The licence is Lizenz.lic in the application's base directory, beside DM_PublicKey.xml: a
    /// LizenzInfo written with XmlSerializer. It is valid when its signature verifies and GueltigBis
    /// is not before today.
    /// </summary>
    public static class LizenzValidator
    {
        public static readonly string LizenzPfad =
            Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "Lizenz.lic");

        public static bool IstLizenzGueltig()
        {
            LizenzInfo lizenz = AktuelleLizenz();

            if (lizenz == null)
                return false;

            if (!RsaLicenseValidator.PruefeSignatur(lizenz))
                return false;

            return lizenz.GueltigBis.Date >= DateTime.Today;
        }

        /// <summary>
        /// Null when the licence file is missing or cannot be read as a LizenzInfo.
        /// </summary>
        public static LizenzInfo AktuelleLizenz()
        {
            if (!File.Exists(LizenzPfad))
                return null;

            try
            {
                return LeseLizenz(LizenzPfad);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Days from today to GueltigBis; 0 without a licence, negative once it has expired.
        /// </summary>
        public static int VerbleibendeTage()
        {
            LizenzInfo lizenz = AktuelleLizenz();

            if (lizenz == null)
                return 0;

            return (lizenz.GueltigBis.Date - DateTime.Today).Days;
        }

        /// <summary>
        /// Throws InvalidOperationException when the file holds no LizenzInfo.
        /// </summary>
        public static LizenzInfo LeseLizenz(string dateipfad)
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(LizenzInfo));

            using (FileStream stream =
                File.OpenRead(dateipfad))
            {
                return (LizenzInfo)serializer.Deserialize(stream);
            }
        }
    }
}
