/*
 * Describes one purifier as the UI sees it: connection and work state, fan speed with its minimum
 * and maximum, ionizer, lock and light options, firmware details, error flags and messages, and
 * sensor readings in numeric, text and colour forms. Readings are reachable in three ways: singly
 * through GetValue, as a per-value view model through GetByValueType, or as chart entries through
 * the async GetHistoricalValues. Changes surface as events, one for each option and one for state,
 * while async commands set the mode and fan speed and toggle the options.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microcharts;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IPurifierBase : IApplianceBase
    {
        ConnectionState ConnectionState { get; set; }

        PurifierState State { get; }

        PurifierWorkMode WorkMode { get; set; }

        List<PurifierFilter> Filters { get; set; }

        bool HasVocFilter { get; }

        bool HasIonizer { get; }

        bool IsIonizerAlwaysOn { get; }

        /// <summary>
        /// Settable, with MinFanSpeed and MaxFanSpeed as read-only companions giving the bounds;
        /// SetFanSpeedCommand is the async route for changing it.
        /// </summary>
        int FanSpeed { get; set; }

        int MinFanSpeed { get; }

        int MaxFanSpeed { get; }

        bool Ionizer { get; set; }

        bool SafetyLock { get; set; }

        bool ShowAirQualityLight { get; set; }

        string FirmwareVersion { get; set; }

        string FirmwareVersionMcu { get; set; }

        /// <summary>
        /// Raw timestamp, with FirmwareLastUpdatedText as its read-only text form.
        /// </summary>
        DateTime FirmwareLastUpdated { get; set; }

        string FirmwareLastUpdatedText { get; }

        bool HasErrors { get; }

        bool HasPMTooHighError { get; }

        bool HasFanError { get; }

        List<PurifierErrorMessage> ErrorMessages { get; }

        /// <summary>
        /// A list of values kept alongside the per-type lookups GetByValueType and GetValue.
        /// </summary>
        IMvvmList Values { get; }

        int Pm25 { get; }

        int Pm1 { get; }

        int Pm10 { get; }

        int TVOC { get; }

        int ECO2 { get; }

        int Humidity { get; }

        int Temperature { get; }

        string Pm25Text { get; }

        PurifierPm25Colors Pm25Color { get; }

        string Pm25HexColor { get; }

        string Pm10HexColor { get; }

        string StatusText { get; }

        string StatusDescription { get; }

        bool ErrorCallToActionAvailable { get; }

        PurifierBase.PurifierModel Model { get; }

        DateTime Created { get; }

        StringKey ErrorCtaButtonText { get; }

        /// <summary>
        /// Pairs with ErrorCtaButtonText and ErrorCallToActionAvailable to describe the error
        /// call-to-action button.
        /// </summary>
        Action ErrorCtaButtonAction { get; }

        IColors Colors { get; }

        (string Name, string Score) OutdoorAirQualityData { get; }

        bool IsTVOCCalibrating { get; }

        bool IsModeRemoteControlEnabled { get; }

        bool IsOptionRemoteControlEnabled { get; }

        string ExtendedViewHeader { get; }

        WifiStrength SignalStrength { get; }

        event EventHandler<EventArgs> WorkModeChanged;

        event EventHandler<EventArgs> IonizerChanged;

        event EventHandler<EventArgs> SafetyLockChanged;

        event EventHandler<EventArgs> FanSpeedChanged;

        /// <summary>
        /// Unlike the option events above, this one carries an ApplianceID in its EventArgs.
        /// </summary>
        event EventHandler<EventArgs<ApplianceID>> StateChanged;

        IPurifierValueViewModel GetByValueType(PurifierValueType aValueType);

        int GetValue(PurifierValueType aValueType);

        /// <summary>
        /// Async, returning Microcharts Entry items for one value type.
        /// </summary>
        Task<List<Entry>> GetHistoricalValues(PurifierValueType aValueType);

        Task RefreshOutdoorAirQualityData();

        RelayCommandAsync<PurifierWorkMode> SetWorkModeCommand { get; }

        RelayCommandAsync<int> SetFanSpeedCommand { get; }

        RelayCommandAsync ToggleIonizerCommand { get; }

        RelayCommandAsync ToggleChildLockCommand { get; }

        RelayCommandAsync ToggleShowAirQualityLightCommand { get; }

        RelayCommand SupportCommand { get; }
    }
}
