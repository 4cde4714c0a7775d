/*
 * Request body for a new account with email, password and a legal-document record; the constructor
 * creates that record, so a new instance starts with it rather than null.
 */
using WellbeingMobile.Core.Common.Constants;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class RegisterAccountInputModel : IRequestData
    {
        public RegisterAccountInputModel()
        {
            PrivacyPolicy = new LegalDocumentModel();
        }

        public string Email { get; set; }

        public string Password { get; set; }

        public LegalDocumentModel PrivacyPolicy { get; set; }
    }
}
