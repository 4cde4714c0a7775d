/*
 * Describes the screen shown after robot mapping completes. An entry-point enum sits beside an
 * interface with the robot, a map generator, a settable panel type, a validatable map name, the
 * persistent map id and a rename callback. It also exposes texts for saving, naming and
 * keep-learning, visibility flags, four async commands, and a canvas draw method.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using SkiaSharp;
using System;
using System.ComponentModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    /// <summary>
    /// Interstitial is value 0, so it is the default entry point when none is assigned.
    /// </summary>
    public enum RobotMappingCompleteEntryPointTypes
    {
        Interstitial,
        MapsList
    }

    public interface IRobotMappingCompletedViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        IRobotViewModel Appliance { get; }
        IMarchingSquareMapGenerator FloorPlannerMap { get; }
        PanelTypes PanelType { get; set; }
        ValidatableProperty<string> MapName { get; }
        string PersistentMapId { get; }
        /// <summary>
        /// Settable, so a caller can supply the callback. It receives one string.
        /// </summary>
        Action<string> RenameMapCallbackAction { get; set; }

        string Title { get; }
        string DescriptionTitle { get; }
        string Description { get; }
        string SaveMapButtonTitle { get; }

        string KeepLearningButtonTitle { get; }

        string MapNameTitle { get; }
        StringKey MapNameInputLabel { get; }
        string MapNameSaveButtonTitle { get; }

        /// <summary>
        /// ShowKeepLearning is settable, while BackButtonVisible and HasInteractiveMapCapability
        /// are read-only.
        /// </summary>
        bool ShowKeepLearning { get; set; }
        bool BackButtonVisible { get; }
        bool HasInteractiveMapCapability { get; }

        RelayCommandAsync CancelCommand { get; }
        RelayCommandAsync KeepLearningCommand { get; }
        RelayCommandAsync SaveMapCommand { get; }
        RelayCommandAsync SaveMapNameCommand { get; }

        /// <summary>
        /// Takes only the canvas, its size and the one-dp factor, with no typeface or background
        /// parameter.
        /// </summary>
        void DrawMapIfCan(SKCanvas canvas, float width, float height, float oneDpInPx);
    }
}
