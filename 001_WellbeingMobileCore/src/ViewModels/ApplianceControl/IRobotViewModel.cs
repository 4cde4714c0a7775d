/*
 * Describes a robot appliance's view model. It exposes state, status, battery, firmware, language,
 * error and call-to-action data, along with power modes, colours and async commands for homing,
 * stopping, pausing, muting, language and power mode. The floor-planner region adds cleaned areas,
 * historical and live maps, zone-clean selection and drawing onto a SkiaSharp canvas. StateChanged
 * reports changes together with the affected appliance's ID.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// NoLiveMap is value 0, so an unassigned field starts as NoLiveMap.
    /// </summary>
    public enum VisibleLiveMapView
    {
        NoLiveMap,
        LoadingLiveMap,
        LiveMap
    }

    /// <summary>
    /// Each member is its own bit, so several buttons can be combined. For example, Start | Pause
    /// is 1 + 4 = 5. Test membership with HasFlag or a bit mask, but compare None with equality:
    /// HasFlag(None) is true for every value, because None has no bits.
    /// </summary>
    [Flags]
    public enum RobotDetailButtonTypes
    {
        None = 0,
        Start = 1 << 0,
        Resume = 1 << 1,
        Pause = 1 << 2,
        Cancel = 1 << 3,
        /// <summary>
        /// NotValid is 16 and NoCancel is 32, so they can be combined with the action bits as well.
        /// </summary>
        NotValid = 1 << 4,
        NoCancel = 1 << 5
    }

    public interface IRobotViewModel : IApplianceBase
    {
        RobotState State { get; }
        Status Status { get; }
        RobotCapabilityTypes Capabilities { get; }
        string StatusText { get; }
        string StatusDescription { get; }
        string StatusValue { get; }
        string StatusValueUnit { get; }
        BatteryStatus BatteryStatus { get; }
        string BatteryStatusText { get; }
        int BatteryStatusPercent { get; }
        string FirmwareVersion { get; }
        /// <summary>
        /// This is the only settable firmware member. The text form is a separate read-only
        /// property.
        /// </summary>
        DateTime FirmwareLastUpdated { get; set; }
        string FirmwareLastUpdatedText { get; }
        List<string> AvailableLanguages { get; }
        string CurrentLanguage { get; }
        bool HasErrors { get; }
        RobotErrors Errors { get; }
        List<RobotErrorMessage> ErrorMessages { get; }
        bool ErrorCallToActionAvailable { get; }
        StringKey ErrorCtaButtonText { get; }
        /// <summary>
        /// Each call-to-action is a text key paired with a plain Action rather than a command, so
        /// it carries no can-execute state for the view to bind.
        /// </summary>
        Action ErrorCtaButtonAction { get; }
        StringKey CtaButtonText { get; }
        Action CtaButtonAction { get; }
        RobotCleanedArea LastCleaningSession { get; }
        string LastCleaningTime { get; }
        string LastCleaningArea { get; }
        bool IsPaused { get; }
        bool IsCharging { get; }
        bool IsSendingCommandEnabled { get; }
        bool IsMute { get; }
        bool HasPowerLevels { get; }

        List<RobotModeItem> PowerModeItems { get; }
        WellbeingRobotPowerModes PowerMode { get; }
        ConnectionState ConnectionState { get; set; }

        RobotColor RobotColor { get; }
        Color RobotColorHex { get; }
        Color RobotPersistentMapColorHex { get; }
        Color RobotLiveMapColorHex { get; }

        /// <summary>
        /// The parameterless commands are asynchronous. The typed ones below receive the mute flag,
        /// the language string or the power mode as their argument.
        /// </summary>
        RelayCommandAsync HomeCommand { get; }
        RelayCommandAsync StopCommand { get; }
        RelayCommandAsync PlayPauseCommand { get; }
        RelayCommandAsync PauseCommand { get; }
        RelayCommandAsync<bool> SetMuteCommand { get; }
        RelayCommandAsync<string> SetCurrentLanguageCommand { get; }
        RelayCommandAsync<WellbeingRobotPowerModes> SetPowerModeCommand { get; }

        /// <summary>
        /// The arguments carry the ApplianceID, so one handler subscribed to several robots can
        /// tell which one changed.
        /// </summary>
        event EventHandler<EventArgs<ApplianceID>> StateChanged;

        #region Features and Capabilities
        #region FloorPlanner

        DateTime Created { get; }
        /// <summary>
        /// CleanedArea is settable, unlike LastCleaningSession above, so it can be replaced from
        /// outside.
        /// </summary>
        RobotCleanedArea CleanedArea { get; set; }

        IMarchingSquareMapsHolder HistoricalMap { get; }
        List<FloorPlanner.MapItem> Maps { get; }

        RobotZoneClean SelectedZoneClean { get; }
        RelayCommand<RobotZoneCleanItem> AddCleanZoneCommand { get; }
        RelayCommand<RobotZoneCleanItem> RemoveCleanZoneCommand { get; }
        RelayCommand RemoveAllCleanZoneCommand { get; }

        bool CleanZonesSelected { get; }
        RobotCleaningSession LiveCleaningSession { get; }
        IMarchingSquareMapsHolder LiveMap { get; }
        bool IsValidStatesForGettingLiveData { get; }
        /// <summary>
        /// Nullable: null means no tab position has been recorded yet.
        /// </summary>
        int? LastSelectedLiveCleaningTabPosition { get; set; }
        bool ShowCherry { get; }

        bool IsAwaitingWSMessage { get; }

        RelayCommand GoToMapsFromDetailsCommand { get; }

        Task GetInteractiveMaps();
        Task UpdateCleanedArea();
        Task SetHistoricalMap();
        /// <summary>
        /// Returns map holders and cleaned areas as two separate lists in one tuple. numberOfItems
        /// defaults to -1 when the caller gives no count.
        /// </summary>
        Task<(List<IMarchingSquareMapsHolder> mapHolders, List<RobotCleanedArea> cleanedAreas)> GetHistoricalMaps(int numberOfItems = -1);
        /// <summary>
        /// Callers pass the canvas, its size and a one-dp-to-pixel factor. The background colour is
        /// optional.
        /// </summary>
        void DrawMapIfCan(SkiaSharp.SKCanvas canvas, float width, float height, float oneDpInPx, string backgroundColor = "");
        void DrawHistoricalMap(IMarchingSquareMapsHolder map, SkiaSharp.SKCanvas canvas, float width, float height, float oneDpInPx, string backgroundColor = "");
        bool IsZoneSelected(string zoneId);
        /// <summary>
        /// The order of the ids in the list carries the new zone order, so callers must pass them
        /// already sorted.
        /// </summary>
        void UpdateZoneOrders(List<string> zoneIdsInOrder);
        bool IsZoneCleaning();
        Task UpdateMapCherry();

        #endregion
        #endregion
    }
}
