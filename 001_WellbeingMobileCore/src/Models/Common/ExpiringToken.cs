/*
 * Token with an absolute UTC expiry; ExpiresIn converts to and from the seconds remaining.
 */
using System;

namespace WellbeingMobile.Core.Models.Common
{
    public class ExpiringToken
    {
        public string TokenBase64 { get; set; }

        public DateTime ExpirationTime { get; set; }

        public int ExpiresIn
        {
            get { return (int)(ExpirationTime - DateTime.UtcNow).TotalSeconds; }
            set { ExpirationTime = DateTime.UtcNow.AddSeconds(value); }
        }

        /// <summary>
        /// The seconds are truncated, so a token with 0.9 s left counts as expired.
        /// </summary>
        public bool IsExpired => ExpiresIn <= 0 ? true : false;
    }
}
