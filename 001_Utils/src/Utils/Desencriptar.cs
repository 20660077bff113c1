/*
 * Turns a Base64 string produced by Encriptar.EncryptKey back into text. The key is the MD5 hash
 * of the "ClaveEncriptacion" app setting, used for TripleDES in ECB mode with PKCS7 padding, so
 * both classes must read the same setting.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace ClassLibraryTools.Utils
{
    public static class Desencriptar
    {
        /// <summary>
        /// Read once, when the class is first used; changing the setting later has no effect until
        /// restart.
        /// </summary>
        private static string key = ConfigurationManager.AppSettings["ClaveEncriptacion"];

        public static string DecryptKey(string clave)
        {
            byte[] cifrado = Convert.FromBase64String(clave);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] claveHash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            md5.Clear();
            TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider
            {
                Key = claveHash,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            // Throws if the input was not encrypted with the same key or padding.
            byte[] resultado = tripleDes.CreateDecryptor().TransformFinalBlock(cifrado, 0, cifrado.Length);
            tripleDes.Clear();
            return Encoding.UTF8.GetString(resultado);
        }
    }
}
