/*
 * Screen state where the user enters a product ID, which is then used to fetch the appliance
 * certificate and a random hash from the cloud domain service. The view binds to
 * ApplianceIdValidatableProperty and sets navigation flags, and each Execute call turns those
 * flags, or a valid ID, into a StateStatus. When both cloud values arrive,
 * IsApplianceCertAndHashValid becomes true and GetStateData publishes the ID, certificate and hash
 * for later states. Otherwise the state stays put with NoChange. The ApplianceModel received
 * through SetStateData is shown through DeviceModel when the state is activated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class GetProductIdState : StateBaseViewModel, IGetProductIdState
    {
        private ApplianceModel _applianceModel;
        private string _randomHashStr;
        private ApplianceID _applianceID;
        private CertificateData _certData;

        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        /// <summary>
        /// Alternate-route flags set by the view. Execute checks them after the exit and back
        /// flags, and OnLoaded clears them.
        /// </summary>
        private bool _goToAltNextState;
        private bool _goToAltRightState;

        private IList<StateStatus> _possibleStatuses;
        private bool _isLoading;
        private bool isApplianceCertAndHashValid;

        /// <summary>
        /// Starts empty and must pass both the mandatory rule and the appliance-ID rule;
        /// ApplianceIdCorrect mirrors its IsValid.
        /// </summary>
        public ValidatableProperty<string> ApplianceIdValidatableProperty { get; }

        public bool GoToAltNextState
        {
            get { return _goToAltNextState; }
            set
            {
                _goToAltNextState = value;
                NotifyPropertyChanged(nameof(GoToAltNextState));
            }
        }

        public bool GoToAltRightState
        {
            get { return _goToAltRightState; }
            set
            {
                _goToAltRightState = value;
                NotifyPropertyChanged(nameof(GoToAltRightState));
            }
        }

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public bool ApplianceIdCorrect => ApplianceIdValidatableProperty.IsValid;

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                _isLoading = value;
                NotifyPropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsApplianceCertAndHashValid
        {
            get
            {
                return isApplianceCertAndHashValid;
            }

            private set
            {
                isApplianceCertAndHashValid = value;
                NotifyPropertyChanged("IsApplianceCertAndHashValid");
            }
        }

        public GetProductIdState(ICloudDomainManagerService cloudDomainManagerService)
            : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Enter Product ID";

            ApplianceIdValidatableProperty = new ValidatableProperty<string>(
                string.Empty,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.ApplianceIdValidationRule);

            // Re-raises ApplianceIdCorrect and the property itself on every value change. This is
            // needed because ApplianceIdCorrect is computed and has no setter that would notify.
            ApplianceIdValidatableProperty.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(ApplianceIdCorrect));
                NotifyPropertyChanged(nameof(ApplianceIdValidatableProperty));
            };

            _cloudDomainManagerService = cloudDomainManagerService;

            _certData = null;
            _randomHashStr = null;

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState,
                StateStatus.AltNextState,
                StateStatus.AltRightState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
        }

        public override async Task<StateStatus> Execute()
        {
            // Default result: NoChange keeps the user on this screen.
            StateStatus state = StateStatus.NoChange;

            // Checked in a fixed priority: exit, back, alt-right, alt-next, then the entered ID.
            // For example, with both ExitSetup and GoToAltNextState set, Exit wins and no cloud
            // call is made.
            if (ExitSetup)
            {
                state = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                state = StateStatus.PrevState;
            }
            else if (GoToAltRightState)
            {
                state = StateStatus.AltRightState;
            }
            else if (GoToAltNextState)
            {
                state = StateStatus.AltNextState;
            }
            else if (ApplianceIdCorrect)
            {
                IsLoading = true;
                // Parses the text that has just passed validation; the parsed ID is used by the
                // cloud calls and by GetStateData.
                _applianceID = ApplianceID.FromString(ApplianceIdValidatableProperty.Value);
                // ConfigureAwait(true) resumes on the captured context, and the property-change
                // notifications that follow are raised there.
                state = await GetCertificateAndHash().ConfigureAwait(true);

                // Only a NextState result counts as valid. A NoChange from a failed lookup sets
                // this to false, clearing any earlier success.
                IsApplianceCertAndHashValid = state == StateStatus.NextState;
            }
            else
            {
                // Invalid input: the property is passed to NotifiyPropertyNotValid and the result
                // stays NoChange.
                this.NotifiyPropertyNotValid<string>(ApplianceIdValidatableProperty, null);
            }

            // Reached on every path, so the loading indicator is cleared whichever branch ran.
            IsLoading = false;
            return state;
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> { StateDataKey.ApplianceModel };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        public override Dictionary<StateDataKey, object> GetStateData()
        {
            var dictionary = new Dictionary<StateDataKey, object>();
            // Both checks must hold; otherwise the dictionary is empty and no ID, certificate or
            // hash is passed on.
            if (ApplianceIdValidatableProperty.IsValid && IsApplianceCertAndHashValid)
            {
                dictionary[StateDataKey.ApplianceID] = _applianceID;
                // The CertificateThumbprint key carries the whole CertificateData object returned
                // by the service.
                dictionary[StateDataKey.CertificateThumbprint] = _certData;
                dictionary[StateDataKey.RandomHash] = _randomHashStr;
            }

            return dictionary;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Clears alternate-route requests each time the screen loads, so a flag left from an
            // earlier visit does not steer the next Execute.
            GoToAltNextState = false;
            GoToAltRightState = false;
        }

        public override void OnActivated()
        {
            // Set before base.OnActivated, so the model is already in place when the base
            // activation code runs.
            DeviceModel = this._applianceModel;
            base.OnActivated();
        }

        private async Task<StateStatus> GetCertificateAndHash()
        {
            // The hash is requested only after a successful certificate response; a failed
            // certificate response returns NoChange straight away.
            var certResponse = await _cloudDomainManagerService.GetApplianceCertificate(_applianceID);
            if (certResponse.Success)
            {
                _certData = certResponse.Data;

                var hashResponse = await _cloudDomainManagerService.GetRandomHash(_applianceID);

                // A failed hash response leaves _randomHashStr unchanged, and the check below then
                // decides the result.
                if (hashResponse.Success)
                {
                    _randomHashStr = hashResponse.Data.Hash;
                }

                if (CheckCertAndRandomHashValid())
                {
                    return StateStatus.NextState;
                }
            }

            return StateStatus.NoChange;
        }

        private bool CheckCertAndRandomHashValid()
        {
            // Returns true only when the hash is non-empty and certificate data is present. For
            // example, a certificate with an empty hash gives false, and GetCertificateAndHash
            // then returns NoChange.
            bool check = true;

            if (!string.IsNullOrEmpty(_randomHashStr)
                && _certData != null)
            {
                check = true;
            }

            if (string.IsNullOrEmpty(_randomHashStr))
            {
                check = false;
            }

            if (_certData == null)
            {
                check = false;
            }

            return check;
        }
    }
}
