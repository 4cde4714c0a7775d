/*
 * Account preference fields, usable as both response data and request data through its two marker
 * interfaces.
 */
using System;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.Account
{
    public class AccountPreferences : IResponseData, IRequestData
    {
        public String Locale
        {
            get;
            set;
        }

        public String CountryCode
        {
            get;
            set;
        }

        public String GivenName
        {
            get;
            set;
        }

        public String FamilyName
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so an unset choice stays distinct from false.
        /// </summary>
        public Boolean? AcceptAdvertisingMail
        {
            get;
            set;
        }

        public MeasurementUnits MeasurementUnits
        {
            get;
            set;
        }
    }
}
