/*
 * Supplies another IColors palette in which every role is a literal hex string with no shared base
 * shades, so a colour used by several roles has to be edited at each of them. Each
 * expression-bodied property calls Color.FromString on every read. Many roles share values:
 * "#011E41" alone backs Primary, Accent, RemoteControlTint, ButtonForDarkBackgroundDark,
 * SecondaryButtonSelectedTextColor, RobotCleanZone, TopTabSelected, InputActiveLine,
 * PaginationCurrentActive, SwitchOn and SliderFilled, and is embedded in SliderBackground.
 */
namespace WellbeingMobile.Core.Models
{
    public class SoldenixColors : IColors
    {
        public Color Error => Color.FromString("#ff0000");
        public Color Primary => Color.FromString("#011E41");
        public Color Background => Color.FromString("#ffffff");
        public Color Accent => Color.FromString("#011E41");
        public Color Unselected => Color.FromString("#7A8A9C");
        /// <summary>
        /// Border's value is reused verbatim by HomeCardNewDeviceCardBorder, SliderHandle,
        /// CircleBackground, SecondaryButtonAccent and SwipeIndicatorBarColor.
        /// </summary>
        public Color Border => Color.FromString("#DFE7EA");
        public Color BodyText => Color.FromString("#5C6A79");
        /// <summary>
        /// Each product accent has its own value here, whereas LannerelColors returns one shade for
        /// all five.
        /// </summary>
        public Color HimalayaDarkAccent => Color.FromString("#3E4045");
        public Color HimalayaLightAccent => Color.FromString("#70787F");
        public Color AspenDarkAccent => Color.FromString("#4A4F4F");
        public Color AspenLightAccent => Color.FromString("#858886");
        public Color AspenWhiteAccent => Color.FromString("#4B4B4B");
        public Color Chevrons => Color.FromString("#C9CACB");
        /// <summary>
        /// Dividers and LightDividers return the same value; PressedState, LargeDividers,
        /// ButtonForDarkBackgroundPressedState and the two RobotModeDisabled roles share another.
        /// </summary>
        public Color Dividers => Color.FromString("#EBECED");
        public Color LightDividers => Color.FromString("#EBECED");
        public Color Shadow => Color.FromString("#000000");
        public Color PressedState => Color.FromString("#F5F6F7");
        public Color LargeDividers => Color.FromString("#F5F6F7");
        /// <summary>
        /// Brand and RobotAccent carry values used nowhere else in this class.
        /// </summary>
        public Color RobotAccent => Color.FromString("#3A3A47");
        public Color Brand => Color.FromString("#3B4536");
        public Color RemoteControlTint => Color.FromString("#011E41");
        public Color LogoTint => Color.FromString("#ffffff");
        /// <summary>
        /// IconTint matches BodyText in lower case, whereas LannerelColors tints icons with the
        /// same white as its Primary.
        /// </summary>
        public Color IconTint => Color.FromString("#5c6a79");
        public Color HomeCardText => Color.FromString("#ffffff");
        public Color HomeCardNewDeviceCardBorder => Color.FromString("#DFE7EA");

        public Color ApplianceDetailHeaderForegroundColor => Color.FromString("#ffffff");

        public Color ButtonForDarkBackgroundDark => Color.FromString("#011E41");
        public Color ButtonForDarkBackgroundLight => Color.FromString("#ffffff");
        public Color ButtonForDarkBackgroundPressedState => Color.FromString("#F5F6F7");

        /// <summary>
        /// All three panel backgrounds equal Background, each as a separate literal.
        /// </summary>
        public Color SmallPanelBackground => Color.FromString("#ffffff");
        public Color PanelBackground => Color.FromString("#ffffff");
        public Color RemoteControlBackground => Color.FromString("#ffffff");
        /// <summary>
        /// The PM value scale, from blue through gray. The same hex values appear in
        /// LannerelColors, so a change to the scale has to be made in both palettes.
        /// </summary>
        public Color HimalayaPmValueBlue => Color.FromString("#198AE0");
        public Color HimalayaPmValueGreen => Color.FromString("#16A749");
        public Color HimalayaPmValueYellow => Color.FromString("#FFD104");
        public Color HimalayaPmValueOrange => Color.FromString("#F56600");
        public Color HimalayaPmValueRed => Color.FromString("#FE392F");
        public Color HimalayaPmValuePurple => Color.FromString("#712FA0");
        public Color HimalayaPmValueMaroon => Color.FromString("#A90001");
        public Color HimalayaPmValueGray => Color.FromString("#b6bec0");
        /// <summary>
        /// Chart colours are independent literals; ChartFixedVerticalBar does not match Unselected
        /// as it does in LannerelColors.
        /// </summary>
        public Color ChartBarColor => Color.FromString("#ECF1F2");
        public Color ChartOutdoorAir => Color.FromString("#cad4d6");
        public Color ChartFixedVerticalBar => Color.FromString("#ADB9C3");
		public Color ToastBackground => Color.FromString("#ffffff");
        public Color SliderHandle => Color.FromString("#DFE7EA");
        public Color CircleBackground => Color.FromString("#DFE7EA");
        public Color SecondaryButtonAccent => Color.FromString("#DFE7EA");
        public Color SecondaryButtonSelectedTextColor => Color.FromString("#011E41");
        public Color SwipeIndicatorBarColor => Color.FromString("#DFE7EA");
        public Color UnknownApplianceBackgroundColor => Color.FromString("#828282");
        /// <summary>
        /// Identical eight-digit string in both palettes; its last six digits equal
        /// HimalayaPmValueGreen.
        /// </summary>
        public Color SuccessCameraShadeColor => Color.FromString("#6616a749");
        /// <summary>
        /// Each robot colour and its PersistentMap and LiveMap variants are distinct literals, so
        /// the eight robots get different values here, unlike LannerelColors where each group
        /// collapses to one value.
        /// </summary>
        public Color RobotShaleGrey => Color.FromString("#4B4B4B");
        public Color RobotDarkGold => Color.FromString("#9B886E");
        public Color RobotIndigoBlue => Color.FromString("#404550");
        public Color RobotMahoganyBronze => Color.FromString("#6F6661");
        public Color RobotSpaceTeal => Color.FromString("#3C4A5A");
        public Color RobotBrightSilver => Color.FromString("#808080");
        public Color RobotSoftSand => Color.FromString("#907F72");
        public Color RobotWhite => Color.FromString("#3B3B3B");
        public Color RobotShaleGreyPersistentMap => Color.FromString("#C9C9C9");
        public Color RobotDarkGoldPersistentMap => Color.FromString("#DDD8D3");
        public Color RobotIndigoBluePersistentMap => Color.FromString("#C5C7CA");
        public Color RobotMahoganyBronzePersistentMap => Color.FromString("#D3D1CF");
        public Color RobotSpaceTealPersistentMap => Color.FromString("#C4C8CD");
        public Color RobotBrightSilverPersistentMap => Color.FromString("#D8D8D8");
        public Color RobotSoftSandPersistentMap => Color.FromString("#DDD8D4");
        public Color RobotWhitePersistentMap => Color.FromString("#C4C4C4");
        public Color RobotShaleGreyLiveMap => Color.FromString("#969696");
        public Color RobotDarkGoldLiveMap => Color.FromString("#BEB4AB");
        public Color RobotIndigoBlueLiveMap => Color.FromString("#909399");
        public Color RobotMahoganyBronzeLiveMap => Color.FromString("#AAA6A3");
        public Color RobotSpaceTealLiveMap => Color.FromString("#8D969F");
        public Color RobotBrightSilverLiveMap => Color.FromString("#B4B4B4");
        public Color RobotSoftSandLiveMap => Color.FromString("#BEB4AD");
        public Color RobotWhiteLiveMap => Color.FromString("#8D8D8D");
        /// <summary>
        /// RobotCleanZone reuses the palette's main "#011E41"; RobotAvoidZone's value appears
        /// nowhere else in this class.
        /// </summary>
        public Color RobotCleanZone => Color.FromString("#011E41");
        public Color RobotAvoidZone => Color.FromString("#A84431");
        public Color RobotHistoryDivider => Color.FromString("#EBECED");
        public Color RobotHistoryMapBackground => Color.FromString("#F7F8F9");
	    /// <summary>
	    /// Same digits as Unselected and TagBackground, written in lower case.
	    /// </summary>
	    public Color TVOCCalibrationLineGraphIcon => Color.FromString("#7a8a9c");
		public Color RobotModeDisabledControl => Color.FromString("#F5F6F7");
        public Color RobotModeDisabledTasks => Color.FromString("#F5F6F7");
        public Color RobotModePopupMenu => Color.FromString("#ffffff");
        public Color RobotTaskPopupMenu => Color.FromString("#ffffff");

		public Color TagBackground => Color.FromString("#7a8a9c");
        public Color TagText => Color.FromString("#ffffff");
        public Color TopTabSelected => Color.FromString("#011E41");
        public Color InputActiveLine => Color.FromString("#011E41");

		public Color PaginationCurrentActive => Color.FromString("#011E41");
        public Color TaskCardBackground => Color.FromString("#ffffff");

        /// <summary>
        /// SwitchOff reuses the divider value while SwitchOn and SliderFilled use the main colour.
        /// </summary>
        public Color SwitchOff => Color.FromString("#EBECED");
        public Color SwitchOn => Color.FromString("#011E41");
        public Color SliderFilled => Color.FromString("#011E41");
        /// <summary>
        /// string.Format with "X2" writes 25 as two upper-case hex digits, "19", giving
        /// "#19011E41": the SliderFilled digits with "19" in front. X2 sets only a minimum width,
        /// so a number above 255 would add a third digit, e.g. 256 gives "#100011E41".
        /// </summary>
        public Color SliderBackground => Color.FromString(string.Format("#{0:X2}011E41", 25));
        /// <summary>
        /// CherryCircle matches LannerelColors exactly; its digits equal HimalayaPmValueRed in
        /// lower case.
        /// </summary>
        public Color CherryCircle => Color.FromString("#fe392f");
    }
}
