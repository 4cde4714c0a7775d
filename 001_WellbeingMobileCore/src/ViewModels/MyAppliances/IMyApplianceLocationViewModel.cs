/*
 * Appliance location: a settable ApplianceID, a state value, device and air monitoring station
 * texts, two call-to-action keys with async commands, and an async UpdateData.
 */
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyApplianceLocationViewModel : ISubViewModel
    {
        /// <summary>
        /// ApplianceID is the only settable member here, so it can be assigned after the view model
        /// exists.
        /// </summary>
        ApplianceID ApplianceID { get; set; }
        bool IsAspen { get; }
        MyApplianceLocationViewModelState MyApplianceLocationViewModelState { get; }
        string Title { get; }
        string DeviceInfoHeader { get; }
        string DeviceAddress { get; }
        string AirMonitoringStationInfoHeader { get; }
        string AirMonitoringStationAddress { get; }
        string AirMonitoringStationDistance { get; }
        string Description { get; }
        StringKey LocationCtaStringKey { get; }
        StringKey RemoveLocationCtaStringKey { get; }
        /// <summary>
        /// Both call-to-action commands are async and pair with the StringKey texts above.
        /// </summary>
        RelayCommandAsync LocationCtaCommand { get; }
        RelayCommandAsync RemoveLocationCtaCommand { get; }

        Task UpdateData();
    }
}
