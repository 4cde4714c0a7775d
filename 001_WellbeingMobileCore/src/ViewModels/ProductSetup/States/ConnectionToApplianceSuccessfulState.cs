/*
 * Confirms that the appliance connection succeeded and turns the user's button choice into a
 * transition. The view sets the base flags ExitSetup, GoToPreviousState or GoToNextState. Execute
 * checks them in that order, so Exit wins when several are set, and it returns NoChange when none
 * is set. The model and certificate arrive through SetStateData; IsPurifier is derived from the
 * model, and only the SSID is kept from the certificate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ConnectionToApplianceSuccessfulState : StateBaseViewModel, IConnectionToApplianceSuccessfulState
    {
        private ApplianceModel _applianceModel;
        private IList<StateStatus> _possibleStatuses;
        private bool _isLoading;

        public bool IsPurifier { get; private set; }
        public string ApplianceSSID { get; private set; }
        /// <summary>
        /// Unlike the auto-properties, IsLoading raises a change notification, so a bound view sees
        /// it flip during Next and on reactivation.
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

        public ConnectionToApplianceSuccessfulState() : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Connected To Appliance Successfully";
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
        }

        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return _possibleStatuses;
            }
        }

        public override Task<StateStatus> Execute()
        {
            // NoChange is the default. It keeps the machine on this screen until one of the three
            // flags is set.
            var thisState = StateStatus.NoChange;
            if (ExitSetup)
                thisState = StateStatus.Exit;
            else if (GoToPreviousState)
                thisState = StateStatus.PrevState;
            else if (GoToNextState)
            {
                // Raised only on Next so the view shows progress while the following step runs;
                // it is cleared when this state is entered again.
                IsLoading = true;
                thisState = StateStatus.NextState;
            }

            // No work is awaited, so a completed task is returned.
            return Task.FromResult<StateStatus>(thisState);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>
            {
                StateDataKey.CertificateThumbprint,
                StateDataKey.ApplianceModel
            };
        }

        /// <summary>
        /// Only the two declared keys are accepted; any other key throws ArgumentException. A wrong
        /// payload type fails at the cast.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    IsPurifier = _applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9;
                    break;
                case StateDataKey.CertificateThumbprint:
                    // Only the SSID is kept from the certificate data, not the certificate data
                    // itself.
                    ApplianceSSID = ((CertificateData)data).SSID;
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            // IsLoading is reset on every activation so the progress state from an earlier Next is
            // not shown when the user returns.
            IsLoading = false;
            base.OnActivated();
        }
    }
}
