/*
 * Carries a country chosen on one screen to another through navigation.
 */
using WellbeingMobile.Core.Models.Account;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class SelectCountryPayload : ISelectCountryPayload
    {
        public Country SelectedCountry { get; set; }
    }
}
