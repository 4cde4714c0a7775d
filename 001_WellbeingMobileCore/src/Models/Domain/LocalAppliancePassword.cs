/*
 * Appliance password paired with the time it was recorded; it can be constructed empty or with
 * both values.
 */
using System;

namespace WellbeingMobile.Core.Models.Domain
{
    public class LocalAppliancePassword
    {
        public string Password { get; set; }
        public DateTime PasswordTimestamp { get; set; }
        public LocalAppliancePassword() { }
        public LocalAppliancePassword(string aPassword, DateTime aPasswordTimestamp)
        {
            Password = aPassword;
            PasswordTimestamp = aPasswordTimestamp;
        }
    }
}
