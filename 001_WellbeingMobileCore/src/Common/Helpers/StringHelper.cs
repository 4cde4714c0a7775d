using System;
using System.Security.Cryptography;
using System.Text;

namespace WellbeingMobile.Core.Common.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Gets the start and end positions of a substring
        /// </summary>
        /// <param name="textString">String</param>
        /// <param name="subString">Substring</param>
        /// <returns>(start position, end position)</returns>
        public static (int, int) GetSubStringPositions(string textString, string subString)
        {
            (int start, int length) = GetSubStringStartAndLength(textString, subString);
            // The end is exclusive: "ab" in "xxab" gives (2, 4).
            return (start, start + length);
        }

        /// <summary>
        /// Get the starting index and length of subString in textString.
        /// </summary>
        /// <param name="textString">String to which subString will be searched.</param>
        /// <param name="subString">String to search for in textString.</param>
        /// <returns>(start position, subString.Length)</returns>
        public static (int startIndex, int length) GetSubStringStartAndLength(string textString, string subString)
        {
            // IndexOf finds the first occurrence using ordinal rules; start is -1 when absent,
            // so GetSubStringPositions then yields (-1, length - 1).
            return (textString.IndexOf(subString, StringComparison.Ordinal), subString.Length);
        }

        public static string SHA1HashStringForUTF8String(string s)
        {
            // utf8 encoding is the default for encoding/decoding on web servers, it is important we use this
            // instead of Unicode or ASCII since those variants produce different results.
            var bytes = Encoding.UTF8.GetBytes(s);

            // The hash output is lowercase hex of 20 bytes, so 40 characters.
            var sha1 = SHA1.Create();
            var hashBytes = sha1.ComputeHash(bytes);

            return HexStringFromBytes(hashBytes);
        }

        public static string HexStringFromBytes(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // "x2" pads each byte to two lowercase digits, so 10 becomes "0a", keeping the
                // output length at twice the byte count.
                string hex = b.ToString("x2");
                sb.Append(hex);
            }
            return sb.ToString();
        }

        public static int ToInt32(this string s)
        {
            // Unparseable or null input yields 0, so 0 cannot tell a failed parse from a real
            // zero.
            return int.TryParse(s, out int val) ? val: 0;
        }
    }
}
