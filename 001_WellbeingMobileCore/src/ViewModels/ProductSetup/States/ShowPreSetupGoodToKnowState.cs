/*
 * Fills the heading and the camera, location and Wi-Fi password info texts for a screen shown
 * before setup, and maps the screen's navigation flags to a state status. SetStateData stores the
 * model and sets IsPurifier, which OnLoaded uses to decide whether the location text is loaded.
 * Loaded is set last to signal that the texts are ready.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ShowPreSetupGoodToKnowState : StateBaseViewModel, IShowPreSetupGoodToKnowState
    {
        private ApplianceModel _applianceModel;

        private readonly ILanguageService languageService;
        private IList<StateStatus> _possibleStatuses;

        private bool loaded;

        public bool IsPurifier { get; set; }

        public string Heading { get; private set; }

        public string CameraInfo { get; private set; }

        public string GeoTagInfo { get; private set; }

        public string WiFiInfo { get; private set; }

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        /// <summary>
        /// The only one of the screen's text-related properties that raises a change notification;
        /// OnLoaded sets it after every text is assigned.
        /// </summary>
        public bool Loaded
        {
            get => loaded;
            private set
            {
                loaded = value;
                NotifyPropertyChanged(nameof(Loaded));
            }
        }

        public ShowPreSetupGoodToKnowState(ILanguageService languageService)
            : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Show Good To Know Info";
            this.languageService = languageService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
        }

        /// <summary>
        /// Checks exit, then previous, then next, and returns NoChange when none is set. For
        /// example, GoToPreviousState and GoToNextState both true gives PrevState.
        /// </summary>
        public override Task<StateStatus> Execute()
        {
            var result = StateStatus.NoChange;

            if (ExitSetup)
            {
                result = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                result = StateStatus.PrevState;
            }
            else if (GoToNextState)
            {
                result = StateStatus.NextState;
            }

            return Task.FromResult(result);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>() { StateDataKey.ApplianceModel };
        }

        /// <summary>
        /// Only ApplianceModel is accepted and any other key throws. IsPurifier becomes true for
        /// PureA5, PureA7 and PureA9, and false for PureI9 or any other model.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch(key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    IsPurifier = _applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9;
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            Heading = languageService.GetResourceString(StringKey.ProductSetupPermissionInfoHeader);
            CameraInfo = languageService.GetResourceString(StringKey.ProductSetupPermissionInfoCameraBody);
            // PureSurface shouldn't show this
            if (IsPurifier)
            {
                // For non-purifiers GeoTagInfo is not assigned and keeps its earlier value, which
                // is null on a fresh instance.
                GeoTagInfo = languageService.GetResourceString(StringKey.ProductSetupPermissionInfoLocationBody);
            }
            WiFiInfo = languageService.GetResourceString(StringKey.ProductSetupPermissionInfoWiFiPasswordBody);
            Loaded = true;
        }

        /// <summary>
        /// The model is already on DeviceModel when base.OnActivated is called.
        /// </summary>
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            base.OnActivated();
        }
    }
}
