using System.Threading.Tasks;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.ViewModels;
using MvvmMobile.Core.ViewModel;


namespace WellbeingMobile.Core.Navigation
{
    /// <summary>
    /// The enum for the wellbeing module screens
    /// </summary>
    public enum WellbeingAppModules
    {
        /// <summary>
        /// Top level sections of the app, used to choose which module screen to show.
        /// </summary>
        Onboarding,
        Home,
        RemoteControl,
        Floorplanner,
        Tasks,
        Profile
    }

    /// <summary>
    /// Adds app specific screens, remotes and panels on top of the MvvmMobile navigation.
    /// </summary>
    public interface IWellbeingNavigation : INavigation
    {
        /// <summary>
        /// Shows the FAQ page and jumps to a specific section
        /// </summary>
        /// <param name="sectionId">Section ID to jump too</param>
        void NavigateToFaq(int sectionId);

        /// <summary>
        /// Navigates back to the root, removing all pages. This landing page needs to be set in the ViewModel using SetMainPage
        /// </summary>
        void NavigateBackToRoot();

        /// <summary>
        /// Navigates back to the home screen
        /// </summary>
        Task NavigateBackToHome();

        /// <summary>
        /// Shows the right remote control on top
        /// </summary>
        /// <param name="appliance">the targeted appliance</param>
        /// <param name="remoteType">Whether it's Mode list or Option list</param>
        void ShowRemote(IApplianceBase appliance, RemoteTypes remoteType);

        /// <summary>
        /// Show the robot history page on top of the robot control remote on the robot control page
        /// </summary>
        /// <param name="robotDetailVM">Robot Detail ViewModel</param>
        void ShowRobotHistory(IRobotDetailViewModel robotDetailVM);

        /// <summary>
        /// Shows the right panel on top
        /// </summary>
        /// <param name="panelType">the panel type to show</param>
        /// <param name="vm">The targeted viewmodel for which to show the panel, this can be null</param>
        /// <param name="payload">An optional payload which depends on the panel type to show, for instance: RobotCleanedArea, Zone, etc</param>
        void ShowPanel(PanelTypes panelType, IWellbeingBaseViewModel vm, IPayload payload = null);

        /// <summary>
        /// Dismisses the panel in case it is shown
        /// </summary>
        void DismissPanel();
    }

    /// <summary>
    /// Opens a modal view showing the appliance controls
    /// </summary>
    public enum RemoteTypes
    {
        /// <summary>
        /// Himalaya values belong to purifiers and Robot values to vacuums; pass the one matching
        /// the appliance given to ShowRemote.
        /// </summary>
        HimalayaModes,
        HimalayaOptions,
        RobotModes,
        RobotZones
    }

    /// <summary>
    /// Opens a screen over home screen from bottom going up
    /// </summary>
    public enum PanelTypes
    {
        /// <summary>
        /// The ShowPanel payload type depends on this value, for instance a cleaned area for
        /// history details or a zone for zone panels.
        /// </summary>
        RobotMapName,
        RobotMapRename,
        RobotHistory,
        RobotHistoryDetails,
        RobotHistoryNerd,
        RobotMapMeatball,
        RobotMapZoneCategory,
        RobotMapZoneName,
        RobotMapZoneMode,
        RobotMapZoneChange
    }
}
