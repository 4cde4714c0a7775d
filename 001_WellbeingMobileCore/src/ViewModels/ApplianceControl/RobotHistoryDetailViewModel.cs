/*
 * Turns one past robot cleaning session into display text and a map for binding. InitWithPayload
 * must run first: it stores the robot detail view model and payload, fills every text property
 * through the private helpers, loads the historical map, and then asks the cloud service for the
 * interactive map. That interactive map supplies a missing map name and is kept for
 * GoToMapCommand. BackCommand routes back according to the payload's Referer, and GoToMapCommand
 * queues screens leading to the saved map. Each property setter raises a change notification so
 * bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Resources;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.Services.FloorPlanner.Libraries;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.ViewModels.Panel;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class RobotHistoryDetailViewModel : WellbeingBaseViewModel, IRobotHistoryDetailViewModel
    {
        #region Private Members

        private readonly ILanguageService _languageService;
        private readonly IMapsHandler _mapsHandler;
        private readonly IUnitConversionService _unitConversionService;
        private readonly ICloudRvcService _cloudRvcService;

        #endregion

        #region IRobotHistoryDetailViewModel Implementation

        public IRobotDetailViewModel RobotDetailViewModel { get; private set; }

        public Payload HistoryPayload { get; private set; }

        /// <summary>
        /// Assigned once per InitWithPayload, after the awaited historical map lookup finishes.
        /// </summary>
        private IMarchingSquareMapsHolder _map;
        
        public IMarchingSquareMapsHolder Map
        {
            get => _map;
            private set
            {
                _map = value;
                NotifyPropertyChanged(nameof(Map));
            }
        }

        /// <summary>
        /// Null when the cloud response or its Data is null; GoToMapCommand then stops its queue at
        /// the map list.
        /// </summary>
        private InteractiveMap _interactiveMap;

        private string _mapName;

        /// <summary>
        /// Unlike the other display properties, this setter is public.
        /// </summary>
        public string MapName
        {
            get => _mapName;
            set
            {
                _mapName = value;
                NotifyPropertyChanged(nameof(MapName));
            }
        }

        private string _lastCleanedAreaTimstampText;

        public string LastCleanedAreaTimstampText
        {
            get => _lastCleanedAreaTimstampText;
            private set
            {
                _lastCleanedAreaTimstampText = value;
                NotifyPropertyChanged(nameof(LastCleanedAreaTimstampText));
            }
        }

        private string _areaText;

        public string AreaText
        {
            get => _areaText;
            private set
            {
                _areaText = value;
                NotifyPropertyChanged(nameof(AreaText));
            }
        }

        private string _startText;

        public string StartText
        {
            get => _startText;
            private set
            {
                _startText = value;
                NotifyPropertyChanged(nameof(StartText));
            }
        }

        private string _modeText;

        public string ModeText
        {
            get => _modeText;
            private set
            {
                _modeText = value;
                NotifyPropertyChanged(nameof(ModeText));
            }
        }


        private string _timeText;

        public string TimeText
        {
            get => _timeText;
            private set
            {
                _timeText = value;
                NotifyPropertyChanged(nameof(TimeText));
            }
        }

        private string _finishText;

        public string FinishText
        {
            get => _finishText;
            private set
            {
                _finishText = value;
                NotifyPropertyChanged(nameof(FinishText));
            }
        }


        private string _chargedText;

        public string ChargedText
        {
            get => _chargedText;
            private set
            {
                _chargedText = value;
                NotifyPropertyChanged(nameof(ChargedText));
            }
        }

        /// <summary>
        /// Referer defaults to History, so a payload that never sets it sends BackCommand back to
        /// the history list.
        /// </summary>
        public class Payload : IPayload
        {
            public string MapName { get; set; }
            public RobotCleanedArea CleanedArea { get;  set; }
            public RefererTypes Referer { get; set; } = RefererTypes.History;

            public enum RefererTypes
            {
                History,
                HistoryNerd,
                HistoryMaps
            }
        }

        /// <summary>
        /// The text helpers tolerate a null payload. The map lookup and the cloud call, however,
        /// dereference HistoryPayload.CleanedArea and RobotDetailViewModel.Appliance directly, so
        /// both must be present.
        /// </summary>
        public async Task InitWithPayload(IRobotDetailViewModel robotDetailViewModel, Payload payload)
        {
            RobotDetailViewModel = robotDetailViewModel;
            HistoryPayload = payload;
            // Null-conditional access makes the argument null when any link is missing, and the
            // helper turns that into an empty string.
            LastCleanedAreaTimstampText = GetLastCleanedAreaTimstampText(payload?.CleanedArea?.CleaningSession?.EventTime);
            AreaText = GetAreaText();
            StartText = GetStartTimeText();
            // Mode is always shown as a placeholder dash.
            ModeText = "-";
            TimeText = GetTimeSpanText();
            FinishText = GetFinishTimeText();
            ChargedText = GetChargedText();
            Map = await _mapsHandler.GetHistoricalMap(RobotDetailViewModel.Appliance.ItemId, HistoryPayload.CleanedArea);
            
            //Try to resolve mapname from cloudservice
            var interactiveMapResponse = await _cloudRvcService.GetInteractiveMap(robotDetailViewModel.Appliance.ItemId, payload.CleanedArea?.CleaningSession?.PersistentMapId).ConfigureAwait(true);
            _interactiveMap = interactiveMapResponse?.Data;
            // The cloud name is used only when the payload has no name, the call succeeded and the
            // returned name is not blank. It is written back into the caller's payload object.
            if (string.IsNullOrWhiteSpace(payload?.MapName) && (interactiveMapResponse?.Success ?? false) && !string.IsNullOrWhiteSpace(interactiveMapResponse?.Data?.Name))
            {
                payload.MapName = interactiveMapResponse.Data.Name;
            }

            // A blank name falls back to the localized unnamed-map header.
            MapName = string.IsNullOrWhiteSpace(payload?.MapName) ? _languageService.GetResourceString(StringKey.RvcUnnamedMapHeader) : payload.MapName;
        }

        #endregion
        
        #region BindingCommands

        public RelayCommandAsync BackCommand { get; }

        public RelayCommand GoToMapCommand { get; }

        #endregion
        
        
        #region Initialization

        /// <summary>
        /// The commands are built here and read HistoryPayload, RobotDetailViewModel and
        /// _interactiveMap when executed, so they depend on InitWithPayload having run.
        /// </summary>
        public RobotHistoryDetailViewModel(IWellbeingNavigation navigation, 
            ICloudRvcService cloudRvcService,
            ILanguageService languageService, 
            IMapsHandler mapsHandler,
            IUnitConversionService unitConversionService) :base(navigation)
        {
            FriendlyName = "Robot history detail";
            _cloudRvcService = cloudRvcService;
            _languageService = languageService;
            _mapsHandler = mapsHandler;
            _unitConversionService = unitConversionService;

            // The panel is dismissed before routing. A null payload counts as History, and
            // HistoryMaps reaches the default branch, which only dismisses.
            BackCommand = new RelayCommandAsync(async () =>
            {
                navigation?.DismissPanel();
                switch (HistoryPayload?.Referer ?? Payload.RefererTypes.History)
                {
                    case Payload.RefererTypes.History:
                        await RobotDetailViewModel?.ShowRobotHistoryCommand?.Execute();
                        break;
                    case Payload.RefererTypes.HistoryNerd:
                        navigation?.ShowPanel(PanelTypes.RobotHistoryNerd, RobotDetailViewModel, null);
                        // The saved state is cleared after the nerd panel has been asked to show.
                        RobotDetailViewModel.HistoryNerdSavedState = null;
                        break;
                    default:
                        break;
                }
            });

            // Without an appliance id nothing can be addressed, so the command returns before
            // dismissing the panel.
            GoToMapCommand = new RelayCommand(() =>
          {
              if (RobotDetailViewModel?.Appliance == null) { return; }
              Navigation?.DismissPanel();
        
              // Items are enqueued in the order menu, map list, then optional floor planner, all
              // tagged as PureI9 with the same appliance id.
              var batchPayload = new BatchNavigationPayload
              {
                  NavigationQueue = new Queue<NavigationQueueItem>()
              };

              batchPayload.NavigationQueue.Enqueue(new NavigationQueueItem()
              {
                  WellbeingBaseViewModelType = typeof(IRobotMeatBallMenuViewModel),
                  Payload = new ApplianceIdPayload()
                  {
                      ApplianceID = RobotDetailViewModel.Appliance.ItemId,
                      ModelType = ApplianceModel.PureI9
                  }
              });

              batchPayload.NavigationQueue.Enqueue(new NavigationQueueItem()
              {
                  WellbeingBaseViewModelType = typeof(IMapListViewModel),
                  Payload = new ApplianceIdPayload()
                  {
                      ApplianceID = RobotDetailViewModel.Appliance.ItemId,
                      ModelType = ApplianceModel.PureI9
                  }
              });

              // The floor planner is reachable only with the interactive map loaded during
              // InitWithPayload.
              if (_interactiveMap != null)
              {
                  batchPayload.NavigationQueue.Enqueue(new NavigationQueueItem()
                  {
                      WellbeingBaseViewModelType = typeof(IFloorPlannerMapViewModel),
                      Payload = new FloorPlannerMapPayload()
                      {
                          ApplianceID = RobotDetailViewModel.Appliance.ItemId,
                          ModelType = ApplianceModel.PureI9,
                          PersistentMap = _interactiveMap
                      }
                  });
              }

              StartNavigationQueue(batchPayload);
          });
        }

        /// <summary>
        /// Drops seconds and smaller units, e.g. 10:05:59.7 becomes 10:05:00. The result has
        /// unspecified Kind.
        /// </summary>
        internal static DateTime TruncateToMinute(DateTime dt) => new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);

        #endregion

        #region Helper Methods

        /// <summary>
        /// Empty for null or default. If the event plus three days is still after local now, it
        /// returns a weekday phrase; if it is before now, it returns the long date. For example, an
        /// event on Monday 09:00 viewed on Wednesday 12:00 gives the Monday phrase. The exact
        /// boundary falls through to empty.
        /// </summary>
        private string GetLastCleanedAreaTimstampText(DateTime? ts)
        {
            if (!ts.HasValue) { return string.Empty; }
            var eventTime = ts.Value;
            // Resolves the language service from the container rather than using the injected
            // field.
            var languageService = Resolver.Resolve<ILanguageService>();

            if (eventTime == default) { return ""; }
            if (eventTime.AddDays(3) > DateTime.Now)
            {
                var day = languageService.GetResourceString(DateTimeHelper.GetDayOfWeekStringKey(eventTime.DayOfWeek));
                return languageService.GetResourceString(StringKey.RVCStatusRecentlyCleanedDay, day);
            }

            if (eventTime.AddDays(3) < DateTime.Now) { return eventTime.ToLongDateString(); }
            return "";
        }

        private string GetAreaText()
        {
            // A missing area counts as 0, is converted to the user's surface unit, and is followed
            // by that unit's localized name.
            return $"{_unitConversionService.ConvertSurface(HistoryPayload?.CleanedArea?.CleanedArea ?? 0)} {_languageService.GetResourceString(_unitConversionService.SurfaceUnit)}";
        }

        private string GetStartTimeText()
        {
            // Returns a dash when the session or its start is missing or default; otherwise it
            // returns the start as a culture-specific short time.
            return HistoryPayload?.CleanedArea?.CleaningSession?.StartTime == null || HistoryPayload.CleanedArea.CleaningSession.StartTime == null || HistoryPayload.CleanedArea.CleaningSession.StartTime == default
                ? "-"
                : HistoryPayload.CleanedArea.CleaningSession.StartTime.ToShortTimeString();
        }

        private string GetTimeSpanText()
        {
            // Returns a dash if any part is missing or default, or if the session ends before it
            // starts.
            if (HistoryPayload == default
                || HistoryPayload.CleanedArea == default
                || HistoryPayload.CleanedArea.CleaningSession == default
                || HistoryPayload.CleanedArea.CleaningSession.StartTime == null
                || HistoryPayload.CleanedArea.CleaningSession.EventTime == null
                || HistoryPayload.CleanedArea.CleaningSession.StartTime == default
                || HistoryPayload.CleanedArea.CleaningSession.EventTime == default
                || HistoryPayload.CleanedArea.CleaningSession.EventTime < HistoryPayload.CleanedArea.CleaningSession.StartTime)
            {
                return "-";
            }
            // Both ends are truncated before subtracting. For example, 10:05:50 to 11:20:10
            // becomes 10:05 to 11:20, giving 1 hour 15 minutes.
            var time = TruncateToMinute(HistoryPayload.CleanedArea.CleaningSession.EventTime) - TruncateToMinute(HistoryPayload.CleanedArea.CleaningSession.StartTime);
            // Trim strips whitespace left at either end when a localized part is empty.
            return (_languageService.GetResourceString(StringKey.TimerHours, time.Hours) + " " + _languageService.GetResourceString(StringKey.TimerMinutes, time.Minutes)).Trim();
        }

        private string GetFinishTimeText()
        {
            // Mirrors GetStartTimeText using the session's EventTime as the finish.
            return HistoryPayload?.CleanedArea?.CleaningSession?.EventTime == null || HistoryPayload.CleanedArea.CleaningSession.EventTime == null || HistoryPayload.CleanedArea.CleaningSession.EventTime == default
                ? "-"
                : HistoryPayload.CleanedArea.CleaningSession.EventTime.ToShortTimeString();
        }

        private string GetChargedText()
        {
            // The pitstop count as text, or null rather than a dash when any link in the chain is
            // missing.
            return HistoryPayload?.CleanedArea?.CleaningSession?.PitstopCount.ToString();
        }

        #endregion
    }
}
