using System;
using System.IO;
using USTToolPro.Models;
using USTToolPro.Security;

namespace USTToolPro.Services
{
    /// <summary>
    /// Takes a licence file chosen by the user. Only a file that reads as a LizenzInfo and whose
    /// signature verifies is copied to LizenzValidator.LizenzPfad; anything else throws and stores
    /// nothing. Whether the licence has expired is left to LizenzValidator.
    /// </summary>
    public static class LizenzImportService
    {
        public static void Importieren(string dateipfad)
        {
            LizenzInfo lizenz;

            try
            {
                lizenz = LizenzValidator.LeseLizenz(dateipfad);
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidDataException(
                    "Die Datei ist keine gültige Lizenzdatei.", ex);
            }

            if (!RsaLicenseValidator.PruefeSignatur(lizenz))
            {
                throw new InvalidDataException(
                    "Die Signatur der Lizenz konnte nicht verifiziert werden.");
            }

            File.Copy(dateipfad, LizenzValidator.LizenzPfad, true);
        }
    }
}
