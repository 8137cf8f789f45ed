/*
 * Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding, keyed from
 * Ayarlar.SecurityKey, and carries the ciphertext as Base64 text. The login window uses it for the
 * credentials it keeps in the registry.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CyteTor
{
    class Sifreleme
    {
        Ayarlar Ayarlar = new Ayarlar();

        public string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            string key = Ayarlar.SecurityKey;

            if (useHashing)
            {
                // MD5 gives a 16-byte digest, a valid two-key TripleDES key whatever the length of
                // SecurityKey. Without hashing, the raw UTF-8 bytes must already be 16 or 24 bytes
                // long, or setting Key throws.
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform crypto = tdes.CreateEncryptor();
            // ECB uses no IV, so the same text and key always give the same output. Padding rounds
            // up to 8-byte blocks: 5 bytes become 8 bytes and 12 Base64 characters.
            byte[] resultArray = crypto.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            // Text that is not Base64 throws here. useHashing must match the value used to
            // encrypt, otherwise the key differs and the padding check fails.
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            string key = Ayarlar.SecurityKey;

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
    }
}
