using System;
using System.Security.Cryptography;
using System.Text;

namespace TEAM_SD
{
    public class cCypher
    {
        // AES-256 key and IV, fixed so that the installed program can read what is written here.
        private static readonly byte[] _key = Encoding.ASCII.GetBytes("t3AmSd-1nSt4ll-K3y-f0r-S0ftK3ys!");
        private static readonly byte[] _iv = Encoding.ASCII.GetBytes("TeamSD-IV-16byte");

        /// <summary>
        /// Encrypts the UTF-8 text with AES and returns it as Base64.
        /// </summary>
        public string EncryptValue(string pVal)
        {
            byte[] bIn = Encoding.UTF8.GetBytes(pVal);

            using (Aes aes = Aes.Create())
            using (ICryptoTransform enc = aes.CreateEncryptor(_key, _iv))
            {
                return Convert.ToBase64String(enc.TransformFinalBlock(bIn, 0, bIn.Length));
            }
        }
    }
}
