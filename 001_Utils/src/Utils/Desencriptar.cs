using System;
using System.Configuration;
using System.Text;

namespace ClassLibraryTools.Utils
{
    public static class Desencriptar
    {
        private static string key = ConfigurationManager.AppSettings["ClaveEncriptacion"];

        public static string DecryptKey(string clave)
        {
            byte[] array = Convert.FromBase64String(clave);
            System.Security.Cryptography.MD5CryptoServiceProvider mD5CryptoServiceProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] key = mD5CryptoServiceProvider.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Desencriptar.key));
            mD5CryptoServiceProvider.Clear();
            System.Security.Cryptography.TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new System.Security.Cryptography.TripleDESCryptoServiceProvider
            {
                Key = key,
                Mode = System.Security.Cryptography.CipherMode.ECB,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7
            };
            byte[] bytes = tripleDESCryptoServiceProvider.CreateDecryptor().TransformFinalBlock(array, 0, array.Length);
            tripleDESCryptoServiceProvider.Clear();
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
}
