/*
 * Static checks for user-entered email, account password, home Wi-Fi password and appliance ID,
 * each returning false instead of throwing on null or empty input.
 */
using System.Net.Mail;

namespace WellbeingMobile.Core.Common.Helpers
{
    public class ValidateInputFields
    {
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return false;

            // MailAddress throws FormatException for malformed addresses, and only that exception
            // is turned into false.
            try
            {
                new MailAddress(email);
            }
            catch (System.FormatException)
            {
                return false;
            }

            return true;
        }

        public static bool IsValidPassword(string password)
        {
            // A null password makes the lifted comparison false, so eight or more characters are
            // needed.
            return password?.Length > 7;
        }

        public static bool IsValidHomeWifiPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            { 
                return false;
            }
            else
            {
                return password.Length >= 8 && password.Length <= 64;
            }
        }

        public static bool IsValidApplianceID(string applianceID)
        {
            if (string.IsNullOrEmpty(applianceID))
            { 
                return false;
            }
            else
            {
                // Exactly 24 digits, the first of them non-zero.
                return System.Text.RegularExpressions.Regex.IsMatch(applianceID, @"^[1-9][0-9]{23}$");
            }
        }
    }
}
