/*
 * Checks a license against its Base64 signature using an RSA public key read from an XML file in
 * the program directory. Each of the three early exits returns false. After them,
 * LizenzSignaturHelper rebuilds the signed text, which is encoded as UTF-8 and verified with
 * SHA-256.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using USTToolPro.Models;

namespace USTToolPro.Security
{
    public static class RsaLicenseValidator
    {
        /// <summary>
        /// Resolved once from the application base directory, when the class is first used.
        /// </summary>
        private static readonly string PublicKeyPfad =
            Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "DM_PublicKey.xml");

        public static bool PruefeSignatur(
            LizenzInfo lizenz)
        {
            if (lizenz == null)
                return false;

            if (string.IsNullOrWhiteSpace(
                lizenz.Signatur))
            {
                return false;
            }

            if (!File.Exists(PublicKeyPfad))
                return false;

            string lizenzString =
                LizenzSignaturHelper
                    .ErzeugeLizenzString(
                        lizenz);

            byte[] datenBytes =
                Encoding.UTF8.GetBytes(
                    lizenzString);

            // Text that is not valid Base64 throws FormatException here instead of returning
            // false.
            byte[] signaturBytes =
                Convert.FromBase64String(
                    lizenz.Signatur);

            string publicKey =
                File.ReadAllText(
                    PublicKeyPfad,
                    Encoding.UTF8);

            using RSACryptoServiceProvider rsa =
                new();

            rsa.FromXmlString(
                publicKey);

            // RSACryptoServiceProvider verifies with PKCS#1 v1.5 padding, and a single changed
            // byte in the rebuilt text yields false.
            return rsa.VerifyData(
                datenBytes,

                CryptoConfig.MapNameToOID(
                    "SHA256"),

                signaturBytes);
        }
    }
}
