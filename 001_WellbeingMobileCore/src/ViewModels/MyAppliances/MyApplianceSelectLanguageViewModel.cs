/*
 * Shows the languages a robot appliance offers and applies the one the user picks. InitWithPayload
 * accepts only the I9 robot model and navigates straight back for any other model. For a robot
 * with a language list, it builds Values from the available language codes. SelectLanguageCommand
 * calls SetLanguage, which marks the choice, runs the robot's own language command while progress
 * is shown, and then navigates back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyApplianceSelectLanguageViewModel : WellbeingBaseViewModel, IMyApplianceSelectLanguageViewModel
    {
        private readonly IApplianceStateService _applianceStateService;
        private readonly ILanguageService _languageService;
        private IRobotViewModel _currentRobot;
        private System.Collections.Generic.Dictionary<string, string> _values;
        private string _selectedLanguageCode;

        public System.Collections.Generic.Dictionary<string, string> Values
        {
            get { return _values; }
            set { _values = value; NotifyPropertyChanged(); }
        }

        public string SelectedLanguageCode
        {
            get => _selectedLanguageCode;
            private set
            {
                _selectedLanguageCode = value;
                NotifyPropertyChanged();
            }
        }

        public RelayCommandAsync<string> SelectLanguageCommand { get; }

        public MyApplianceSelectLanguageViewModel(IWellbeingNavigation navigation, IApplianceStateService applianceStateService, ILanguageService languageService) : base(navigation)
        {
            FriendlyName = "Device Select Language Menu";

            _applianceStateService = applianceStateService;
            _languageService = languageService;
            // Stays empty until InitWithPayload finds a robot with a language list, so otherwise
            // the view has no rows.
            _values = new System.Collections.Generic.Dictionary<string, string>();

            SelectLanguageCommand = new RelayCommandAsync<string>(async (code) => { await SetLanguage(code); });
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<ApplianceIdPayload>(payloadId);
            if (payload == null)
                return;

            if (payload.ModelType != ApplianceModel.PureI9)
            {
                Navigation?.NavigateBack();
                return;
            }

            _currentRobot = _applianceStateService.GetAppliance<IRobotViewModel>(payload.ApplianceID);

            // A missing robot or language list leaves Values empty and SelectedLanguageCode unset.
            if (_currentRobot?.AvailableLanguages == null)
            {
                return;
            }

            SelectedLanguageCode = _currentRobot.CurrentLanguage;
            // Maps each code to its localized name through a key built from the code; for example,
            // code "de" is looked up under the key "LanguageName_de". ToDictionary throws if the
            // list repeats a code.
            Values = _currentRobot.AvailableLanguages.ToDictionary(a => a, a => _languageService.GetResourceString(StringKey.Parse($"LanguageName_{a}")));
        }

        private async Task SetLanguage(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return;
            }
            // The selection is updated before the command check, so the chosen code is marked even
            // when the robot has no command to apply it.
            SelectedLanguageCode = code;

            if (_currentRobot?.SetCurrentLanguageCommand == null)
            {
                return;
            }

            ProgressIndication = ViewModelProgressIndication.Show;
            // Progress stays visible until the robot command completes, and navigating back also
            // waits for it.
            await _currentRobot?.SetCurrentLanguageCommand?.Execute(code);
            ProgressIndication = ViewModelProgressIndication.Hide;

            Navigation?.NavigateBack();
        }
    }
}
