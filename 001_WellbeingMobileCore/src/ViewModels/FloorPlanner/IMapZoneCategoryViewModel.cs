/*
 * Zone category step: category items, the selected category, navigation direction, Next button
 * state and title, edit mode flag, and cancel, back, next and select commands.
 */
using MvvmMobile.Core.Common;
using System.Collections.Generic;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public interface IMapZoneCategoryViewModel : ISubViewModel
    {
        List<MapZoneCategoryItem> Items { get; }
        /// <summary>
        /// Nullable, and the select command takes the same nullable type, so null can be passed to
        /// represent no chosen category.
        /// </summary>
        ZoneRoomCategoryTypes? SelectedType { get; }
        Directions EnabledNavigationDirection { get; }
        bool NextButtonEnabled { get; }
        bool NextButtonVisible { get; }
        bool IsEditMode { get; }
        string ButtonTitle { get; }

        RelayCommand CancelCommand { get; }
        RelayCommand BackCommand { get; }
        RelayCommand NextCommand { get; }
        RelayCommand<ZoneRoomCategoryTypes?> SetSelectedTypeCommand { get; }
    }
}
