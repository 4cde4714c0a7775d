/*
 * Home screen: heading, item list, fetch-error and refreshing flags, a command receiving the
 * appliance to show, and an async refresh. It is disposable.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Home
{
    public interface IHomeViewModel : ISubViewModel, IDisposable
    {
        string Heading { get; }
        IMvvmList Items { get; }
        bool ErrorFetchingAppliances { get; }
        bool IsRefreshingAppliances { get; }
        RelayCommand<IApplianceBase> ViewDetailsCommand { get; }
        /// <summary>
        /// The refresh is awaitable, so callers can wait for it to complete.
        /// </summary>
        Task RefreshAppliances();
    }
}
