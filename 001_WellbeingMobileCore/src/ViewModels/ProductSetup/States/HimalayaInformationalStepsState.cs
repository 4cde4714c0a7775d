/*
 * Final onboarding step for a purifier: it records an analytics event and ends the setup flow.
 * SetStateData receives the purifier model and the appliance model, and OnActivated copies the
 * appliance model into DeviceModel. Execute reports a PurifierOnboarded event naming that device,
 * then returns Exit, the only status this state lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class HimalayaInformationalStepsState : StateBaseViewModel, IHimalayaInformationalStepsState
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IList<StateStatus> _possibleStatuses;

        public PurifierModel HimalayaModel { get; private set; }
        public ApplianceModel ApplianceModel { get; private set; }


        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public HimalayaInformationalStepsState(IAnalyticsService analyticsService)
            : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Purifier Informational Steps";
            _analyticsService = analyticsService;

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.Exit
            };
        }

        public override Task<StateStatus> Execute()
        {
            // The null-conditional call skips tracking when no analytics service was injected, and
            // Exit is still returned. DeviceModel is read here, so OnActivated must have run first
            // for the event to name the right device.
            _analyticsService?.TrackEvent(Event.PurifierOnboarded,
                    new Dictionary<string, string>
                    {
                        {EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel)}
                    });

            return Task.FromResult(StateStatus.Exit);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>
            {
                StateDataKey.HimalayaModel,
                StateDataKey.ApplianceModel
            };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.HimalayaModel:
                    // This is a direct cast, so data of another type throws rather than being
                    // ignored.
                    HimalayaModel = (PurifierModel)data;
                    break;
                case StateDataKey.ApplianceModel:
                    // AsEnum yields the ApplianceModel value stored in the property.
                    ApplianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    // Only the two keys listed by GetDataDependencies are accepted; any other key
                    // throws ArgumentException.
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        public override void OnActivated()
        {
            // Copied before base.OnActivated, so DeviceModel already holds this appliance's model
            // when the base code runs.
            DeviceModel = ApplianceModel;
            base.OnActivated();
        }
    }
}
