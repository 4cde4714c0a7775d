/*
 * Screen state that shows barcode-scanning instructions and waits for the user to go back, go on
 * or exit. SetStateData records the appliance model and whether it is PureA9, which is exposed as
 * IsHimalaya. OnActivated copies the model into DeviceModel, and Execute maps the base-class
 * navigation flags to a status. IsLoading is switched on when the user moves forward and switched
 * off again on every activation, so the indicator covers the move to the next step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance Scan Barcode step
    /// </summary>
    public class ScanBarcodeInstructionsState : StateBaseViewModel, IScanBarcodeInstructionsState
    {
        #region Fields
        private ApplianceModel _applianceModel;
        private IList<StateStatus> _possibleStatuses;
        private bool _isLoading;

        #endregion
        #region Props

        /// <summary>
        /// Determines if appliance is Himalaya
        /// </summary>
        public bool IsHimalaya { get; private set; }

        /// <inheritdoc/>
        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        /// <summary>
        /// Notifies on every set, so the view's loading indicator follows both Execute and
        /// OnActivated.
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
        #endregion
        #region Constructor

        /// <summary>
        /// Setup the state
        /// </summary>
        public ScanBarcodeInstructionsState() : base(StateOptions.None)
        {
            FriendlyName = $"{L10NConstants.Onboarding} Scan Barcode Instruction";
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
        }
        #endregion
        #region IState

        /// <inheritdoc/>
        public override Task<StateStatus> Execute()
        {
            StateStatus status = StateStatus.NoChange;
            // When more than one flag is set, Exit takes precedence over PrevState and PrevState
            // over NextState.
            if (ExitSetup)
            {
                status = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                status = StateStatus.PrevState;
            }
            else if (GoToNextState)
            {
                // The loading indicator is turned on when moving forward and is cleared when
                // this state is activated again.
                IsLoading = true;
                status = StateStatus.NextState;
            }
            return Task.FromResult(status);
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
                    // Only PureA9 sets this to true; for example, PureA7 gives false.
                    IsHimalaya = _applianceModel == ApplianceModel.PureA9;
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }
        #endregion
        #region IStateViewModel

        /// <inheritdoc/>
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            // Cleared before base.OnActivated runs, so the view starts each return with the
            // indicator off.
            IsLoading = false;
            base.OnActivated();
        }
        #endregion
    }
}
