/*
 * Navigation payload that holds one settable Country as the selection.
 */
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Account;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface ISelectCountryPayload : IPayload
    {
        Country SelectedCountry { get; set; }
    }
}
