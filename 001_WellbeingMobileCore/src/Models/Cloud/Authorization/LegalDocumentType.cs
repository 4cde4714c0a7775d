/*
 * Legal document kinds: terms and conditions, or data privacy.
 */
namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public enum LegalDocumentType
    {
        TermsAndConditions,
        DataPrivacy
    }
}
