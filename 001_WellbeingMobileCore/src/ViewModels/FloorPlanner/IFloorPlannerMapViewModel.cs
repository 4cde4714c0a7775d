/*
 * Describes the floor-planner map screen for a robot. It exposes texts and an interactive map,
 * zone flags, and commands for the map menu, renaming, deleting, adding, changing, deleting and
 * saving zones, saving rotation and going back. FloorPlannerMode holds the current mode. Gesture
 * input is stored in settable properties instead of method arguments, so tap, scaling, panning and
 * rotation values persist between calls. DrawMapIfCan renders onto a SkiaSharp canvas with a
 * typeface.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    /// <summary>
    /// Map is value 0 and the default. Every other mode is an add or edit mode for either clean
    /// zones or avoid zones.
    /// </summary>
    public enum FloorPlannerMode
    {
        Map,
        AddCleanZone,
        AddAvoidZone,
        EditCleanZone,
        EditAvoidZone
    }

    public interface IFloorPlannerMapViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        Brands Brand { get; }
        IRobotViewModel Appliance { get; }
        string Title { get; }
        string Description { get; }
        string RenameMapMeatballOption { get; }
        string DeleteMapMeatballOption { get; }
        string PlaceZoneButtonTitle { get; }
        InteractiveMap InteractiveMap { get; }
        bool IsZoneDirty { get; }
        bool IsZonesEnabled { get; }
        RelayCommand OpenMapMeatballCommand { get; }
        RelayCommand RenameMapCommand { get; }
        RelayCommand DeleteMapCommand { get; }
        RelayCommand AddCleanZoneCommand { get; }
        RelayCommand AddAvoidZoneCommand { get; }
        RelayCommand ChangeZoneCommand { get; }
        RelayCommand DeleteZoneCommand { get; }
        RelayCommandAsync SaveZoneCommand { get; }
        RelayCommandAsync SaveRotationCommand { get; }
        /// <summary>
        /// The command takes an Action argument that the caller supplies along with the back
        /// request.
        /// </summary>
        RelayCommand<Action> NavigateBackCommand { get; }
        RelayCommand<float> InformAboutMapGesturesCommand { get; }

        // State properties
        FloorPlannerMode FloorPlannerMode { get; set; }

        // Input properties
        List<(float x, float y)> GestureTouches { get; set; }
        (float x, float y)? TapFocus { get; set; }
        /// <summary>
        /// TapFocus is nullable, so null can mark the lack of a tap point while TapBegan holds its
        /// own flag.
        /// </summary>
        bool TapBegan { get; set; }

        /// <summary>
        /// Scaling, panning and rotation each pair a value with a focus point, a new-touch flag and
        /// a began flag: four settable members per gesture.
        /// </summary>
        float Scaling { get; set; }
        (float x, float y) ScalingFocus { get; set; }
        bool NewScalingTouch { get; set; }
        bool ScalingBegan { get; set; }

        (float x, float y) PanningOffset { get; set; }
        (float x, float y) PanningFocus { get; set; }
        bool NewPanningTouch { get; set; }
        bool PanningBegan { get; set; }

        float Rotation { get; set; }
        (float x, float y) RotationFocus { get; set; }
        bool NewRotationTouch { get; set; }
        bool RotationBegan { get; set; }

        bool SavingZone { get; }

        /// <summary>
        /// Unlike the robot's drawing method, this one takes an SKTypeface and has no background
        /// colour parameter.
        /// </summary>
        void DrawMapIfCan(SKCanvas canvas, float width, float height, float oneDpInPx, SKTypeface typeFace);
    }
}
