/*
 * Android application object that starts the shared services and tracks when the app leaves and
 * returns to the foreground. OnCreate sets up the IoC container and view bindings and fills
 * IAppDataService with platform, environment, boot and language settings. It also picks the
 * default cloud and ensures a device id exists. It registers itself for activity lifecycle
 * callbacks. OnTrimMemory marks the app Terminated when its UI is hidden, and the next
 * OnActivityResumed uses that state to refresh the device language and restart connectivity
 * monitoring.
 */
using System;
using System.Globalization;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using FFImageLoading;
using FFImageLoading.Config;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;
using Xamarin.Android.Net;
using Plugin.CurrentActivity;
using AndroidX.AppCompat.App;

namespace WellbeingMobile.Droid
{
    [Application(Debuggable = false)]
    public class WellbeingApplication : Application, Application.IActivityLifecycleCallbacks
    {
        public WellbeingApplication(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            // Instance is set in the constructor the runtime invokes, so it is available before
            // OnCreate runs.
            Instance = this;
        }

        public static WellbeingApplication Instance { get; private set; }

        /// <summary>
        /// Last resumed activity, or null when that activity is not an AppCompatActivity.
        /// </summary>
        public AppCompatActivity CurrentActivity { get; private set; }

        public IAppDataService AppDataService { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();

            // The calendar types are instantiated so that the Mono Linker does not strip them.
            {
                var calendar = new ThaiBuddhistCalendar();
                var calendar2 = new GregorianCalendar();
                var calendar3 = new PersianCalendar();
                var calendar4 = new UmAlQuraCalendar();
            }

            CrossCurrentActivity.Current.Init(this);
            // The IoC setup comes before any Resolver call in this method.
            var autoFacResolver = DroidBootstrapper.InitIoC();

            DroidBootstrapper.BindActivites();
            DroidBootstrapper.BindProductSetupStates();

            AppDataService = Resolver.Resolve<IAppDataService>();
            // Starting in Terminated makes the first OnActivityResumed take the resume path: it
            // re-reads the language and may start connectivity monitoring.
            AppDataService.AppState = AppStates.Terminated;
            AppDataService.PlatformName = "Android";
            AppDataService.EnvironmentSettings = Resolver.Resolve<IEnvironmentSettingsService>().CurrentSettings;
            AppDataService.BootSettings = Resolver.Resolve<IAppBootSettingsService>().CurrentSettings;
            AppDataService.AutofacResolver = autoFacResolver;
            AppDataService.CurrentDeviceLanguage = Resolver.Resolve<IPlatformService>().GetDeviceLanguageSetting();

            // The environment from settings chooses the default cloud; only the Auto case takes
            // into account whether the user is in China.
            switch (AppDataService.EnvironmentSettings.Environment)
            {
                case BuildEnvironment.Auto:
                    CloudConstants.SetDefaultCloud(CloudId.Production, AppDataService.IsUserInChina);
                    break;
                case BuildEnvironment.DevelopmentForAWS:
                    CloudConstants.SetDefaultCloud(CloudId.AWSGamma, false);
                    break;
                default:
                    CloudConstants.SetDefaultCloud(CloudId.ElcCommonCore, false);
                    break;
            }

            if (string.IsNullOrWhiteSpace(AppDataService.DeviceGuid))
            {
                // Either the app has updated through the store and it's never run or the user has deleted the app, in which case we haven't made this yet - so create it
                AppDataService.DeviceGuid = Guid.NewGuid().ToString();
            }

            Resolver.Resolve<IAnalyticsService>()?.Init();

            var path = Resolver.Resolve<IPlatformService>().GetLocalAppFolder();

            // From here the application receives activity lifecycle events, including
            // OnActivityResumed.
            RegisterActivityLifecycleCallbacks(this);

            DroidBootstrapper.BindFragments();
            DroidBootstrapper.BindMvvmListItems();

            ConfigureImageLibrary();
            Resolver.Resolve<IFeatureToggleService>().Init();
        }

        private void ConfigureImageLibrary()
        {
            var instance = ImageService.Instance;
            var imageConfig = new Configuration();
            // Image downloads use an HttpClient over AndroidClientHandler that accepts gzip and
            // deflate responses and decompresses them.
            var androidClientHandler = new AndroidClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip
            };

            imageConfig.HttpClient = new HttpClient(androidClientHandler);
            instance.Initialize(imageConfig);
        }

        public override void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
            base.OnTrimMemory(level);

            // Only UiHidden, which Android sends when all of the app's UI is hidden, resets state
            // and stops monitoring; other levels only reach the base call.
            if (level == TrimMemory.UiHidden)
            {
                AppDataService.AppState = AppStates.Terminated;
                Resolver.Resolve<ISharedServices>().ResetForceUpdateCheck();
                Resolver.Resolve<ISharedServices>().StopMonitoringConnectivity();
                Resolver.Resolve<IApplianceStateService>().StopMonitoringChanges();
            }
        }

        /// <summary>
        /// These lifecycle callbacks are required by the interface and do nothing.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            // Recorded on every resume, before the Terminated check.
            CurrentActivity = activity as AppCompatActivity;

            if (AppDataService.AppState == AppStates.Terminated)
            {
                // Right here we need to re check for the device language because the user might have changed it and we would not know until we resume

                AppDataService.AppState = AppStates.Resuming;
                AppDataService = Resolver.Resolve<IAppDataService>();
                AppDataService.CurrentDeviceLanguage = Resolver.Resolve<IPlatformService>().GetDeviceLanguageSetting();

                // Connectivity monitoring restarts only when ShouldMonitorConnectivity is true.
                if (Resolver.Resolve<ISharedServices>().ShouldMonitorConnectivity)
                {
                    Resolver.Resolve<ISharedServices>().StartMonitoringConnectivity();
                }
            }
        }

        public override async void OnTerminate()
        {
            base.OnTerminate();
            // Callbacks are unregistered only after RestoreExternalDependencyState completes;
            // ConfigureAwait(true) continues on the captured context.
            await Resolver.Resolve<ISharedServices>().RestoreExternalDependencyState().ConfigureAwait(true);
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
