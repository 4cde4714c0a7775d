/*
 * Panel where the user picks the room category of a clean zone, sharing state with nearby panels
 * through the injected IMapZonePayload. In the create flow, Next stores the category, makes a
 * default zone name when none is set, and opens the zone-name panel. In edit mode, tapping a
 * category writes it and calls the payload's Done callback at once, and Back also reopens the
 * zone-change panel. OnLoaded builds the category list sorted by localized title with Other added
 * last, and preselects a category already held in the payload.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using MvvmMobile.Core.Mvvm.Api;


namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class MapZoneCategoryViewModel : WellbeingBaseViewModel, IMapZoneCategoryViewModel
    {
        private readonly ILanguageService _languageService;
        /// <summary>
        /// Shared with the other zone panels. This class writes only Category and Name and calls
        /// Done; it never clears them.
        /// </summary>
        private readonly IMapZonePayload _payload;

        private List<MapZoneCategoryItem> _items;
        private ZoneRoomCategoryTypes? _selectedType;
        /// <summary>
        /// Copied once from the payload in the constructor. IsEditMode does not follow later
        /// payload changes, while ButtonTitle and EnabledNavigationDirection read the payload
        /// directly.
        /// </summary>
        private bool _isEditMode;

        public MapZoneCategoryViewModel(IWellbeingNavigation navigation,
                                        ILanguageService languageService,
                                        IMapZonePayload payload,
                                        Services.IAnalyticsService analyticsService) : base(navigation)
        {
            FriendlyName = "Floorplanner map zone category";

            _languageService = languageService;
            _payload = payload;

            // Closes the panel without writing anything to the payload.
            CancelCommand = new RelayCommand(() => navigation.DismissPanel());

            // The panel is dismissed first. In edit mode the current SelectedType, which may still
            // be null, is committed and Done is called before the zone-change panel is shown
            // again.
            BackCommand = new RelayCommand(() =>
            {
                navigation.DismissPanel();

                if (IsEditMode)
                {
                    _payload.Category = SelectedType;
                    _payload.Done?.Invoke();
                }

                if (_payload.EditMode)
                {

                    var viewModel = Resolver.Resolve<IMapZoneChangeViewModel>();
                    Navigation.ShowPanel(PanelTypes.RobotMapZoneChange, viewModel, null);
                }
            });

            // Does nothing until a category is chosen. In edit mode it commits and calls Done;
            // otherwise it goes on to naming.
            NextCommand = new RelayCommand(() =>
            {
                if (SelectedType.HasValue == false)
                {
                    return;
                }

                analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZoneCategory, new Dictionary<string, string>()
                 {
                     { "Category", SelectedType.HasValue ? SelectedType.Value.ToString() : string.Empty }
                 });

                navigation.DismissPanel();
                _payload.Category = SelectedType;

                if (_payload.EditMode)
                {
                    _payload.Done?.Invoke();
                }
                else
                {
                    // A default name is made only when the payload has no name yet. It is the
                    // localized category title, with the count of existing clean zones of that
                    // category plus one appended when that count is not zero. For example, two
                    // existing Kitchen clean zones give the title followed by 3, and none gives
                    // just the title.
                    if (string.IsNullOrWhiteSpace(_payload?.Name) && SelectedType.HasValue)
                    {
                        var categoryZonesCount = _payload.InteractiveMap?.Zones?.Count(z => (z.ZoneType == ZoneTypes.Clean) &&
                                                                                                (z.RoomCategory == SelectedType.Value));
                        _payload.Name = (categoryZonesCount != 0) ? $"{_languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(SelectedType.Value))} {categoryZonesCount + 1}" : _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(SelectedType.Value));
                    }

                    // The name panel is resolved here and reads the same shared payload, including
                    // the Name just set.
                    var viewModel = Resolver.Resolve<IMapZoneNameViewModel>();

                    Navigation.ShowPanel(PanelTypes.RobotMapZoneName, viewModel, null);
                }
            });

            // Null is ignored. Outside edit mode a tap only records the selection and Next commits
            // it. In edit mode each tap commits at once and calls Done without closing the panel.
            SetSelectedTypeCommand = new RelayCommand<ZoneRoomCategoryTypes?>(selectedType =>
            {
                if (selectedType == null)
                {
                    return;
                }

                SelectedType = selectedType;

                if (IsEditMode == false)
                {
                    return;
                }

                analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZoneCategory, new Dictionary<string, string>()
                 {
                     { "Category", SelectedType.HasValue ? SelectedType.Value.ToString() : string.Empty }
                 });

                _payload.Category = SelectedType;
                _payload.Done?.Invoke();
            });

            // Set last, but the commands read IsEditMode only when they run, so this order does
            // not affect them.
            IsEditMode = _payload.EditMode;
        }

        /// <summary>
        /// Rebuilds the whole list on each load, so titles follow the current language.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            var items = new List<MapZoneCategoryItem>
            {
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.LivingRoom,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.LivingRoom))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.Kitchen,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Kitchen))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.Hall,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Hall))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.Bedroom,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Bedroom))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.ChildrenRoom,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.ChildrenRoom))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.DiningRoom,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.DiningRoom))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.TVRoom,
                    Title =
                        _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.TVRoom))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.Office,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Office))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.Bathroom,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Bathroom))
                },
                new MapZoneCategoryItem
                {
                    Type = ZoneRoomCategoryTypes.Storage,
                    Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Storage))
                }
            };

            // Sorts by localized title with the default string comparer, so the order depends on
            // the user's language. Other is added after the sort so it always stays last.
            items = items.OrderBy(i => i.Title).ToList();

            items.Add(new MapZoneCategoryItem
            {
                Type = ZoneRoomCategoryTypes.Other,
                Title = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(ZoneRoomCategoryTypes.Other))
            });

            // Preselects only when the payload already has a category; otherwise any current
            // selection is kept.
            if (_payload.Category != null)
            {
                SelectedType = _payload.Category;
            }

            Items = items;
        }

        public List<MapZoneCategoryItem> Items
        {
            get => _items;
            set
            {
                _items = value;
                NotifyPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// The setter also notifies NextButtonEnabled, since that value is derived from the
        /// selection.
        /// </summary>
        public ZoneRoomCategoryTypes? SelectedType
        {
            get => _selectedType;
            private set
            {
                _selectedType = value;
                NotifyPropertyChanged(nameof(SelectedType));
                NotifyPropertyChanged(nameof(NextButtonEnabled));
            }
        }

        public bool IsEditMode
        {
            get => _isEditMode;
            private set
            {
                _isEditMode = value;
                NotifyPropertyChanged(nameof(IsEditMode));
            }
        }

        /// <summary>
        /// True once any category is selected, including Other.
        /// </summary>
        public bool NextButtonEnabled => SelectedType != null;

        /// <summary>
        /// Hidden in edit mode, where tapping a category already commits it.
        /// </summary>
        public bool NextButtonVisible => !IsEditMode;

        /// <summary>
        /// Shows Done in edit mode and Next otherwise, read from the payload each time.
        /// </summary>
        public string ButtonTitle => _languageService.GetResourceString(
            _payload.EditMode ? StringKey.DoneButton : StringKey.NextButton);

        /// <summary>
        /// No swipe navigation in edit mode; left and right in the create flow.
        /// </summary>
        public Directions EnabledNavigationDirection => _payload.EditMode ? Directions.None : Directions.Left | Directions.Right;

        public RelayCommand CancelCommand { get; }

        public RelayCommand BackCommand { get; }

        public RelayCommand NextCommand { get; }

        public RelayCommand<ZoneRoomCategoryTypes?> SetSelectedTypeCommand { get; }
    }

    /// <summary>
    /// One selectable category: the enum value stored in the payload and the localized title used
    /// for display and sorting.
    /// </summary>
    public class MapZoneCategoryItem
    {
        public ZoneRoomCategoryTypes Type { get; set; }
        public string Title { get; set; }
    }
}
