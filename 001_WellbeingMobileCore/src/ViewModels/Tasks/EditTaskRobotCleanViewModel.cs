/*
 * Lets the user pick which cleaning zones of one robot map a task should clean, then hands that
 * choice back to the calling screen. InitWithPayload reads the appliance id and current selection
 * from a RobotCleanViewPayload. It loads the robot's maps from the appliance state service and
 * reorders each map's zones so that previously chosen zones come first. The add and remove
 * commands then edit the shared _selectedZoneClean. ReturnCommand sends that selection back in a
 * new payload, while CancelCommand goes back to the task list without one.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class EditTaskRobotCleanViewModel : WellbeingBaseViewModel, IEditTaskRobotCleanViewModel
    {
        #region Dependency injected
        private readonly IApplianceStateService _applianceStateService;
        #endregion
        /// <summary>
        /// Kept from the incoming payload only so that ReturnCommand can put it into the outgoing
        /// payload.
        /// </summary>
        private ApplianceID _applianceId;

        private List<MapItem> _maps;
        /// <summary>
        /// Working selection edited by the zone commands; it can be null until a zone is added,
        /// because InitWithPayload copies it straight from the payload.
        /// </summary>
        private RobotZoneClean _selectedZoneClean;

        public EditTaskRobotCleanViewModel(IWellbeingNavigation navigation, IApplianceStateService applianceStateService) : base(navigation)
        {
            _applianceStateService = applianceStateService;

            AddCleanZoneCommand = new RelayCommand<RobotZoneCleanItem>(item =>
            {
                // With no selection in the payload, one is created on the first add, so the first
                // zone chosen also fixes which map the selection belongs to.
                if (_selectedZoneClean == null)
                {
                    _selectedZoneClean = new RobotZoneClean();
                }

                // A selection belongs to a single map: once MapId is set, zones from any other map
                // are ignored. Example: with MapId "A" already set, tapping a zone of map "B" does
                // nothing.
                if (!string.IsNullOrWhiteSpace(_selectedZoneClean.MapId) && _selectedZoneClean.MapId != item.MapId)
                {
                    return;
                }

                // Duplicates are skipped so that each zone appears only once in the ordered list.
                if (_selectedZoneClean.ContainsZone(item.ZoneId))
                {
                    return;
                }

                // Else, add the selection
                _selectedZoneClean.MapId = item.MapId;
                // Index and PowerMode are copied from the tapped item, so the position and power
                // mode shown in the list are stored with the zone.
                _selectedZoneClean.AddZone(new RobotOrderedZone()
                {
                    ZoneId = item.ZoneId,
                    ZoneName = item.ZoneName,
                    Index = item.Index,
                    PowerMode = item.PowerMode
                });

                // Both notifications are raised because CleanZonesSelected is derived from the
                // selection and has no setter of its own.
                NotifyPropertyChanged(nameof(SelectedZoneClean));
                NotifyPropertyChanged(nameof(CleanZonesSelected));
            });

            RemoveCleanZoneCommand = new RelayCommand<RobotZoneCleanItem>(item =>
            {
                // Removing a zone that was never selected, or removing with no selection at all,
                // is a no-op.
                if (_selectedZoneClean == null || !_selectedZoneClean.ContainsZone(item.ZoneId))
                {
                    return;
                }

                _selectedZoneClean.RemoveZone(item.ZoneId);

                // If the selection is now empty, clear the selected map
                if (!_selectedZoneClean.HasAnyZones())
                {
                    _selectedZoneClean = new RobotZoneClean();
                }

                NotifyPropertyChanged(nameof(SelectedZoneClean));
                NotifyPropertyChanged(nameof(CleanZonesSelected));
            });

            RemoveAllCleanZoneCommand = new RelayCommand(() =>
            {
                // Goes through the property setter, which raises both change notifications.
                SelectedZoneClean = new RobotZoneClean();
            });

            ReturnCommand = new RelayCommand(() =>
            {
                // The selection is returned as it stands, even when it is null or empty.
                NavigateBack(new RobotCleanViewPayload
                {
                    ApplianceId = _applianceId,
                    CleanSelection = SelectedZoneClean
                });
            });

            CancelCommand = new RelayCommandAsync(async () =>
            {
                // Goes to the task list with no payload, so no zone selection is returned.
                await navigation.NavigateBack<ITasksViewModel>();
            });
        }

        public List<MapItem> Maps
        {
            get => _maps;
            set
            {
                _maps = value;
                NotifyPropertyChanged(nameof(Maps));
            }
        }

        public RobotZoneClean SelectedZoneClean
        {
            get => _selectedZoneClean;
            private set
            {
                _selectedZoneClean = value;
                NotifyPropertyChanged(nameof(SelectedZoneClean));
                NotifyPropertyChanged(nameof(CleanZonesSelected));
            }
        }

        /// <summary>
        /// False both when there is no selection and when the selection holds no zones.
        /// </summary>
        public bool CleanZonesSelected => _selectedZoneClean?.HasAnyZones() ?? false;

        public RelayCommand<RobotZoneCleanItem> AddCleanZoneCommand { get; }

        public RelayCommand<RobotZoneCleanItem> RemoveCleanZoneCommand { get; }

        public RelayCommand RemoveAllCleanZoneCommand { get; }

        public RelayCommand ReturnCommand { get; }

        public RelayCommandAsync CancelCommand { get; }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            // If the payload cannot be loaded, the method returns before the progress indicator is
            // shown and no maps are set.
            var payload = LoadPayload<RobotCleanViewPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            ProgressIndication = ViewModelProgressIndication.Show;

            _applianceId = payload.ApplianceId;

            // A missing service, appliance or map list each fall back to an empty list, so Maps is
            // not null once a payload has loaded.
            var maps = _applianceStateService?.GetAppliance<IRobotViewModel>(payload.ApplianceId)?.Maps ?? new List<MapItem>();
            // Only maps with at least one clean-type zone are reordered; other maps keep their
            // zone lists untouched.
            foreach(var map in maps.Where(m => m?.InteractiveMap?.Zones?.Any(z => z?.ZoneType == ZoneTypes.Clean) ?? false))
            {
                map.InteractiveMap.Zones = SortZones(map.InteractiveMap.Zones, payload.CleanSelection?.OrderedZones);
            }
            Maps = maps;

            // This can be null if the payload carries no selection; the add command then creates
            // one lazily.
            SelectedZoneClean = payload.CleanSelection;

            ProgressIndication = ViewModelProgressIndication.Hide;
        }

        public bool IsZoneSelected(string zoneId)
        {
            return SelectedZoneClean?.ContainsZone(zoneId) ?? false;
        }

        /// <summary>
        /// Precondition: a selection exists. The zone ids are handed to the selection in the order
        /// the caller gives them.
        /// </summary>
        public void UpdateZoneOrders(List<string> zoneIdsInOrder)
        {
            _selectedZoneClean.UpdateZoneOrders(zoneIdsInOrder);
        }

        /// <summary>
        /// Builds the display order for one map. Zones in the saved selection come first, ordered
        /// by their Index, followed by the map's remaining clean zones in their original order.
        /// Matched zones are removed from the passed list, which is the map's own list. Example:
        /// zones [A clean, B clean, C other] with saved order [B] give [B, A]; C is dropped because
        /// only clean zones are appended.
        /// </summary>
        private List<Zone> SortZones(List<Zone> zones, List<RobotOrderedZone> zoneOrders)
        {
            var sortedZones = new List<Zone>();
            Zone zone;
            foreach (var orderedZone in zoneOrders?.OrderBy(z => z.Index) ?? Enumerable.Empty<RobotOrderedZone>())
            {
                zone = zones.FirstOrDefault(z => z.Id == orderedZone.ZoneId);
                if (zone == null)
                {
                    // Saved zones that no longer exist on the map are skipped.
                    continue;
                }
                sortedZones.Add(zone);
                // Removing the match stops it from being appended a second time by AddRange below.
                zones.Remove(zone);
            }
            sortedZones.AddRange(zones.Where(z => z.ZoneType == ZoneTypes.Clean));
            return sortedZones;
        }
    }

    /// <summary>
    /// Carries the appliance id and zone selection both into this view and back out of it.
    /// </summary>
    public class RobotCleanViewPayload : IPayload
    {
        public ApplianceID ApplianceId { get; set; }
        public RobotZoneClean CleanSelection { get; set; }
    }
}
