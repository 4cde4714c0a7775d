/*
 * Coordinates session, connectivity and shared link actions for the app. After login it loads
 * account preferences into app data and fetches appliances. It then asks for a missing name or
 * country before fetching web shop links and opening the bottom navigation. Logout and
 * unauthorized cloud responses share one cleanup path that disposes app and appliance state and
 * resets the socket and monitoring flags. Connectivity events, and errors reported by the web
 * service helper, are turned into a cloud status. That status shows or hides the offline and
 * service-unavailable views, starts or stops appliance monitoring, and raises
 * CloudServiceStatusChanged. Commands and country helpers resolve support, legal, manual and web
 * shop URLs by country.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using Xamarin.Essentials;
using static WellbeingMobile.Core.Services.WebShopService;
namespace WellbeingMobile.Core.Services
{
    public class SharedServices : ISharedServices
    {
        readonly ICloudAuthorizationService _cloudAuthorizationService;
        readonly ICloudUpdatesService _cloudUpdatesService;
        readonly IAppDataService _appDataService;
        readonly IApplianceStateService _applianceStateService;
        readonly IWellbeingNavigation _wellbeingNavigation;
        readonly IConnectivityWrapper _connectivityWrapper;
        readonly IPlatformService _platformService;
        readonly IConnectToWifiNetwork _connectToWifiNetwork;
        readonly ILoggerService _loggerService;
        readonly IWebServiceHelper _webServiceHelper;
        readonly IWebShopService _webShopService;

        /// <summary>
        /// Caches the cloud answer to the force-update check. _forceUpdateHasBeenChecked makes the
        /// cloud call happen once until ResetForceUpdateCheck clears both flags.
        /// </summary>
        bool _forceUpdateIsNeeded;
        bool _forceUpdateHasBeenChecked;
        readonly object _forceUpdateLock = new object();
        /// <summary>
        /// The last status whose views were applied. Starting at Unkown means the first Available
        /// or Unavailable status always updates the views.
        /// </summary>
        CloudServiceStatus latestKnownCloudServiceStatus;
        /// <summary>
        /// Keeps overlapping runs of the parameterless HandleCloudServiceStatusViews from stacking;
        /// errors reported while a run is in progress are dropped.
        /// </summary>
        bool isHandling;
        public SharedServices(ICloudAuthorizationService cloudAuthorizationService, ICloudUpdatesService cloudUpdatesService,
            IAppDataService appDataService, IApplianceStateService applianceStateService, IWellbeingNavigation wellbeingNavigation,
            IConnectivityWrapper connectivityWrapper, IPlatformService platformService, IConnectToWifiNetwork connectToWifiNetwork,
            ICloudEventsService cloudEventsService, IAnalyticsService analyticsService, ILoggerService loggerService,
            IWebServiceHelper webServiceHelper, IWebShopService webShopService)
        {
            _cloudAuthorizationService = cloudAuthorizationService;
            _cloudUpdatesService = cloudUpdatesService;
            _appDataService = appDataService;
            _applianceStateService = applianceStateService;
            _wellbeingNavigation = wellbeingNavigation;
            _connectivityWrapper = connectivityWrapper;
            _platformService = platformService;
            _connectToWifiNetwork = connectToWifiNetwork;
            _loggerService = loggerService;
            _webServiceHelper = webServiceHelper;
            _webShopService = webShopService;

            latestKnownCloudServiceStatus = CloudServiceStatus.Unkown;
            // Both flags start true and are set back to true by CleanUpAfterLogout, so each new
            // session starts with sockets and offline views enabled.
            ShouldConnectSockets = true;
            ShouldMonitorConnectivity = true;

            //Handle unauthorized response
            cloudEventsService.UnauthorizedResponse += HandleUnauthorizedResponse;

            //handle api calls 
            _webServiceHelper.OnErrorOccurred += (object sender, EventArgs e) =>
            {
                // Each web service error triggers a delayed status re-check, so a failing request
                // can show the offline or service-unavailable view.
                HandleCloudServiceStatusViews();
            };

            SupportCommand = new RelayCommand(() =>
            {
                // Without boot-time support links the command does nothing.
                if (appDataService?.BootSettings?.Links?.SupportUrls == null)
                {
                    return;
                }

                // The code is lower-cased, so "US" and "us" both pick USAOrCanada. A null or
                // unlisted code falls to the default and uses the Others link.
                var code = _appDataService.UserCountryCode?.ToLowerInvariant();
                string supportUrl;
                switch (code)
                {
                    case "ae":
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.Menca; break;
                    case "kw":
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.Menca; break;
                    case "bh":
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.Menca; break;
                    case "cn":
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.China; break;
                    case "us":
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.USAOrCanada; break;
                    case "ca":
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.USAOrCanada; break;
                    default:
                        supportUrl = appDataService.BootSettings.Links.SupportUrls.Others; break;
                };

                platformService.OpenUrl(supportUrl);
            });

            // Each legal command fetches the document URL for the given country and opens it. When
            // platformService is null, no request is made.
            TermsAndConditionsCommand = new RelayCommandAsync<string>(async countryCode =>
            {
                var platform = platformService;

                if (platform != null)
                {
                    var url = await GetLegalDocumentUrl(countryCode, LegalDocumentType.TermsAndConditions);
                    platform.OpenUrl(url);
                }
            });

            PrivacyPolicyCommand = new RelayCommandAsync<string>(async countryCode =>
            {
                var platform = platformService;

                if (platform != null)
                {
                    var url = await GetLegalDocumentUrl(countryCode, LegalDocumentType.DataPrivacy);
                    platform.OpenUrl(url);
                }
            });

            CookiePolicyCommand = new RelayCommandAsync<string>(async countryCode =>
            {
                var platform = platformService;

                if (platform != null)
                {
                    var url = await GetLegalDocumentUrl(countryCode, LegalDocumentType.DataPrivacy);
                    platform.OpenUrl(url);
                }
            });

            UserManualCommand = new RelayCommandAsync<ApplianceID>(async pncId =>
            {
                var platform = platformService;

                if (platform != null)
                {
                    var url = await GetUserManualUrl(pncId);
                    platform.OpenUrl(url);
                }
            });

            // CanExecute builds the same URL as Execute, so the command is enabled only when the
            // web shop service returns a non-blank URL for that type and product id.
            WebShopCommand = new RelayCommand<WebShopParameter>((webShop) =>
            {
                var url = _webShopService.GetWebShopUrl(webShop.UrlType, webShop.PncId);
                if (!string.IsNullOrWhiteSpace(url))
                    platformService?.OpenUrl(url);
            }, (webShop) =>
             {
                 var url = _webShopService.GetWebShopUrl(webShop.UrlType, webShop.PncId);
                 return !string.IsNullOrWhiteSpace(url);

             });
        }

        public bool ShouldConnectSockets { get; set; }

        public bool ShouldMonitorConnectivity { get; set; }

        public RelayCommand SupportCommand { get; }

        public RelayCommandAsync<string> TermsAndConditionsCommand { get; }

        public RelayCommandAsync<string> PrivacyPolicyCommand { get; }

        public RelayCommandAsync<string> CookiePolicyCommand { get; }

        public RelayCommand<WebShopParameter> WebShopCommand { get; }

        public RelayCommandAsync<ApplianceID> UserManualCommand { get; }

        public event EventHandler<EventArgs<CloudServiceStatus>> CloudServiceStatusChanged;
        public event EventHandler CleanUpRequested;

        /// <summary>
        /// The previous session's appliance state is disposed and CleanUpRequested is raised before
        /// anything is fetched. A 401 result stops here without touching app data. Any other
        /// result, even a failure, continues: app data is re-initialized and the name, country and
        /// units are copied from Data, which may be null.
        /// </summary>
        public async Task PerformAfterLoginActionsAsync()
        {
            _applianceStateService?.Dispose();

            CleanUpRequested?.Invoke(this, new EventArgs());

            var accountPreferences = await _cloudAuthorizationService.GetAccountPreferences().ConfigureAwait(true);
            if (!accountPreferences.Success && accountPreferences.ErrorResponse.HttpStatusCode == HttpStatusCode.Unauthorized)
            {
                return;
            }

            _appDataService.Init();
            _appDataService.UserName = accountPreferences?.Data?.GivenName;
            _appDataService.UserCountryCode = accountPreferences?.Data?.CountryCode;
            _appDataService.MeasurementUnits = accountPreferences?.Data?.MeasurementUnits;

            // Appliances are fetched before any name or country prompt.
            await _applianceStateService.FetchAppliances(true, false);

            // The chain runs name check, then country check, then the web shop fetch and
            // navigation to the bottom navigation. When the preferences fetch failed, the name
            // check is skipped.
            CheckUsersNameSetting(accountPreferences.Success, () => {
                CheckUsersCountrySetting(async () => {

                    await _webShopService.FetchWebShopUrls();

                    _wellbeingNavigation.NavigateTo<IBottomNavigationViewModel>();
                });
            });
        }

        /// <summary>
        /// Push registrations are removed before the cloud logout. Cleanup then runs and the app
        /// returns to the root screen.
        /// </summary>
        public void LogOutUser()
        {
            _loggerService.LogTrace("SharedServices.LogOutUser");

            _applianceStateService?.UnRegisterAllPushNotification();

            _cloudAuthorizationService.Logout();
            CleanUpAfterLogout();
            _wellbeingNavigation.NavigateBackToRoot();
        }

        public async Task StartMonitoringConnectivity()
        {
            _loggerService.LogTrace("SharedServices.StartMonitoringConnectivity");

            // Removing the handler before adding it keeps repeated Start calls from subscribing
            // twice.
            _connectivityWrapper.ConnectivityChanged -= ConnectivityChanged;
            _connectivityWrapper.ConnectivityChanged += ConnectivityChanged;

            // The current status is handled at once instead of waiting for the first connectivity
            // event.
            var cloudServiceStatus = await _connectivityWrapper.GetCloudServiceStatus().ConfigureAwait(true);
            await HandleConnectivityChanged(cloudServiceStatus);
        }

        public void StopMonitoringConnectivity()
        {
            _loggerService.LogTrace("SharedServices.StopMonitoringConnectivity");

            _connectivityWrapper.ConnectivityChanged -= ConnectivityChanged;
        }

        public async Task RestoreExternalDependencyState()
        {
            if(_connectToWifiNetwork != null)
            {
                await _connectToWifiNetwork.DisconnectFromUnprotectedWifiAndReleaseNetworkResources(true).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Only the first call asks the cloud; later calls reuse the cached answer. When an update
        /// is forced, connectivity and appliance monitoring stop, the force-upgrade view is shown
        /// and the screen is tracked.
        /// </summary>
        public async Task ShowForceUpdateIfNeeded()
        {
            if (!_forceUpdateHasBeenChecked)
            {
                _forceUpdateHasBeenChecked = true;
                _forceUpdateIsNeeded = await _cloudUpdatesService.ShouldForceUpdateApp();
            }

            if (!_forceUpdateIsNeeded)
            {
                return;
            }

            _loggerService?.LogTrace("Force update is in effect!");

            //Has multi thread issue, force multi thrread call only this part
            lock (_forceUpdateLock)
            {
                StopMonitoringConnectivity();
                _applianceStateService?.StopMonitoringChanges();
                _platformService.ShowForceUpgradeView();

                var analytics = Resolver.Resolve<IAnalyticsService>();
                analytics?.TrackScreenActivation("Update app");
            }
        }

        public void ResetForceUpdateCheck()
        {
            _forceUpdateHasBeenChecked = false;
            _forceUpdateIsNeeded = false;
        }

        /// <summary>
        /// Example: "BR" is in the LAM list but is excluded, so it returns false; "CL" is LAM and
        /// not "br", so it returns true; "JP" is APAC, so it returns true. A null code returns
        /// false.
        /// </summary>
        public bool ShouldAgreeToTermsAndConditions(string countryCode)
        {
            // && binds tighter than ||, so Brazil is excluded from LAM only; the last checks
            // compare the lower-cased code.
            return IsCurrentCountryApac(countryCode)
                || IsCountryLAM(countryCode) && countryCode?.ToLowerInvariant() != "br"
                || countryCode?.ToLowerInvariant() == "us"
                || countryCode?.ToLowerInvariant() == "tr"
                || countryCode?.ToLowerInvariant() == "jo"
                || countryCode?.ToLowerInvariant() == "sa";

        }

        /// <summary>
        /// Is current country an EU country or not.
        /// </summary>
        /// <returns>TRUE if current Country is a member of EU, otherwise FALSE.</returns>
        public bool IsCountryEu(string countryCode)
        {
            // A null code returns false, and the comparison ignores case through lower-casing.
            return countryCode?.ToLowerInvariant() switch
            {
                "at" => true,
                "be" => true,
                "bg" => true,
                "cy" => true,
                "cz" => true,
                "de" => true,
                "dk" => true,
                "ee" => true,
                "es" => true,
                "fi" => true,
                "fr" => true,
                "gr" => true,
                "hr" => true,
                "hu" => true,
                "ie" => true,
                "it" => true,
                "lt" => true,
                "lu" => true,
                "lv" => true,
                "mt" => true,
                "nl" => true,
                "pl" => true,
                "pt" => true,
                "ro" => true,
                "se" => true,
                "si" => true,
                "sk" => true,
                _ => false,
            };
        }

        /// <summary>
        /// The checks run in this order: EU list, then exact "us", "br" and "tr", then LAM, then
        /// APAC, with EU as the fallback. "br" is also in the LAM list but returns BR because it is
        /// checked first. "jp" returns APAC. An unlisted code such as "no" returns EU.
        /// </summary>
        public CountryRegion GetCountryRegion(string countryCode)
        {
            if (IsCountryEu(countryCode))
                return CountryRegion.EU;

            if (countryCode.ToLowerInvariant() == "us")
                return CountryRegion.US;

            if (countryCode.ToLowerInvariant() == "br")
                return CountryRegion.BR;

            if (countryCode.ToLowerInvariant() == "tr")
                return CountryRegion.TR;

            if (IsCountryLAM(countryCode))
                return CountryRegion.LAM;

            if (IsCurrentCountryApac(countryCode))
                return CountryRegion.APAC;

            return CountryRegion.EU;
        }

        public async Task<string> GetLegalDocumentUrl(string countryCode, LegalDocumentType legalDocumentType)
        {
            // A blank code returns "" without calling the cloud.
            if (string.IsNullOrWhiteSpace(countryCode)) return "";

            // The request uses the lower-cased country code and the device language.
            var response = await _cloudAuthorizationService.GetLegalDocuments(countryCode.ToLowerInvariant(), _platformService?.GetDeviceLanguageSetting());

            // A failed response, or a document type not handled below, returns "". A successful
            // response without the document returns null.
            if (response.Success)
                switch (legalDocumentType)
                {
                    case LegalDocumentType.TermsAndConditions: return response.Data?.TermsAndCondition?.Url;
                    case LegalDocumentType.DataPrivacy: return response.Data?.DataPrivacyStatement?.Url;
                }

            return "";
        }

        public async Task<string> GetUserManualUrl(ApplianceID pncId)
        {
            // The country comes from the stored user country code, not from a parameter.
            var response = await _cloudAuthorizationService.GetUserManualUrl(pncId, _appDataService.UserCountryCode);

            if (response.Success)
            {
                return response.Data?.Url;
            }

            return "";
        }

        public bool ShouldUserSelectRegion()
        {
            // Users of the LANNEREL brand are never asked; all other users are asked only on the
            // first run.
            if (_appDataService.BootSettings.Brand == Brands.LANNEREL) return false;

            return _appDataService.IsFirstRun;
        }

        /// <summary>
        /// Each connectivity change waits one second, then queries the cloud status and handles it
        /// like the initial check.
        /// </summary>
        async void ConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
        {
            await Task.Delay(1000).ConfigureAwait(true);

            var isConnectedToInternet = await _connectivityWrapper.GetCloudServiceStatus().ConfigureAwait(true);
            await HandleConnectivityChanged(isConnectedToInternet);
        }

        /// <summary>
        /// Views are updated first. Appliance monitoring then starts only when the status is
        /// Available and ShouldConnectSockets is set; any other status, including Unkown, stops it.
        /// CloudServiceStatusChanged is raised on every call, even when the status has not changed.
        /// </summary>
        async Task HandleConnectivityChanged(CloudServiceStatus cloudServiceStatus)
        {
            _loggerService.LogTrace($"SharedServices.HandleConnectivityChanged: {cloudServiceStatus}");

            HandleCloudServiceStatusViews(cloudServiceStatus);

            var isCloudAvailable = cloudServiceStatus == CloudServiceStatus.Available;
            if (isCloudAvailable && ShouldConnectSockets)
            {
                await _applianceStateService?.StartMonitoringChanges();
            }

            if (!isCloudAvailable)
            {
                _applianceStateService?.StopMonitoringChanges();
            }

            CloudServiceStatusChanged?.Invoke(this, new EventArgs<CloudServiceStatus>(cloudServiceStatus));
        }

        /// <summary>
        /// Views change only when the status differs from the last applied one. For example, two
        /// UnavailableWithInternet results in a row act once. Show calls also need
        /// ShouldMonitorConnectivity, while hide calls do not. The status is recorded even when a
        /// show was suppressed, so turning monitoring back on shows nothing until the status
        /// changes.
        /// </summary>
        void HandleCloudServiceStatusViews(CloudServiceStatus cloudServiceStatus)
        {
            if (cloudServiceStatus != latestKnownCloudServiceStatus)
            {
                switch (cloudServiceStatus)
                {
                    case CloudServiceStatus.Unkown:
                        break;
                    case CloudServiceStatus.Available:
                        _platformService?.HideServiceUnavailableView();

                        _platformService?.HideOfflineView();
                        break;
                    case CloudServiceStatus.UnavailableWithInternet:
                        _platformService?.HideOfflineView();

                        if (ShouldMonitorConnectivity)
                        {
                            _platformService?.ShowServiceUnavailableView();
                        }
                        break;
                    case CloudServiceStatus.UnavailableWithNoInternet:
                        _platformService?.HideServiceUnavailableView();

                        if (ShouldMonitorConnectivity)
                        {
                            _platformService?.ShowOfflineView();
                        }
                        break;
                }

                latestKnownCloudServiceStatus = cloudServiceStatus;
            }
        }

        /// <summary>
        /// Waits three seconds, checks and applies the status, then waits three more seconds before
        /// clearing isHandling. Errors reported within roughly six seconds of the first one
        /// therefore cause no extra check. When monitoring is off, the flag is set and cleared
        /// without any check.
        /// </summary>
        async Task HandleCloudServiceStatusViews()
        {
            if (!isHandling)
            {
                isHandling = true;
                if (ShouldMonitorConnectivity)
                {
                    await Task.Delay(3000).ConfigureAwait(true);

                    var cloudServiceStatus = await _connectivityWrapper.GetCloudServiceStatus().ConfigureAwait(true);
                    HandleCloudServiceStatusViews(cloudServiceStatus);

                    await Task.Delay(3000).ConfigureAwait(true);
                }
                isHandling = false;
            }
        }

        void CheckUsersNameSetting(bool nameFetchedSuccessfullyFromCloud, Action done)
        {
            // The name screen is skipped when the preferences fetch failed or a name is already
            // stored. Otherwise the screen receives done as its payload, and done runs when the
            // screen invokes it.
            if (!nameFetchedSuccessfullyFromCloud || !string.IsNullOrWhiteSpace(_appDataService.UserName))
            {
                done?.Invoke();
                return;
            }

            _wellbeingNavigation.NavigateTo<IRegisterUserNameViewModel>(new Payload<Action>
            {
                Data = () =>
                {
                    done?.Invoke();
                }
            });
        }

        void CheckUsersCountrySetting(Action done)
        {
            // The chain continues only when a country code is already stored. Otherwise the locale
            // screen opens and done is not invoked from here.
            if (!string.IsNullOrWhiteSpace(_appDataService.UserCountryCode))
            {
                done?.Invoke();
                return;
            }

            _wellbeingNavigation.NavigateTo<IRegisterUserLocaleViewModel>();
        }

        void HandleUnauthorizedResponse(object sender, EventArgs<UnauthorizedResponseEventArgs> eventArgs)
        {
            _loggerService.LogTrace($"SharedServices.HandleUnauthorizedResponse from: {sender?.GetType()}, UserIsLoggedIn: {eventArgs.Value.UserIsLoggedIn}");

            // Cleanup runs for every unauthorized response; navigation back to root happens only
            // when the user was logged in.
            CleanUpAfterLogout();

            if (eventArgs.Value.UserIsLoggedIn)
            {
                _wellbeingNavigation?.NavigateBackToRoot();
            }
        }

        void CleanUpAfterLogout()
        {
            // CleanUpRequested is raised before app and appliance state are disposed, so listeners
            // run while those services are still intact.
            CleanUpRequested?.Invoke(this, new EventArgs());

            _applianceStateService?.Dispose();

            _appDataService?.Dispose();

            ShouldConnectSockets = true;
            ShouldMonitorConnectivity = true;
        }

        bool IsCurrentCountryApac(string countryCode)
        {
            // Country list used by ShouldAgreeToTermsAndConditions and GetCountryRegion. A null or
            // unlisted code returns false.
            return countryCode?.ToLowerInvariant() switch
            {
                "au" => true,
                "cn" => true,
                "hk" => true,
                "id" => true,
                "jp" => true,
                "ja" => true,
                "kr" => true,
                "my" => true,
                "nz" => true,
                "ph" => true,
                "ru" => true,
                "sg" => true,
                "tw" => true,
                "th" => true,
                "ua" => true,
                "vn" => true,
                "ae" => true,
                "kw" => true,
                "bh" => true,
                _ => false,
            };
        }
        bool IsCountryLAM(string countryCode)
        {
            // LAM list. "br" is listed but is handled separately by both callers.
            return countryCode?.ToLowerInvariant() switch
            {
                "br" => true,
                "cl" => true,
                "co" => true,
                "ec" => true,
                "pe" => true,
                _ => false,
            };
        }
    }
}
