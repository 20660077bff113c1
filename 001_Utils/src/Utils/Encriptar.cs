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
            byte[] bytes = Encoding.UTF8.GetBytes(cadena);
            MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
            byte[] key = mD5CryptoServiceProvider.ComputeHash(Encoding.UTF8.GetBytes(Encriptar.key));
            mD5CryptoServiceProvider.Clear();
            TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            tripleDESCryptoServiceProvider.Key = key;
            tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
            tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
            byte[] inArray = tripleDESCryptoServiceProvider.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
            tripleDESCryptoServiceProvider.Clear();
            return Convert.ToBase64String(inArray, 0, inArray.Length);
        }

    }
}
