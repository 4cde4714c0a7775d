/*
 * Final step of robot onboarding. It shows a heading, instructions and a button title that are
 * resolved once in the constructor. When run, it records an analytics event, then refreshes the
 * appliance list and the web shop links. The appliance model arrives through SetStateData and is
 * copied to DeviceModel in OnActivated, and the analytics event reads DeviceModel, so activation
 * should come before Execute. Execute returns NextState whether or not the refresh succeeds;
 * failures are only logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance Final State
    /// </summary>
    public class RobotDoneState : StateBaseViewModel, IRobotDoneState
    {
        #region Fields

        private ApplianceModel _applianceModel;
        private readonly IApplianceStateService _applianceService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILoggerService _loggerService;
        private readonly ILanguageService _languageService;
        private readonly IWebShopService _webShopService;
        private bool _isLoading;
        private readonly IList<StateStatus> _possibleStatuses;

        #endregion
        public string Heading { get; private set; }
        public string Instructions { get; private set; }
        public string ButtonTitle { get; private set; }
        /// <summary>
        /// Raises a property change on every set, even when the value does not change, so a bound
        /// loading indicator follows Execute.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyPropertyChanged(nameof(IsLoading));
            }
        }

        /// <inheritdoc/>
        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        #region Constructor

        /// <summary>
        /// Setup the state
        /// </summary>
        public RobotDoneState(IApplianceStateService anApplianceService, IAnalyticsService analyticsService, ILoggerService loggerService, ILanguageService languageService, IWebShopService webShopService) : base(StateOptions.None)
        {
            FriendlyName = $"Onboarding Done";
            _applianceService = anApplianceService;
            _analyticsService = analyticsService;
            _loggerService = loggerService;
            _languageService = languageService;
            _webShopService = webShopService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.Exit
            };
            // The texts are looked up once, at construction, so they keep the language that was
            // active at that moment.
            Heading = _languageService.GetResourceString(StringKey.PoductSetupSurfacePlaceInBaseHeader);
            Instructions = _languageService.GetResourceString(StringKey.PoductSetupSurfacePlaceInBaseBody);
            ButtonTitle = _languageService.GetResourceString(StringKey.NextButton);
        }
        #endregion

        #region IState

        /// <inheritdoc/>
        public override async Task<StateStatus> Execute()
        {
            try
            {
                // The null-conditional call skips tracking when no analytics service was supplied;
                // the device name is derived from DeviceModel, which OnActivated sets.
                _analyticsService?.TrackEvent(Event.RobotOnboarded, new Dictionary<string, string>()
                {
                    { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) }
                });

                IsLoading = true;
                // Awaited, so IsLoading stays true while the appliances are fetched.
                await _applianceService.FetchAppliances(false, true);
                // Called without await, so IsLoading is cleared as soon as this call returns.
                _webShopService.FetchWebShopUrls();
                IsLoading = false;
            }
            catch (Exception ex)
            {

                // The exception text is logged, and any steps in the try block after the failing
                // one are skipped.
                _loggerService.LogError($"DoneState.Execute: {ex}");
            }
            // Reached on both success and failure.
            return StateStatus.NextState;
        }

        /// <inheritdoc/>
        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>()
            {
                StateDataKey.ApplianceModel,
            };
        }

        /// <inheritdoc/>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    // Any key other than ApplianceModel throws.
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }
        #endregion

        #region IStateViewModel
        /// <inheritdoc/>
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            base.OnActivated();
        }
        #endregion
    }
}
