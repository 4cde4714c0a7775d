namespace WellbeingMobile.Core.Models
{
    /// <summary>
    /// Theme palette as get-only Color properties: core UI roles first, then appliance accents, PM
    /// value colors, and chart, control and robot colors. An implementation must supply every one.
    /// </summary>
    public interface IColors
    {
        Color Error { get; }
        Color Primary { get; }
        Color Background { get; }
        Color Accent { get; }
        Color Unselected { get; }
        Color Border { get; }
        Color BodyText { get; }
        Color HimalayaDarkAccent { get; }
        Color HimalayaLightAccent { get; }
        Color AspenDarkAccent { get; }
        Color AspenLightAccent { get; }
        Color AspenWhiteAccent { get; }
        Color Chevrons { get; }
        Color Dividers { get; }
        Color LightDividers { get; }
        Color Shadow { get; }
        Color PressedState { get; }
        Color LargeDividers { get; }
        Color RobotAccent { get; }
        Color Brand { get; }
        Color RemoteControlTint { get; }
        Color LogoTint { get; }
        /// <summary>
        /// Tint and card colors for icons, the logo and home screen cards.
        /// </summary>
        Color IconTint { get; }
        Color HomeCardText { get; }
        Color HomeCardNewDeviceCardBorder { get; }
        Color ApplianceDetailHeaderForegroundColor { get; }
        /// <summary>
        /// Button colors for dark backgrounds, in dark, light and pressed variants.
        /// </summary>
        Color ButtonForDarkBackgroundDark { get; }
        Color ButtonForDarkBackgroundLight { get; }
        Color ButtonForDarkBackgroundPressedState { get; }
        Color SmallPanelBackground { get; }
        Color PanelBackground { get; }
        Color RemoteControlBackground { get; }
        /// <summary>
        /// Eight PM value colors. PurifierPm25Colors has a member of each name, plus None, Off and
        /// Unknown, which have no color here.
        /// </summary>
        Color HimalayaPmValueBlue { get; }
        Color HimalayaPmValueGreen { get; }
        Color HimalayaPmValueYellow { get; }
        Color HimalayaPmValueOrange { get; }
        Color HimalayaPmValueRed { get; }
        Color HimalayaPmValuePurple { get; }
        Color HimalayaPmValueMaroon { get; }
        Color HimalayaPmValueGray { get; }
        Color ChartBarColor { get; }
        Color ChartOutdoorAir { get; }
        Color ChartFixedVerticalBar { get; }
        /// <summary>
        /// Toast, slider handle and circle background colors for standalone controls.
        /// </summary>
        Color ToastBackground { get; }
        Color SliderHandle { get; }
        Color CircleBackground { get; }
        Color SecondaryButtonAccent { get; }
        Color SecondaryButtonSelectedTextColor { get; }
        Color SwipeIndicatorBarColor { get; }
        Color UnknownApplianceBackgroundColor { get; }
        Color SuccessCameraShadeColor { get; }
        /// <summary>
        /// One base color for each RobotColor member, in the same order, ShaleGrey through White.
        /// </summary>
        Color RobotShaleGrey { get; }
        Color RobotDarkGold { get; }
        Color RobotIndigoBlue { get; }
        Color RobotMahoganyBronze { get; }
        Color RobotSpaceTeal { get; }
        Color RobotBrightSilver { get; }
        Color RobotSoftSand { get; }
        Color RobotWhite { get; }
        /// <summary>
        /// Persistent-map variant of each of the eight robot colors, in the same order.
        /// </summary>
        Color RobotShaleGreyPersistentMap { get; }
        Color RobotDarkGoldPersistentMap { get; }
        Color RobotIndigoBluePersistentMap { get; }
        Color RobotMahoganyBronzePersistentMap { get; }
        Color RobotSpaceTealPersistentMap { get; }
        Color RobotBrightSilverPersistentMap { get; }
        Color RobotSoftSandPersistentMap { get; }
        Color RobotWhitePersistentMap { get; }
        /// <summary>
        /// Live-map variant of each robot color, in the same order. A new RobotColor member needs a
        /// property in all three groups.
        /// </summary>
        Color RobotShaleGreyLiveMap { get; }
        Color RobotDarkGoldLiveMap { get; }
        Color RobotIndigoBlueLiveMap { get; }
        Color RobotMahoganyBronzeLiveMap { get; }
        Color RobotSpaceTealLiveMap { get; }
        Color RobotBrightSilverLiveMap { get; }
        Color RobotSoftSandLiveMap { get; }
        Color RobotWhiteLiveMap { get; }
        /// <summary>
        /// Zone fill colors matching the ZoneTypes members Clean and Avoid.
        /// </summary>
        Color RobotCleanZone { get; }
        Color RobotAvoidZone { get; }
        Color RobotHistoryDivider { get; }
        Color RobotHistoryMapBackground { get; }
        /// <summary>
        /// Calibration graph icon color, then disabled-state and popup menu colors for robot mode
        /// and task controls.
        /// </summary>
        Color TVOCCalibrationLineGraphIcon { get; }
        Color RobotModeDisabledControl { get; }
        Color RobotModeDisabledTasks { get; }
        Color RobotModePopupMenu { get; }
        Color RobotTaskPopupMenu { get; }
        /// <summary>
        /// Tag, tab, input, pagination, task card, switch and slider colors; SwitchOff and SwitchOn
        /// give the two toggle states.
        /// </summary>
        Color TagBackground { get; }
        Color TagText { get; }
        Color TopTabSelected { get; }
        Color InputActiveLine { get; }
        Color PaginationCurrentActive { get; }
        Color TaskCardBackground { get; }
        Color SwitchOff { get; }
        Color SwitchOn { get; }
        Color SliderFilled { get; }
        Color SliderBackground { get; }
        Color CherryCircle { get; }
    }
}
