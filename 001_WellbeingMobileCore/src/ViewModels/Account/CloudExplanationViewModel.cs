/*
 * Shows a fixed header and body explaining the region choice, both looked up in the current
 * language once in the constructor; they raise no change notifications afterwards.
 */
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class CloudExplanationViewModel : WellbeingBaseViewModel, ICloudExplanationViewModel
    {
        private readonly ILanguageService _languageService;
        
        public string Header { get; set; }
        public string Body { get; set; }

        public CloudExplanationViewModel(IWellbeingNavigation navigation, ILanguageService languageService) : base(navigation)
        {
            _languageService = languageService;

            Header = _languageService.GetResourceString(StringKey.ConfirmRegionMoreInfoHeader);
            Body = _languageService.GetResourceString(StringKey.ConfirmRegionMoreInfoBody);
        }
    }
}
