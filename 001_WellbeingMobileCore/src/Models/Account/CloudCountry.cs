/*
 * Country data types: a holder for a short code, a list type usable as response data, and a
 * Country whose code is upper-cased.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.Account
{
    using System;

    public class CloudCountry
    {
        public String CountryCodeShort
        {
            get;
            set;
        }
    }

    public class CountryList<T> : List<T>, IResponseData
    {
        public CountryList()
        {
        }
    }

    public class Country
    {
        private String _code;

        public String Code
        {
            get
            {
                return _code;
            }

            set
            {
                // A null value stays null; for example, "se" is stored as "SE".
                _code = value?.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Parses a key built from the code on each read, such as "CountryName_SE". A null code
        /// gives "CountryName_".
        /// </summary>
        public StringKey Name => StringKey.Parse($"CountryName_{Code}");
    }
}
