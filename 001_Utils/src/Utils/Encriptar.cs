/*
 * Encrypts a UTF-8 string with TripleDES and returns it as Base64. It derives the key exactly as
 * Desencriptar does, so its output round-trips through DecryptKey.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace ClassLibraryTools.Utils
{
    public static class Encriptar
    {
        private static string key = ConfigurationManager.AppSettings["ClaveEncriptacion"];

        public static string EncryptKey(string cadena)
        {
            byte[] cadenaBytes = Encoding.UTF8.GetBytes(cadena);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The MD5 hash is 16 bytes, which TripleDES takes as a two-key 3DES key.
            byte[] claveHash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            md5.Clear();
            TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
            tripleDes.Key = claveHash;
            tripleDes.Mode = CipherMode.ECB;
            tripleDes.Padding = PaddingMode.PKCS7;
            byte[] resultado = tripleDes.CreateEncryptor().TransformFinalBlock(cadenaBytes, 0, cadenaBytes.Length);
            tripleDes.Clear();
            // Base64 makes the ciphertext storable as text, e.g. in config files.
            return Convert.ToBase64String(resultado, 0, resultado.Length);
        }

    }
}
