/*
 * Supplies one IColors palette by mapping each interface role to a colour, some through a small
 * set of private base shades and the rest through literal hex strings. Every property is
 * expression-bodied, so each read runs Color.FromString on its string again rather than returning
 * a stored value. Roles that point at a base shade follow it when that shade is edited, while
 * literals that happen to carry the same digits as a base shade do not.
 */
namespace WellbeingMobile.Core.Models
{
    public class LannerelColors : IColors
    {
        /// <summary>
        /// Base shades for this palette, read only inside this class. Several public roles below
        /// repeat these digits as literals instead of referencing them; for example Background,
        /// Shadow and Brand all use the digits of LANNERELCarbon, so editing a base shade here
        /// leaves those literals unchanged.
        /// </summary>
        private Color LANNERELCarbon => Color.FromString("#0e1414");
        private Color LANNERELCarbonLight => Color.FromString("#262c2c");
        private Color LANNERELCarbonBright => Color.FromString("#3e4343");
        private Color LANNERELCarbonBrighter => Color.FromString("#565b5b");
        private Color LANNERELRed => Color.FromString("#c8102e");
        private Color LANNERELAmber => Color.FromString("#e1ad01");
        /// <summary>
        /// Aluminium, Silver, Steel and Zink carry the same digits as BodyText, Unselected, Accent
        /// and Chevrons respectively, but those public roles use their own literals.
        /// </summary>
        private Color Aluminium => Color.FromString("#c3c4c7");
        private Color Silver => Color.FromString("#a4a8ab");
        private Color Steel => Color.FromString("#7e858b");
        private Color Zink => Color.FromString("#898b8b");

        public Color Error => Color.FromString("#ff0000");
        public Color Primary => Color.FromString("#ffffff");
        public Color Background => Color.FromString("#0E1414");
        public Color Accent => Color.FromString("#7E858B");
        public Color Unselected => Color.FromString("#A4A8AB");
        public Color Border => Color.FromString("#313137");
        public Color BodyText => Color.FromString("#C3C4C7");
        /// <summary>
        /// All five product accents resolve to LANNERELCarbonLight, so within this palette they
        /// return one and the same shade.
        /// </summary>
        public Color HimalayaDarkAccent => LANNERELCarbonLight;
        public Color HimalayaLightAccent => LANNERELCarbonLight;
        public Color AspenDarkAccent => LANNERELCarbonLight;
        public Color AspenLightAccent => LANNERELCarbonLight;
        public Color AspenWhiteAccent => LANNERELCarbonLight;
        public Color Chevrons => Color.FromString("#898B8B");
        /// <summary>
        /// Dividers, PressedState, LargeDividers, PanelBackground and several other roles share
        /// LANNERELCarbonLight; LightDividers steps up to LANNERELCarbonBright.
        /// </summary>
        public Color Dividers => LANNERELCarbonLight;
        public Color LightDividers => LANNERELCarbonBright;
        public Color Shadow => Color.FromString("#0E1414");
        public Color PressedState => LANNERELCarbonLight;
        public Color LargeDividers => LANNERELCarbonLight;
        public Color RobotAccent => Color.FromString("#1F2525");
        public Color Brand => Color.FromString("#0E1414");
        public Color RemoteControlTint => Color.FromString("#0E1414");
        public Color LogoTint => Color.FromString("#c70427");
        public Color IconTint => Color.FromString("#ffffff");
        public Color HomeCardText => Color.FromString("#ffffff");
        public Color HomeCardNewDeviceCardBorder => Color.FromString("#262b2b");

        public Color ApplianceDetailHeaderForegroundColor => Color.FromString("#ffffff");

        public Color ButtonForDarkBackgroundDark => Color.FromString("#0E1414");
        public Color ButtonForDarkBackgroundLight => Color.FromString("#ffffff");
        public Color ButtonForDarkBackgroundPressedState => Color.FromString("#F5F6F7");

        /// <summary>
        /// A literal close to but not equal to LANNERELCarbonLight ("#262B2B" against "#262c2c"),
        /// so it does not follow edits to that base shade.
        /// </summary>
        public Color SmallPanelBackground => Color.FromString("#262B2B");
        public Color PanelBackground => LANNERELCarbonLight;
        public Color RemoteControlBackground => LANNERELCarbonBright;
        public Color HimalayaPmValueBlue => Color.FromString("#198AE0");
        public Color HimalayaPmValueGreen => Color.FromString("#16A749");
        public Color HimalayaPmValueYellow => Color.FromString("#FFD104");
        public Color HimalayaPmValueOrange => Color.FromString("#F56600");
        public Color HimalayaPmValueRed => Color.FromString("#FE392F");
        public Color HimalayaPmValuePurple => Color.FromString("#712FA0");
        public Color HimalayaPmValueMaroon => Color.FromString("#A90001");
        public Color HimalayaPmValueGray => Color.FromString("#b6bec0");
        public Color ChartBarColor => LANNERELCarbonBrighter;
        public Color ChartOutdoorAir => Color.FromString("#313737");
        public Color ChartFixedVerticalBar => Color.FromString("#A4A8AB");
        public Color ToastBackground => LANNERELCarbonBright;
        public Color SliderHandle => Color.FromString("#5A5F5F");
        public Color CircleBackground => LANNERELCarbonLight;
        public Color SecondaryButtonAccent => Color.FromString("#ffffff");
        public Color SecondaryButtonSelectedTextColor => Color.FromString("#0E1414");
        public Color SwipeIndicatorBarColor => LANNERELCarbonBrighter;
        public Color UnknownApplianceBackgroundColor => Color.FromString("#1F2525");
        /// <summary>
        /// Eight hex digits rather than six; the last six equal HimalayaPmValueGreen, and
        /// SoldenixColors returns the identical string.
        /// </summary>
        public Color SuccessCameraShadeColor => Color.FromString("#6616a749");
        /// <summary>
        /// Every robot colour maps to LANNERELCarbonLight, every PersistentMap variant to
        /// LANNERELCarbonBrighter and every LiveMap variant to one literal, so the eight robot
        /// colours return identical values within each group here.
        /// </summary>
        public Color RobotShaleGrey => LANNERELCarbonLight;
        public Color RobotDarkGold => LANNERELCarbonLight;
        public Color RobotIndigoBlue => LANNERELCarbonLight;
        public Color RobotMahoganyBronze => LANNERELCarbonLight;
        public Color RobotSpaceTeal => LANNERELCarbonLight;
        public Color RobotBrightSilver => LANNERELCarbonLight;
        public Color RobotSoftSand => LANNERELCarbonLight;
        public Color RobotWhite => LANNERELCarbonLight;
        public Color RobotShaleGreyPersistentMap => LANNERELCarbonBrighter;
        public Color RobotDarkGoldPersistentMap => LANNERELCarbonBrighter;
        public Color RobotIndigoBluePersistentMap => LANNERELCarbonBrighter;
        public Color RobotMahoganyBronzePersistentMap => LANNERELCarbonBrighter;
        public Color RobotSpaceTealPersistentMap => LANNERELCarbonBrighter;
        public Color RobotBrightSilverPersistentMap => LANNERELCarbonBrighter;
        public Color RobotSoftSandPersistentMap => LANNERELCarbonBrighter;
        public Color RobotWhitePersistentMap => LANNERELCarbonBrighter;
        public Color RobotShaleGreyLiveMap => Color.FromString("#C3C6C6");
        public Color RobotDarkGoldLiveMap => Color.FromString("#C3C6C6");
        public Color RobotIndigoBlueLiveMap => Color.FromString("#C3C6C6");
        public Color RobotMahoganyBronzeLiveMap => Color.FromString("#C3C6C6");
        public Color RobotSpaceTealLiveMap => Color.FromString("#C3C6C6");
        public Color RobotBrightSilverLiveMap => Color.FromString("#C3C6C6");
        public Color RobotSoftSandLiveMap => Color.FromString("#C3C6C6");
        public Color RobotWhiteLiveMap => Color.FromString("#C3C6C6");
        public Color RobotCleanZone => Color.FromString("#FFFFFF");
        /// <summary>
        /// RobotAvoidZone repeats the digits of LANNERELRed as a literal, so it does not follow
        /// edits to that base shade.
        /// </summary>
        public Color RobotAvoidZone => Color.FromString("#C8102E");
        public Color RobotHistoryDivider => LANNERELCarbonBrighter;
        public Color RobotHistoryMapBackground => LANNERELCarbonBright;
        /// <summary>
        /// This property has no counterpart in SoldenixColors.
        /// </summary>
        public Color RobotHistoryMapInfoBackground => LANNERELCarbonLight;
		/// <summary>
		/// Uses the digits of Aluminium and BodyText as its own literal.
		/// </summary>
		public Color TVOCCalibrationLineGraphIcon => Color.FromString("#C3C4C7");
        public Color RobotModeDisabledControl => LANNERELCarbonBright;
        public Color RobotModeDisabledTasks => Color.FromString("#262B2B");
        public Color RobotModePopupMenu => LANNERELCarbonBright;
        public Color RobotTaskPopupMenu => Color.FromString("#262B2B");
        /// <summary>
        /// TagBackground repeats the digits of LANNERELRed as a literal rather than referencing it.
        /// </summary>
        public Color TagBackground => Color.FromString("#c8102e");
        public Color TagText => Color.FromString("#ffffff");

		/// <summary>
		/// Selected tab, pagination and slider fill use LANNERELRed while the input active line and
		/// switch-on state use LANNERELAmber, so recolouring either base shade moves all of its
		/// roles together.
		/// </summary>
		public Color TopTabSelected => LANNERELRed;
        public Color InputActiveLine => LANNERELAmber;
        public Color PaginationCurrentActive => LANNERELRed;
        public Color TaskCardBackground => LANNERELCarbonLight;

        public Color SwitchOff => LANNERELCarbonBrighter;
        public Color SwitchOn => LANNERELAmber;
        public Color SliderFilled => LANNERELRed;
        /// <summary>
        /// This is an opaque shade, whereas SoldenixColors uses a translucent tint of its fill
        /// colour for the same property.
        /// </summary>
        public Color SliderBackground => LANNERELCarbonBrighter; 
        /// <summary>
        /// Same string in both palettes; its digits equal HimalayaPmValueRed, written in lower
        /// case.
        /// </summary>
        public Color CherryCircle => Color.FromString("#fe392f");
    }
}
