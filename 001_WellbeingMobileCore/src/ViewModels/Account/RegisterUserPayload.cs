/*
 * Holds the sign-up data shared by the registration steps. Name, email, email confirmation and
 * password are validated properties, and marketing consent, country code and the accepted privacy
 * policy URL are plain values. The steps fill it in one by one. IsValid checks everything before
 * the account request, and Dispose resets every value so a new flow starts empty.
 */
using System;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class RegisterUserPayload : IRegisterUserPayload
    {
        #region PUBLIC
        #region CONSTRUCTOR
        public RegisterUserPayload()
        {
            // Each property starts empty and has the mandatory rule plus one rule of its own. Name
            // also gets a maximum-length rule, and both email fields get the email rule.
            Name = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.StringMaxNameLengthValidationRule);
            Email = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.EmailValidationRule);
            EmailConfirm = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.EmailValidationRule);
            Password = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.PasswordValidationRule);
        }
        #endregion

        #region PROPERTIES

        public bool AcceptMarketingFlag { get; set; }

        public string SelectedCountryCode { get; set; }

        public string AcceptedPrivacyPolicyDocumentUrl { get; set; }

        #endregion

        #region PUBLIC METHODS

        public ValidatableProperty<string> Name { get; set; }

        public ValidatableProperty<string> Email { get; set; }

        public ValidatableProperty<string> EmailConfirm { get; set; }

        public ValidatableProperty<string> Password { get; set; }

        /// <summary>
        /// Resets values rather than releasing anything, so the object can be filled again. The
        /// setters are public, which is why each property is null-checked.
        /// </summary>
        public void Dispose()
        {
            AcceptMarketingFlag = false;
            SelectedCountryCode = string.Empty;
            AcceptedPrivacyPolicyDocumentUrl = string.Empty;

            if (Name != null)
            {
                Name.Value = string.Empty;
            }
            if (Email != null)
            {
                Email.Value = string.Empty;
            }
            if (EmailConfirm != null)
            {
                EmailConfirm.Value = string.Empty;
            }
            if (Password != null)
            {
                Password.Value = string.Empty;
            }
        }

        public bool IsValid()
        {
            return Name.IsValid && Email.IsValid && EmailConfirm.IsValid && Email.Value.Equals(EmailConfirm.Value) && Password.IsValid;
        }

        #endregion
        #endregion
    }
}
