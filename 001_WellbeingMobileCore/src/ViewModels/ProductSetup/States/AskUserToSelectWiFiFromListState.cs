/*
 * Presents the deduplicated list of Wi-Fi names found for the appliance and records which one the
 * user picks. The state machine feeds WiFiName, ApplianceWiFis and ApplianceModel through
 * SetStateData. When a list arrives, its setter looks up the previously stored Wi-Fi name and
 * pre-selects it, and SelectedIndex copies any valid pick back into that same name field. Execute
 * turns the view's flags into a transition: exit, back, refresh the list, stay while nothing is
 * selected, or advance. GetStateData hands the chosen name on, and because pre-selection reads the
 * stored name, WiFiName must be set before ApplianceWiFis for it to take effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class AskUserToSelectWiFiFromListState : StateBaseViewModel, IAskUserToSelectWiFiFromListState
    {
        private ApplianceModel _applianceModel;
        /// <summary>
        /// Holds the chosen network name. SetStateData writes it from WiFiName, each non-negative
        /// SelectedIndex overwrites it, and GetStateData returns it under WiFiName.
        /// </summary>
        private string _domainWiFiSSID;

        private IList<StateStatus> _possibleStatuses;
        public override IList<StateStatus> PossibleStatuses {
            get { return _possibleStatuses; }
        }

        /// <summary>
        /// -1 means nothing is selected, and Execute returns NoChange while the index is negative.
        /// </summary>
        private int _selectedIndex = -1;
        private List<string> _applianceWiFis;
        /// <summary>
        /// Set by the view to ask for a new list. Execute checks it before the selection and
        /// returns AltNextState, and assigning a new list clears it.
        /// </summary>
        private bool _forceListRefresh;

        public bool IsPurifier { get; private set; }

        public AskUserToSelectWiFiFromListState() : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Ask User To Select WiFi From List";

            _applianceWiFis = new List<string>();
            GoToPreviousState = false;
            ExitSetup = false;

            _possibleStatuses = new List<StateStatus>() { StateStatus.NextState, StateStatus.PrevState, StateStatus.AltNextState, StateStatus.Exit };
        }

        public List<string> ApplianceWiFis {
            get { return _applianceWiFis; }
            set {
                _applianceWiFis = value;
                // A fresh list answers any pending refresh request, so the flag is cleared here;
                // otherwise the next Execute would go back to AltNextState.
                ForceListRefresh = false;

                NotifyPropertyChanged(nameof(ApplianceWiFis));

                // Example: with list ["Home", "Office"] and stored name "Office", index 1 is
                // selected. A stored name missing from the list gives IndexOf -1, so nothing is
                // selected.
                if (_applianceWiFis?.Count > 0 && !string.IsNullOrWhiteSpace(_domainWiFiSSID)) {
                    // use this to pre-select the last selected item (in case we came back)
                    SelectedIndex = _applianceWiFis.IndexOf(_domainWiFiSSID);
                }
                else {
                    SelectedIndex = -1;
                }
            }
        }

        public int SelectedIndex {
            get { return _selectedIndex; }
            set {

                // the appliance wifi list can still be null (from being cleared, aka SET to null/empty)

                if (_applianceWiFis == null || value >= _applianceWiFis.Count)
                {
                    // An index past the end of the list, or any index while the list is null,
                    // becomes -1, so the lookup below only runs on an index inside the list.
                    value = -1;
                }

                // now set it
                _selectedIndex = value;

                // now DomainWiFiSSID to the same value (save the user from having to explicitly select something)
                if (_selectedIndex >= 0)
                {
                    // Copying the pick into the stored name lets GetStateData report it without a
                    // separate confirm step. A value of -1 leaves the previously stored name
                    // untouched.
                    _domainWiFiSSID = _applianceWiFis[_selectedIndex];
                }

                NotifyPropertyChanged(nameof(SelectedIndex));
            }
        }

        public bool ForceListRefresh {
            get { return _forceListRefresh; }
            set {
                _forceListRefresh = value;
                NotifyPropertyChanged(nameof(ForceListRefresh));
            }
        }

        /// <summary>
        /// Flags are checked in priority order: exit, back, refresh, then the selection. For
        /// example, a refresh request while item 0 is selected still yields AltNextState.
        /// </summary>
        public override Task<StateStatus> Execute()
        {
            if (ExitSetup)
            {
                return Task.FromResult(StateStatus.Exit);
            }
            else if (GoToPreviousState)
            {
                return Task.FromResult(StateStatus.PrevState);
            }
            else if (_forceListRefresh)
            {
                return Task.FromResult(StateStatus.AltNextState);
            }
            else if (SelectedIndex < 0)
            {
                return Task.FromResult(StateStatus.NoChange);
            }

            return Task.FromResult(StateStatus.NextState);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>() { StateDataKey.WiFiName, StateDataKey.ApplianceWiFis, StateDataKey.ApplianceModel };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    // Only PureA5, PureA7 and PureA9 count as purifiers here.
                    IsPurifier = _applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9;
                    break;

                case StateDataKey.ApplianceWiFis:
                    var wiFis = data as List<string>;

                    // Duplicates are removed before the list is shown, so each name has one
                    // position for IndexOf. Null or empty input becomes an empty list rather than
                    // null.
                    ApplianceWiFis = wiFis != null && wiFis.Any() ? wiFis.Distinct().ToList() : new List<string>();
                    break;

                case StateDataKey.WiFiName:

                    // A null WiFiName leaves any name already stored in place.
                    if (data != null) {
                        _domainWiFiSSID = data.ToString();
                    }
                    break;

                default:
                    // Any key outside GetDataDependencies is rejected.
                    throw new System.ArgumentException(string.Format("Unexpected data: {0}", key));
            }
        }

        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>()
            {
                { StateDataKey.WiFiName, _domainWiFiSSID }
            };
        }

        public override void OnActivated()
        {
            // DeviceModel is set before the base activation runs, so it already holds this
            // appliance's model at that point.
            DeviceModel = _applianceModel;
            base.OnActivated();
        }
    }
}
