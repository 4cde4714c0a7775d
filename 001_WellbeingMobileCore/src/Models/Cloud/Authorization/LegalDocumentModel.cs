/*
 * Legal-document record with links to the terms and to a data privacy statement, an acceptance
 * flag and a separate document link; TermsAndConditions and DataPrivacy each wrap one link.
 */
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class LegalDocumentModel : IResponseData
    {
        public TermsAndConditions TermsAndCondition { get; set; }

        public DataPrivacy DataPrivacyStatement { get; set; }

        public bool Accepted { get; set; }

        public string DocumentUrl { get; set; }
    }

    public class TermsAndConditions
    {
        public string Url { get; set; }
    }

    public class DataPrivacy
    {
        public string Url { get; set; }
    }
}
