/*
 * Keeps the in-memory list of the user's appliances, each a view model chosen by the model type
 * the cloud reports, and drives their lifecycle. FetchAppliances stops any monitoring, asks the
 * domain manager for the list, builds one view model per item and replaces the list, which raises
 * AppliancesChanged. It then refreshes onboarding and calls Init on each appliance before
 * StartMonitoringChanges runs. All monitoring tasks share one CancellationTokenSource; a lock
 * guards its creation, cancellation and deletion, and stopping cancels it and then stops each
 * appliance. Push registration passes the stored device token to the push service, and Dispose
 * stops monitoring, cleans up the appliances, disposes the socket service and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Cloud.Push;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.Services
{
    public class ApplianceStateService : IApplianceStateService, IDisposable
    {
        readonly ICloudAuthorizationService _cloudAuthorizationService;
        readonly ICloudDomainManagerService _domainManagerService;
        readonly IPlatformService _platformService;
        readonly ICloudPushNotificationService _cloudPushNotificationService;
        readonly IAppDataService _appDataService;
        readonly ILoggerService _loggerService;
        readonly ICloudSocketService _cloudSocketService;
        /// <summary>
        /// Serializes creating, cancelling and deleting CancellationTokenSource, which the
        /// monitoring tasks and the stop path reach from different threads.
        /// </summary>
        readonly object _cancellationTokenSourceLock = new object();
        
        /// <summary>
        /// Backing list for Appliances; a successful fetch replaces it through the private setter
        /// instead of editing it in place.
        /// </summary>
        List<IApplianceBase> appliances;

        public ApplianceStateService(ICloudDomainManagerService domainManagerService, ICloudAuthorizationService cloudAuthorizationService,
                                     IPlatformService platformService, ICloudPushNotificationService cloudPushNotificationService,
                                     IAppDataService appDataService, ILoggerService loggerService, ICloudSocketService cloudSocketService)
        {
            _domainManagerService = domainManagerService;
            _cloudAuthorizationService = cloudAuthorizationService;
            _platformService = platformService;
            _cloudPushNotificationService = cloudPushNotificationService;
            _appDataService = appDataService;
            _loggerService = loggerService;
            _cloudSocketService = cloudSocketService;
            appliances = new List<IApplianceBase>();
        }

        /// <summary>
        /// Raised when a fetch replaces the list and again after Dispose clears it.
        /// </summary>
        public event EventHandler<EventArgs> AppliancesChanged;
        public virtual List<IApplianceBase> Appliances
        {
            get
            {
                // Recreated if null, so the getter never hands callers a null list.
                if (appliances == null) appliances = new List<IApplianceBase>();

                return appliances;
            }
            // Only this setter raises AppliancesChanged; the constructor writes the field directly
            // and does not.
            private set
            {
                appliances = value;
                AppliancesChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shared by every appliance's monitoring task. It is null before the first
        /// StartMonitoringChanges and again after DeleteCancellationTokenSource.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; private set; }

        public void RegisterPushNotification()
        {
            // Without a device token, nothing is registered and only a trace is logged.
            if (string.IsNullOrWhiteSpace(_appDataService.DeviceToken))
            {
                _loggerService.LogTrace("ApplianceStateService.RegisterPushNotification: NO DEVICE TOKEN!");
                return;
            }

            _loggerService.LogTrace($"ApplianceStateService.RegisterPushNotification with device token: {_appDataService.DeviceToken}");

            RegisterDeviceRequest request = new RegisterDeviceRequest
            {
                LanguageCode = System.Globalization.CultureInfo.CurrentCulture.Name,
                ApplianceTags = Appliances.Select(a => new ApplianceTag { PncId = a.ItemId }).ToList()
            };
            string deviceType = _appDataService.PlatformName == "iOS" ? "apple" : "android";

            // The returned task is discarded, so a failed registration is not seen here. The
            // null-conditional skips the call when no push service was injected.
            _ = _cloudPushNotificationService?.Register(_appDataService.DeviceToken);
        }

        public void UnRegisterAllPushNotification()
        {
            if (string.IsNullOrWhiteSpace(_appDataService.DeviceToken))
            {
                return;
            }

            _loggerService.LogTrace("ApplianceStateService.UnRegisterAllPushNotification");

            // Also fire-and-forget, so unregistration errors are not observed by the caller.
            _ = _cloudPushNotificationService?.UnRegister(_appDataService.DeviceToken);
        }

        public IEnumerable<ApplianceID> GetApplianceIDs()
        {
            return Appliances?.Select(a => a.ItemId);
        }

        public IEnumerable<T> GetAppliances<T>() where T : class, IBaseViewModel
        {
            // An empty list is logged as an error, yet an empty sequence is still returned.
            if (!Appliances.Any())
            {
                _loggerService?.LogError("ApplianceStateService.GetAppliances: Has no appliances");
            }

            // The query is lazy and runs over whatever list exists when it is enumerated. The `as
            // T` cast yields null for an appliance whose object does not implement T.
            return Appliances.Where(a => a.ViewModelInterfaceType == typeof(T)).Select(a => a as T);
        }

        public T GetAppliance<T>(ApplianceID applianceID) where T : class, IBaseViewModel
        {
            return Appliances.Where(a => a.ViewModelInterfaceType == typeof(T) && a.ItemId == applianceID).Select(a => a as T).FirstOrDefault();
        }

        public IApplianceBase GetAppliance(Type vmType, ApplianceID applianceID)
        {
            // Matches either the exact view model interface or a concrete class derived from
            // vmType. When several share the ID, the first in list order wins.
            return Appliances.FirstOrDefault(a => (a.ViewModelInterfaceType == vmType || a.GetType().IsSubclassOf(vmType)) && a.ItemId == applianceID);
        }

        public IApplianceBase GetAppliance(ApplianceID applianceID)
        {
            return Appliances.FirstOrDefault(a => a.ItemId == applianceID);
        }

        public IPurifierBase GetPurifierAppliance(Type vmType, ApplianceID applianceID)
        {
            // Yields null when the matching appliance is not a PurifierBase.
            return Appliances.Where(a => (a.ViewModelInterfaceType == vmType || a.GetType().IsSubclassOf(vmType)) && a.ItemId == applianceID).Select(a => a as PurifierBase).FirstOrDefault();
        }

        public bool HasAppliances<T>() where T : class, IBaseViewModel
        {
            return Appliances.Any(a => a.ViewModelInterfaceType == typeof(T));
        }

        public async Task<bool> FetchAppliances(bool silent = false, bool forceWaitUntilDone = false)
        {
            _loggerService.LogTrace("ApplianceStateService.FetchAppliances");

            // Cancels monitoring on the current appliances before they are replaced, so old
            // monitoring tasks do not outlive the list.
            StopMonitoringChanges();
            
            try
            {
                ApiResponse<ApplianceList> response = await _domainManagerService.GetAppliances();

                // On failure the existing list is left untouched and false is returned, with an
                // alert unless silent.
                if (!response.Success)
                {
                    _loggerService.LogError($"ApplianceStateService.FetchAppliances: Failed to get appliances from the cloud! Code: {response.ErrorResponse.Code} HttpStatusCode: {response.ErrorResponse.HttpStatusCode} ErrorMessage: {response.ErrorResponse.Message}");

                    if (!silent)
                    {
                        _platformService.ShowAlert(StringKey.ErrorSomethingWentWrongTitle, StringKey.ErrorSomethingWentWrongBody, StringKey.OkButton, null);                        
                    }

                    return false;
                }

                var appliances = new List<IApplianceBase>();                

                foreach (ApplianceListItem item in response.Data)
                {
                    try
                    {
                        // For example, PureI9 resolves a robot view model and any unlisted model
                        // resolves the unknown-appliance view model. Resolve or the property sets
                        // may throw; the per-item catch skips that item and loads the rest.
                        IApplianceBase appliance = item.ModelType switch
                        {
                            ApplianceModel.PureA5 => Resolver.Resolve<IPureA5ViewModel>()
                            , ApplianceModel.PureA7 => Resolver.Resolve<IPureA7ViewModel>()
                            , ApplianceModel.PureA9 => Resolver.Resolve<IPureA9ViewModel>()
                            , ApplianceModel.PureI9 => Resolver.Resolve<IRobotViewModel>()
                            , _ => Resolver.Resolve<IUnknownApplianceViewModel>()
                        };

                        appliance.ItemId = item.ApplianceID;
                        appliance.ModelName = item.ModelName;
                        appliance.ApplianceName = item.ApplianceName;
                        appliances.Add(appliance);
                    }
                    catch (Exception ex)
                    {
                        _loggerService.LogException(ex);
                        _loggerService.LogError($"ApplianceStateService.FetchAppliances: Init appliance exception '{ex.Message}'. Id = {item.ApplianceID} Name = {item.ApplianceName}");
                    }
                }

                _loggerService.LogTrace($"ApplianceStateService.FetchAppliances: Number of appliances loaded: {appliances.Count}");

                // Assigns through the setter, so listeners are told once per successful fetch,
                // even when no appliance loaded.
                Appliances = new List<IApplianceBase>(appliances);

                // When forced, metadata loading and monitoring start finish before true is
                // returned. Otherwise true is returned at once, and errors from the discarded
                // background task are not observed.
                if (forceWaitUntilDone)
                {
                    await ForceFetchMetadata(forceWaitUntilDone).ConfigureAwait(true);
                }
                else
                {
                    _ = ForceFetchMetadata(false);
                }

                return true;
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex);
                if (!silent)
                {
                    _platformService.ShowAlert(StringKey.ErrorSomethingWentWrongTitle, StringKey.ErrorSomethingWentWrongBody, StringKey.OkButton, null);
                }

                return false;
            }
        }

        /// <summary>
        /// Last step of ForceFetchMetadata, so monitoring only begins after every appliance has
        /// been initialized.
        /// </summary>
        private async Task FetchAppliancesFinish()
        {
            await StartMonitoringChanges();
        }

        public async Task StartMonitoringChanges()
        {
            _loggerService.LogTrace("ApplianceStateService.StartMonitoringChanges");

            try
            {
                // Cancels and replaces any earlier source, so a second start also cancels the
                // first session's appliance tasks.
                CreateCancellationTokenSource();

                // If not authenticated, the method returns early and leaves the new source in
                // place without starting anything.
                bool authenticated = await _cloudAuthorizationService?.CheckAuthenticationHeader();

                if (!authenticated)
                {
                    return;
                }

                // Handles a stop that arrived while authentication was being checked: the
                // cancelled source is deleted and no task is started.
                if (CancellationTokenSource == null || CancellationTokenSource.Token.IsCancellationRequested)
                {
                    DeleteCancellationTokenSource();
                    return;
                }

                foreach (var item in Appliances)
                {
                    // Each appliance is monitored on its own thread-pool task and is not awaited.
                    // A failure is logged with that appliance's name and ID and stops only that
                    // appliance.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await (item?.StartMonitoringChanges(CancellationTokenSource));
                        }
                        catch (Exception e)
                        {
                            LogException(e, item);
                            item?.StopMonitoringChanges();
                        }

                        // When a task ends after the session was cancelled, it deletes the shared
                        // source so the next start creates a fresh one.
                        if (CancellationTokenSource == null || CancellationTokenSource.Token.IsCancellationRequested)
                        {
                            DeleteCancellationTokenSource();
                            return;
                        }
                    });
                }

                if (CancellationTokenSource == null || CancellationTokenSource.Token.IsCancellationRequested)
                {
                    DeleteCancellationTokenSource();
                    return;
                }
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
                StopMonitoringChanges();
            }
        }

        /// <summary>
        /// Attaches the appliance name and ID to the logged exception, so failures from concurrent
        /// per-appliance tasks can be told apart.
        /// </summary>
        private void LogException(Exception e, IApplianceBase item)
        {
            Dictionary<string, string> exceptionMetaData = new Dictionary<string, string>
            {
                {"ApplianceName", item.ApplianceName},
                {"ItemId", item.ItemId.ToString()}
            };
            _loggerService.LogException(e, exceptionMetaData);
        }

        public void StopMonitoringChanges()
        {
            _loggerService.LogTrace("ApplianceStateService.StopMonitoringChanges");

            // Cancels the shared token first, then stops each appliance. An exception from one
            // appliance is logged and ends the loop, so later appliances are not stopped.
            CancelMonitoringChanges();

            try
            {
                foreach (IApplianceBase appliance in Appliances)
                {
                    appliance.StopMonitoringChanges();
                }
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex);
            }
        }

        public void Dispose()
        {
            _loggerService.LogTrace("ApplianceStateService.Dispose");

            // Stops monitoring, deletes the source, cleans up non-null appliances, disposes the
            // socket service, and then clears the list. The list is cleared in place rather than
            // through the setter, so the event is raised explicitly.
            lock (appliances)
            {
                StopMonitoringChanges();

                DeleteCancellationTokenSource();

                foreach (IApplianceBase appliance in Appliances)
                {
                    if (appliance == null)
                    {
                        continue;
                    }

                    appliance.CleanUp();
                }

                _cloudSocketService?.Dispose();

                Appliances?.Clear();
                AppliancesChanged?.Invoke(this, new EventArgs());
            }
        }

        private void DeleteCancellationTokenSource()
        {
            lock (_cancellationTokenSourceLock)
            {
                CancellationTokenSource?.Dispose();
                CancellationTokenSource = null;
            }
        }

        private void CreateCancellationTokenSource()
        {
            lock (_cancellationTokenSourceLock)
            {
                // Cancels before disposing, so tasks still holding the old token see the
                // cancellation.
                CancelMonitoringChanges();

                CancellationTokenSource?.Dispose();
                CancellationTokenSource = new CancellationTokenSource();
            }
        }

        private void CancelMonitoringChanges()
        {
            try
            {
                // Does nothing when there is no source or it is already cancelled. Any exception
                // thrown by Cancel is swallowed by the empty catch.
                if (CancellationTokenSource == null || CancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                lock (_cancellationTokenSourceLock)
                {
                    CancellationTokenSource.Cancel();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// With forceWaitUntilDone, each appliance is refreshed and initialized one at a time
        /// before monitoring starts. Otherwise they run concurrently and are all awaited before
        /// monitoring starts; a failing appliance is logged without affecting the others.
        /// </summary>
        private async Task ForceFetchMetadata(bool forceWaitUntilDone)
        {
            if (forceWaitUntilDone)
            {
                // The forced path has no try/catch, so the first failing appliance aborts the loop
                // and the exception propagates to FetchAppliances; later appliances and monitoring
                // are skipped.
                foreach (IApplianceBase appliance in Appliances)
                {
                    await appliance.RefreshLatestKnownOnboarding().ConfigureAwait(true);
                    await appliance.Init();
                }
            }
            else
            {
                // Every appliance is refreshed and initialized concurrently. Each failure is
                // caught per appliance, so WhenAll completes and monitoring still starts.
                await Task.WhenAll(Appliances.Select(async (appliance) =>
                {
                    try
                    {
                        await appliance.RefreshLatestKnownOnboarding().ConfigureAwait(true);
                        await appliance.Init();
                    }
                    catch (Exception e)
                    {
                        LogException(e, appliance);
                    }
                })).ConfigureAwait(true);
            }

            await FetchAppliancesFinish().ConfigureAwait(true);
        }
    }
}
