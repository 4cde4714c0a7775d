/*
 * Builds the menu shown when an existing map zone is edited. OnLoaded reads the injected
 * IMapZonePayload and fills Items with a Name row, and for clean zones also Category and Mode
 * rows, each pairing a localized title with the payload's current value. Picking a row closes this
 * panel and opens the matching editor, resolved from the Resolver. Each editor also takes an
 * IMapZonePayload in its constructor and returns here through its Back command when the payload's
 * EditMode is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using PanelTypes = WellbeingMobile.Core.Navigation.PanelTypes;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class MapZoneChangeViewModel : WellbeingBaseViewModel, IMapZoneChangeViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IMapZonePayload _payload;
        /// <summary>
        /// Stays null until OnLoaded runs, so a view bound before loading sees no rows.
        /// </summary>
        private List<MapZoneChangeItem> _items;

        public MapZoneChangeViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IMapZonePayload payload) : base(navigation)
        {
            FriendlyName = "Floorplanner map zone change";
            _languageService = languageService;
            _payload = payload;

            CancelCommand = new RelayCommand(() => navigation.DismissPanel());
            SelectItemCommand = new RelayCommand<MapZoneChangeItem>(item =>
            {
                // The current panel is dismissed before the editor is shown. A type with no case
                // below just closes the menu.
                navigation.DismissPanel();
                switch (item.Type)
                {
                    case MapZoneChangeItemTypes.Category:
                        navigation.ShowPanel(PanelTypes.RobotMapZoneCategory, Resolver.Resolve<IMapZoneCategoryViewModel>());
                        break;
                    case MapZoneChangeItemTypes.Name:
                        navigation.ShowPanel(PanelTypes.RobotMapZoneName, Resolver.Resolve<IMapZoneNameViewModel>());
                        break;
                    case MapZoneChangeItemTypes.Mode:
                        navigation.ShowPanel(PanelTypes.RobotMapZoneMode, Resolver.Resolve<IMapZoneModeViewModel>());
                        break;
                }
            });
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            var items = new List<MapZoneChangeItem>
            {
                new MapZoneChangeItem
                {
                    Type = MapZoneChangeItemTypes.Name,
                    Title = _languageService.GetResourceString(StringKey.ZoneName),
                    Value = _payload.Name
                },
            };
            // Avoid zones and zones with a null Type get only the Name row.
            if (_payload.Type == ZoneTypes.Clean)
            {
                items.Add(
                    new MapZoneChangeItem
                    {
                        Type = MapZoneChangeItemTypes.Category,
                        Title = _languageService.GetResourceString(StringKey.CategoryName),
                        Value = _languageService.GetResourceString(InteractiveMap.GetCategoryStringKey(_payload.Category ?? ZoneRoomCategoryTypes.TenCategories))
                    });
                items.Add(new MapZoneChangeItem
                    {
                        Type = MapZoneChangeItemTypes.Mode,
                        Title = _languageService.GetResourceString(StringKey.RemoteModeTitle),
                        Value = GetModeTitle(_payload.PowerMode, _payload.HasPowerModes)
                    });
            }

            // The sort keys are booleans, so false sorts before true, and OrderBy keeps the
            // insertion order of tied items. When Mode is not the enum's default value, the Mode
            // row gets key true and moves to the end. For example, Name, Category and Mode come
            // out as Name, Category, Mode if neither Name nor Category yields true.
            Items = items.OrderBy(i => i.Type == default(MapZoneChangeItemTypes) ? i.Type == MapZoneChangeItemTypes.Name : i.Type == MapZoneChangeItemTypes.Mode).ToList();
        }

        public List<MapZoneChangeItem> Items
        {
            get => _items;
            set
            {
                _items = value;
                NotifyPropertyChanged();
            }
        }

        public RelayCommand CancelCommand { get; }
        public RelayCommand<MapZoneChangeItem> SelectItemCommand { get; }

        private string GetModeTitle(RobotPowerModes? mode, bool hasPowerModes)
        {
            // A null mode becomes the enum's default value through GetValueOrDefault before it is
            // mapped to display text.
            return _languageService.GetResourceString(RobotHelper.PowerModeText(RobotHelper.TransformPowerMode(mode.GetValueOrDefault()), hasPowerModes));
        }
    }

    /// <summary>
    /// One row of the change menu. Value holds already-localized display text, not the raw payload
    /// value.
    /// </summary>
    public class MapZoneChangeItem
    {
        public MapZoneChangeItemTypes Type { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }
    }
}
