/*
 * Holds the user's appliances as view models and looks them up by ID, by view-model type or both,
 * with a separate lookup for purifiers. FetchAppliances loads the list and returns a success flag,
 * with options for a silent load and for waiting until the load is done. AppliancesChanged reports
 * changes to the list. StartMonitoringChanges and StopMonitoringChanges bracket change tracking, a
 * CancellationTokenSource is exposed for cancelling work, and push notification registration is
 * set up or removed here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.Services
{
    public interface IApplianceStateService : IDisposable
    {
        List<IApplianceBase> Appliances { get; }
        CancellationTokenSource CancellationTokenSource { get; }

        event EventHandler<EventArgs> AppliancesChanged;

        IEnumerable<ApplianceID> GetApplianceIDs();
        IEnumerable<T> GetAppliances<T>() where T : class, IBaseViewModel;
        T GetAppliance<T>(ApplianceID applianceID) where T : class, IBaseViewModel;
        IApplianceBase GetAppliance(Type vmType, ApplianceID applianceID);
        IApplianceBase GetAppliance(ApplianceID applianceID);
        IPurifierBase GetPurifierAppliance(Type vmType, ApplianceID applianceID);
        bool HasAppliances<T>() where T : class, IBaseViewModel;
        Task<bool> FetchAppliances(bool silent = false, bool forceWaitUntilDone = false);
        Task StartMonitoringChanges();
        void StopMonitoringChanges();
        void RegisterPushNotification();
        void UnRegisterAllPushNotification();
    }
}
