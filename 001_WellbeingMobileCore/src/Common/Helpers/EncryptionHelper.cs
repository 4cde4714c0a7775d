/*
 * Decrypts a Base64 AES string into text. The AES key is the caller's key followed by a suffix
 * that is derived from Bootstrapper.EKA.
 */
namespace WellbeingMobile.Core.Common.Helpers;

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WellbeingMobile.Core;

public static class EncryptionHelper
{
    public static string DecryptAesString(string key, string cipherText)
    {
        // The IV is sixteen zero bytes, so the output is only correct for ciphertext that was
        // encrypted with that same IV.
        var iv = new byte[16];
        var cipher = Convert.FromBase64String(cipherText);

        string plaintext;

        using (var aes = Aes.Create())
        {
            var rangeReverse = Enumerable.Range(17, 16).Reverse();
            // Each of the first 16 EKA bytes has 32, 31, down to 17 added to it, with byte
            // wrap-around. The resulting order is then reversed before it is decoded as UTF-8.
            var ekaHex = Enumerable.Reverse(Enumerable.Zip(Bootstrapper.EKA, rangeReverse, (eka, counter) => (byte)(eka + counter))).ToArray();

            var ekaString = Encoding.UTF8.GetString(ekaHex);

            // The combined UTF-8 length must be 16, 24 or 32 bytes, or setting Key throws.
            aes.Key = Encoding.UTF8.GetBytes(key + ekaString);
            aes.IV = iv;
            var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            using (var ms = new MemoryStream(cipher))
            {
                using (var cryptoStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    using (var streamReader = new StreamReader(cryptoStream))
                    {
                        plaintext = streamReader.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }
}
