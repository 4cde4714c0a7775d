/*
 * Screen state that tells the user the phone will switch to the appliance's own Wi-Fi, then waits
 * for the user to choose what to do and reports that choice to the state machine. The machine
 * supplies the appliance model and the certificate data through SetStateData. These set IsPurifier
 * and ApplianceSSID for the view. OnActivated then copies the model into DeviceModel before the
 * base activation runs. Execute never blocks: it reads the navigation flags held by the base class
 * and returns NoChange until one of them is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance inform the user to connect to an appliance
    /// </summary>
    public class InformUserConnectingToApplianceState : StateBaseViewModel, IInformUserConnectingToApplianceState
    {
        #region Fields

        /// <summary>
        /// Held from SetStateData until OnActivated copies it into DeviceModel.
        /// </summary>
        private ApplianceModel _applianceModel;
        private IList<StateStatus> _possibleStatuses;

        #endregion

        #region Props

        /// <summary>
        /// Determines if appliance is purifier
        /// </summary>
        public bool IsPurifier { get; private set; }

        /// <summary>
        /// Appliance SSID
        /// </summary>
        public string ApplianceSSID { get; private set;}

        /// <summary>
        ///  Page's Button Title
        /// </summary>
        public StringKey ButtonTitle { get; private set; }

        /// <summary>
        /// Permission handler
        /// </summary>
        public IHandlePermissions HandlePermissions { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Setup the state
        /// </summary>
        public InformUserConnectingToApplianceState(IHandlePermissions aHandlePermissions) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Will Switch To Appliance WiFi";
            ButtonTitle = StringKey.ConnectButton;
            HandlePermissions = aHandlePermissions;
            // The outcomes Execute can return other than NoChange.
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
        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        /// <inheritdoc/>
        public override Task<StateStatus> Execute()
        {
            StateStatus status = StateStatus.NoChange;
            // The checks run in this order, so when several flags are set, Exit wins over
            // PrevState and PrevState wins over NextState.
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
                status = StateStatus.NextState;
            }
            return Task.FromResult(status);
        }

        /// <inheritdoc/>
        public override List<StateDataKey> GetDataDependencies()
        {
            // Both keys are expected from earlier states, and SetStateData throws for any other
            // non-null key.
            return new List<StateDataKey>()
            {
                StateDataKey.CertificateThumbprint,
                StateDataKey.ApplianceModel,
            };
        }

        /// <inheritdoc/>
        public override void SetStateData(StateDataKey key, object data)
        {
            // A null value is ignored for every key, even an unknown one, so the matching property
            // keeps its earlier value and nothing is thrown.
            if (data == null) return;
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    // Only these three models count as purifiers; for example, PureA7 gives true
                    // and any other model gives false.
                    IsPurifier = _applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9;
                    break;
                case StateDataKey.CertificateThumbprint:
                    // The value is cast directly, so data of any other type throws an
                    // InvalidCastException here.
                    ApplianceSSID = ((CertificateData)data).SSID;
                    break;
                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }
        #endregion

        #region IStateViewModel

        /// <inheritdoc/>
        public override void OnActivated()
        {
            // Set before base.OnActivated so that the base activation sees the model received
            // through SetStateData.
            DeviceModel = _applianceModel;
            base.OnActivated();
        }
        #endregion
    }
}
