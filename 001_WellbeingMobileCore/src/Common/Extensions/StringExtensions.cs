/*
 * String tests and conversions that fall back to false, 0 or default instead of throwing.
 */
namespace WellbeingMobile.Core.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNumber(this string str)
        {
            // int.TryParse allows a sign and surrounding whitespace and rejects values outside the
            // Int32 range, so "  -12 " passes but "3000000000" does not.
            return int.TryParse(str, out _);
        }

        public static int AsNumberOrDefault(this string str)
        {
            if (int.TryParse(str, out int result))
            {
                return result;
            }

            return 0;
        }

        /// <summary>
        /// An empty string returns true, and a null string throws because foreach enumerates it.
        /// </summary>
        public static bool IsDigitsOnly(this string str)
        {
            foreach(char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        public static T AsEnum<T>(this string str) where T : struct
        {
            // Enum.TryParse here is case-sensitive and also accepts numeric text, so "5" parses
            // even if no member has that value.
            if (System.Enum.TryParse(str, out T result))
            {
                return result;
            }
            else
            {
                return default(T);
            }
        }
    }
}
