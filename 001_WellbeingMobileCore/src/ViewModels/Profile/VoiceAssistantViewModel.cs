/*
 * Lists example voice assistant phrases for the user's appliances and links to the assistant's
 * home app page. OnActivated builds the phrase list from the appliance state service. It adds
 * localized robot phrases when any appliance is a PureI9 and purifier phrases when any is a
 * PureA5, PureA7 or PureA9. The list is then assigned as a whole so the bound view is notified.
 */
using System.Collections.Generic;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Common.Interfaces;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Appliances;

namespace WellbeingMobile.Core.ViewModels.Profile
{
    public class VoiceAssistantViewModel : WellbeingBaseViewModel, IVoiceAssistantViewModel
    {
        #region Properties
        
        private readonly IApplianceStateService _applianceStateService;
        private readonly ILanguageService _languageService;

        private List<string> _googleAssistantCommands;
        /// <summary>
        /// Only assigning a new list raises the notification; adding items to the existing list
        /// would not, which is why OnActivated builds a fresh list.
        /// </summary>
        public List<string> GoogleAssistantCommands
        {
            get => _googleAssistantCommands;
            set
            {
                _googleAssistantCommands = value;
                NotifyPropertyChanged(nameof(GoogleAssistantCommands));
            }
        }

        #region Commands

        public RelayCommand GoogleHomeCommand { get; }
        public RelayCommand BackCommand { get; }

        #endregion Commands

        #endregion

        public VoiceAssistantViewModel(IWellbeingNavigation navigation, IApplianceStateService applianceStateService, ILanguageService languageService, IPlatformService platformService)
            : base(navigation)
        {
            FriendlyName = "Voice Assistant";
            _applianceStateService = applianceStateService;
            _languageService = languageService;
            
            #region Implement Commands

            // Navigates back to the previous page; navigation is captured from the constructor
            // parameter, and so is platformService in the next command.
            BackCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack(null, BackBehaviour.GoToPagePrevious, true);
            });

            GoogleHomeCommand = new RelayCommand(() =>
            {
                platformService.OpenUrl("https://madeby.google.com/home-app/");
            });

            #endregion Implement Commands
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Rebuilt on each activation, so appliances added or removed since the last visit are
            // reflected; with a PureI9 and a PureA9 the list holds eight phrases, robot ones
            // first, and with neither it is empty.
            var commands = new List<string>();
            // Robot
            if (_applianceStateService.Appliances.Exists((a) => a.ModelType == ApplianceModel.PureI9))
            {
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandStartVacuum));
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandStopVacuum));
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandPauseVacuum));
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandSendHome));
            }
            // Purifier
            if (_applianceStateService.Appliances.Exists((a) => a.ModelType == ApplianceModel.PureA5 || a.ModelType == ApplianceModel.PureA7 || a.ModelType == ApplianceModel.PureA9))
            {
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandPurifierOn));
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandPurifierOff));
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandPurifierSmartMode));
                commands.Add(_languageService.GetResourceString(StringKey.GoogleAssistantCommandPurifierFanSpeed));
            }         
            // Four phrases are added per matching group, however many appliances of that group
            // exist.
            GoogleAssistantCommands = commands;
        }
    }
}
