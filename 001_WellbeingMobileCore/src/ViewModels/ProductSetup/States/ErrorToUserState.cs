/*
 * Base view model for onboarding error screens. It holds the title, body, body arguments, button
 * texts and visibility flags, and it maps the user's choice to a transition. The view sets
 * ExitSetup, GoToPreviousState or GoToAltNextState on the base; Execute checks them in that order
 * and otherwise returns NextState. OnActivated clears those flags and resets NextState and
 * AltNextState on each activation. Derived error states run this constructor first and then
 * overwrite the texts, flags and PossibleStatuses.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ErrorToUserState : StateBaseViewModel, IErrorToUserState
    {
        private ApplianceModel _applianceModel;
        private StateStatus _returnState;
        private IList<StateStatus> _possibleStatuses;
        private bool _prevButtonEnabled;

        /// <summary>
        /// NextState is public and settable, but OnActivated puts it back to StateStatus.NextState
        /// on every activation. AltNextState is handled the same way, reset to
        /// StateStatus.AltNextState.
        /// </summary>
        public StateStatus NextState { get; set; }
        public StateStatus AltNextState { get; set; }
        public StringKey Title { get; protected set; }
        public StringKey Body { get; protected set; }
        public StringKey NextButtonText { get; protected set; }
        public StringKey CtaButtonText { get; protected set; }
        public StringKey ContactButtonText { get; protected set; }
        /// <summary>
        /// BodyArgs starts as an empty list, so a body with no arguments needs no setup.
        /// </summary>
        public List<object> BodyArgs { get; protected set; }
        public bool ShowNextButton { get; protected set; }
        public bool ShowCtaButton { get; protected set; }
        public bool ShowContactButton { get; protected set; }

        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return _possibleStatuses;
            }
        }
        /// <summary>
        /// PrevButtonEnabled raises a change notification, unlike the text and visibility
        /// properties, and it starts as false.
        /// </summary>
        public bool PrevButtonEnabled
        {
            get => _prevButtonEnabled;
            set
            {
                _prevButtonEnabled = value;
                NotifyPropertyChanged(nameof(PrevButtonEnabled));
            }
        }

        /// <summary>
        /// The base receives StateOptions.None, whereas the hotspot-phase states pass
        /// SuppressNoInternetNotification.
        /// </summary>
        public ErrorToUserState() : base(StateOptions.None)
        {
            GoToPreviousState = false;
            ExitSetup = false;
            PrevButtonEnabled = false;
            // Title and Body are placeholders until a derived constructor replaces them.
            Title = StringKey.PlaceholderKey;
            Body = StringKey.PlaceholderKey;
            BodyArgs = new List<object>();
            NextButtonText = StringKey.NextButton;
            ContactButtonText = StringKey.MenuItemSupport;
            ShowNextButton = true;
            ShowCtaButton = false;
            ShowContactButton = false;
            // The base lists only NextState. Each derived error state supplies its own list
            // through its PossibleStatuses override.
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState
            };
        }
        public override void OnActivated()
        {
            //Code needed to ensure that when a back state to this state is called by an up level state, the ViewModel can accurately reflect the back states
            GoToPreviousState = false;
            ExitSetup = false;
            GoToAltNextState = false;
            NextState = StateStatus.NextState;
            AltNextState = StateStatus.AltNextState;
            DeviceModel = _applianceModel;
            base.OnActivated();
        }

        public override Task<StateStatus> Execute()
        {
            // Priority runs Exit, then Prev, then Alt, then Next. For example, with both ExitSetup
            // and GoToAltNextState true, the result is Exit; with no flag set, the result is
            // whatever NextState holds.
            if (ExitSetup)
                _returnState = StateStatus.Exit;
            else if (GoToPreviousState)
                _returnState = StateStatus.PrevState;
            else if (GoToAltNextState == true)
                _returnState = AltNextState;
            else
                _returnState = NextState;

            return Task.FromResult<StateStatus>(_returnState);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>
            {
                StateDataKey.ApplianceModel
            };
        }

        /// <summary>
        /// Only ApplianceModel is accepted. It is applied to DeviceModel on the next activation,
        /// and any other key throws ArgumentException.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }

    }
}
