/*
 * Holds the registration data: marketing consent, country code, accepted privacy-policy document
 * URL, and validatable name, email, confirmation and password; IsValid checks the whole set.
 */
using System;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserPayload : IDisposable
    {
        bool AcceptMarketingFlag { get; set; }

        string SelectedCountryCode { get; set; }

        string AcceptedPrivacyPolicyDocumentUrl { get; set; }

        ValidatableProperty<string> Name { get; }

        ValidatableProperty<string> Email { get; }

        ValidatableProperty<string> EmailConfirm { get; }

        ValidatableProperty<string> Password { get; }

        bool IsValid();
    }
}
