/*
 * Navigation payload for a locale change, carrying settable new-user and terms flags plus the
 * chosen country code.
 */
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IChangeLocalePayload : IPayload
    {
        bool IsNewUser { get; set; }

        bool ShouldAgreeToTC { get; set; }

        bool HasAgreedToTC { get; set; }

        string SelectedCountryCode { get; set; }
    }
}
