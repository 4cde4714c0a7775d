/*
 * Request body with an email address and a locale string for a password reset call.
 */
namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class ForgotPasswordInputModel : IRequestData
    {
        public string Email { get; set; }

        public string Locale { get; set; }
    }
}
