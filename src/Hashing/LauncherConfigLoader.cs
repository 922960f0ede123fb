/*
 * Reads a binary config file made of a length-prefixed signature, a 12-byte nonce and ciphertext.
 * It checks an RSA signature over the nonce plus ciphertext, then decrypts with ChaCha20 under a
 * SHA-256-derived key and deserializes the JSON into LauncherConfig. Every failure, including any
 * thrown exception, shows an error box, shuts the application down and returns null, so callers
 * must handle a null result.
 */
using MuLauncher;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace Hashing
{
    public static class LauncherConfigLoader
    {
        /// <summary>
        /// Both values are read once, at type initialization; KeySeed feeds DeriveKey and
        /// PublicKeyXml the RSA verifier.
        /// </summary>
        private static readonly string KeySeed = da.LocalizedStrings.bZ();
        private static readonly string PublicKeyXml = da.LocalizedStrings.bz();

        public static LauncherConfig LoadConfig(string path)
        {
            try
            {
                if (!File.Exists(path)) { MessageBox.Show(da.LocalizedStrings.bq(), da.LocalizedStrings.bR(), MessageBoxButton.OK, MessageBoxImage.Error); Application.Current.Shutdown(); return null; }

                byte[] lic, iv, ciphertext;
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                using (var br = new BinaryReader(fs))
                {
                    // The layout is an Int32 signature length, that many signature bytes, then a
                    // 12-byte nonce, with all remaining bytes taken as ciphertext.
                    var lenSig = br.ReadInt32();
                    lic = br.ReadBytes(lenSig);
                    iv = br.ReadBytes(12);
                    ciphertext = br.ReadBytes((int)(fs.Length - fs.Position));
                }

                // The signature covers the nonce followed by the ciphertext, so a change to either
                // fails verification before any decryption happens.
                var signed = new byte[iv.Length + ciphertext.Length];
                Buffer.BlockCopy(iv, 0, signed, 0, iv.Length);
                Buffer.BlockCopy(ciphertext, 0, signed, iv.Length, ciphertext.Length);

                using (var rsa = new RSACryptoServiceProvider(4096))
                {
                    rsa.FromXmlString(PublicKeyXml);
                    if (!rsa.VerifyData(signed, CryptoConfig.MapNameToOID(da.LocalizedStrings.br()), lic)) { MessageBox.Show(da.LocalizedStrings.bS(), da.LocalizedStrings.bs(), MessageBoxButton.OK, MessageBoxImage.Error); Application.Current.Shutdown(); return null; }
                }

                byte[] json;
                // The key is the SHA-256 of the seed, giving the 32 bytes ChaCha20 needs.
                using (var cipher = new ChaCha20Cipher(DeriveKey(KeySeed), iv, 1))
                    json = cipher.Decrypt(ciphertext);

                var str = Encoding.UTF8.GetString(json);
                // The decrypted text must start with an expected prefix, ignoring leading
                // whitespace, so output decrypted with the wrong key is rejected here instead of
                // reaching the JSON parser.
                if (!str.TrimStart().StartsWith(da.LocalizedStrings.bT())) { MessageBox.Show(da.LocalizedStrings.bt(), da.LocalizedStrings.bU(), MessageBoxButton.OK, MessageBoxImage.Error); Application.Current.Shutdown(); return null; }
                var obj = JsonConvert.DeserializeObject<LauncherConfig>(str);
                // When LicenseOwner did not bind, four fields are reread from the raw JSON under
                // two alternate names each; the first name present wins, otherwise the
                // deserialized value is kept.
                if (obj != null && string.IsNullOrEmpty(obj.LicenseOwner))
                {
                    var jo = JObject.Parse(str);
                    obj.LicenseOwner = (string)jo[da.LocalizedStrings.bu()] ?? (string)jo[da.LocalizedStrings.bV()] ?? obj.LicenseOwner;
                    obj.LauncherHash = (string)jo[da.LocalizedStrings.bv()] ?? (string)jo[da.LocalizedStrings.bW()] ?? obj.LauncherHash;
                    obj.ApiUrl = (string)jo[da.LocalizedStrings.bw()] ?? (string)jo[da.LocalizedStrings.bX()] ?? obj.ApiUrl;
                    obj.ApiKey = (string)jo[da.LocalizedStrings.bx()] ?? (string)jo[da.LocalizedStrings.bY()] ?? obj.ApiKey;
                }
                return obj;
            }
            catch (Exception ex) { MessageBox.Show(da.LocalizedStrings.by() + ex.Message, da.LocalizedStrings.aV(), MessageBoxButton.OK, MessageBoxImage.Error); Application.Current.Shutdown(); return null; }
        }

        private static byte[] DeriveKey(string seed)
        {
            using (var sha = SHA256.Create()) { return sha.ComputeHash(Encoding.UTF8.GetBytes(seed)); }
        }
    }
}
