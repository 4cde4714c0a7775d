/*
 * Declares the contract for starting product setup. It exposes the referring Type, the state
 * machine configuration, a permissions service and the brand, plus one setup command each for
 * Aspen, Himalaya and Robot and a previous command.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    [Preserve(AllMembers = true)]
    public interface IStartProductSetupViewModel : IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        System.Type RefererType { get; }
        StateMachineConfiguration Configuration { get; }
        /// <summary>
        /// NextCommandEnabled is the only settable member, so views can toggle it directly.
        /// </summary>
        bool NextCommandEnabled { get; set; }
        IHandlePermissions HandlePermissions { get; }
        Brands Brand { get; }
        RelayCommand SetupAspenCommand { get; }
        RelayCommand SetupHimalayaCommand { get; }
        RelayCommand SetupRobotCommand { get; }
        RelayCommand PrevCommand { get; }
    }
}
