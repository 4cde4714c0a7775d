/*
 * State shown when the camera is not available for barcode scanning. It offers a command that
 * opens the app's settings and lets the user leave by one of four routes. Execute reads the
 * base-class navigation flags plus its own GoToAltNextState, and returns NoChange until one of
 * them is set. OnLoaded clears GoToAltNextState every time the view loads, so a choice made on an
 * earlier visit does not fire again. The appliance model from SetStateData sets IsPurifier and is
 * copied into DeviceModel on activation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance 
    /// </summary>
    public sealed class ScanBarcodeCameraDisabledState : StateBaseViewModel, IScanBarcodeCameraDisabledState
    {
        ApplianceModel _applianceModel;

        bool _goToAltNextState;

        /// <inheritdoc/>
        public ScanBarcodeCameraDisabledState(IHandlePermissions aHandlePermissions, IPlatformService platformService) : base(StateOptions.None)
        {
            FriendlyName = $"{L10NConstants.Onboarding} Camera Not Enabled";
            HandlePermissions = aHandlePermissions;
            
            PossibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.AltNextState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
            // The lambda captures the platform service; if that service is null, the command does
            // nothing.
            OpenSettingsCommand = new RelayCommand(() =>
            {
                platformService?.OpenAppSettings();
            });
        }

        public IHandlePermissions HandlePermissions { get;  }

        public bool IsPurifier { get; private set; }

        public override IList<StateStatus> PossibleStatuses { get; }

        /// <summary>
        /// Raises a property change on every set, including the reset done in OnLoaded.
        /// </summary>
        public bool GoToAltNextState
        {
            get => _goToAltNextState;
            set
            {
                _goToAltNextState = value;
                NotifyPropertyChanged(nameof(GoToAltNextState));
            }
        }
        public RelayCommand OpenSettingsCommand { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Reset after base.OnLoaded, so it is the last step of loading.
            GoToAltNextState = false;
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
                    // True only for PureA5, PureA7 and PureA9.
                    IsPurifier = _applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9;
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }

        /// <inheritdoc/>
        public override Task<StateStatus> Execute()
        {
            // When several flags are set, this order decides the result: Exit first, then
            // NextState, then PrevState, then AltNextState.
            if (ExitSetup)
            {
                return Task.FromResult(StateStatus.Exit);
            }
            else if (GoToNextState)
            {
                return Task.FromResult(StateStatus.NextState);
            }
            else if (GoToPreviousState)
            {
                return Task.FromResult(StateStatus.PrevState);
            }
            else if (GoToAltNextState)
            {
                return Task.FromResult(StateStatus.AltNextState);
            }
            return Task.FromResult(StateStatus.NoChange);
        }

        /// <inheritdoc/>
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            base.OnActivated();
        }

    }

}
