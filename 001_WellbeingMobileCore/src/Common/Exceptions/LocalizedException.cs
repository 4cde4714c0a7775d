/*
 * Exception that carries string keys for a title and a body. Callers can look up user-facing text
 * by these keys, while the base message and inner exception keep the technical cause.
 */
using System;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Common.Exceptions
{
    public class LocalizedException : Exception
    {
        public StringKeyBase TitleKey { get; set; }
        public StringKeyBase BodyKey { get; set; }

        public LocalizedException(StringKeyBase titleKey, StringKeyBase bodyKey)
            : base()
        {
            TitleKey = titleKey;
            BodyKey = bodyKey;
        }

        /// <summary>
        /// With no anExtraMessage, the inner exception's message becomes this message; if both are
        /// null, building the base call throws NullReferenceException.
        /// </summary>
        public LocalizedException(StringKeyBase titleKey, StringKeyBase bodyKey, Exception anInnerException, string anExtraMessage = null)
            : base(anExtraMessage ?? anInnerException.Message, anInnerException)
        {
            TitleKey = titleKey;
            BodyKey = bodyKey;
        }

        /// <summary>
        /// Leaves both keys null.
        /// </summary>
        public LocalizedException()
        {
        }
    }
}
