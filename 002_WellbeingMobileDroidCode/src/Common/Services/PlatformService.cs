/*
 * Implements the Core platform service on Android: alerts, confirms, toasts and snackbars, the
 * dialer, browser, email and system settings screens, locale and version queries, and switching to
 * full-screen status activities. Most UI methods take the foreground activity from
 * WellbeingApplication.CurrentActivity and return quietly when there is none. Dialogs, toasts and
 * snackbars are built inside RunOnUiThread and are not shown if the activity is finishing.
 * StringKey overloads translate their text through ILanguageService and then delegate to the
 * string versions. The snackbar field lets HideSnackBar dismiss what ShowSnackBar last showed.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Util;
using MvvmMobile.Core.Mvvm.Api;
using Newtonsoft.Json;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.UI;
using static Android.App.AlertDialog;
using static Google.Android.Material.Snackbar.Snackbar;
using ResourcesCompat = AndroidX.Core.Content.Resources.ResourcesCompat;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    public class PlatformService : IPlatformService
    {
        private readonly ILanguageService _languageService;
        private readonly IAppDataService _appDataService;
        /// <summary>
        /// Holds the most recently created snackbar. Each ShowSnackBar call replaces it, so
        /// HideSnackBar can dismiss only the latest one.
        /// </summary>
        Google.Android.Material.Snackbar.Snackbar snackbar;


        public PlatformService(ILanguageService languageService, IAppDataService appDataService)
        {
            _languageService = languageService;
            _appDataService = appDataService;
        }

        public string GetLocalAppFolder()
        {
            // On Xamarin.Android, SpecialFolder.Personal resolves to the app's internal files
            // directory.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public string GetLocale()
        {
            var languageCode = GetDeviceLanguageSetting();
            // A blank language falls back to "en"; otherwise it is lower-cased, so "EN" becomes
            // "en".
            languageCode = string.IsNullOrWhiteSpace(languageCode) ? "en" : languageCode.ToLowerInvariant();
            // The user's stored country wins over the device setting, and a null app data service
            // falls back to the device. For example, language "fr", no stored country and device
            // country "ca" give "fr-CA".
            var countryCode = _appDataService?.UserCountryCode ?? GetDeviceCountrySetting();
            countryCode = string.IsNullOrWhiteSpace(countryCode) ? "US" : countryCode.ToUpperInvariant();

            return $"{languageCode}-{countryCode}";
        }

        public void CloseAlertOrConfirm(Action done)
        {
        }

        /// <summary>
        /// Completes after a one-millisecond delay without closing anything, because the dialogs
        /// shown here are not kept in any field.
        /// </summary>
        public async System.Threading.Tasks.Task CloseAlertOrConfirm()
        {
            await System.Threading.Tasks.Task.Delay(1);
        }

        public void ShowAlert(string title, string message, StringKey buttonTitleKey, Action buttonListener = null)
        {
            // Requires Application.Context to be the WellbeingApplication; the as-cast result is
            // used without a null check.
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity == null)
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                var builder = new Builder(activity, Resource.Style.MyAlertDialogStyle);
                builder.SetTitle(title);
                builder.SetMessage(message);
                // The single button goes in the negative slot. AlertDialog dismisses itself on the
                // tap, and the optional listener runs afterwards.
                builder.SetNegativeButton(_languageService.GetResourceString(buttonTitleKey), (sender, e) =>
                {
                    buttonListener?.Invoke();
                });

                // Skips showing a window on an activity that is being torn down.
                if (!activity.IsFinishing)
                {
                    builder.Show();
                }
            });
        }

        public void ShowAlert(StringKey title, StringKey message, StringKey buttonTitleKey, Action buttonListener = null)
        {
            ShowAlert(_languageService.GetResourceString(title), _languageService.GetResourceString(message), buttonTitleKey, buttonListener);
        }

        public void ShowConfirm(StringKey title, StringKey message, PopupDialogButton buttonOne, PopupDialogButton buttonTwo)
        {
            ShowConfirm(_languageService.GetResourceString(title), _languageService.GetResourceString(message), buttonOne, buttonTwo);
        }

        public void ShowConfirm(string title, string message, PopupDialogButton buttonOne, PopupDialogButton buttonTwo)
        {
            // If either button is null, nothing is shown and no callback runs.
            if (buttonOne == null || buttonTwo == null)
            {
                return;
            }

            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity == null)
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                var builder = new Builder(activity, Resource.Style.MyAlertDialogStyle);
                builder.SetTitle(title);
                builder.SetMessage(message);

                // Positive maps to the positive slot, Negative and NegativeMaroon both map to the
                // negative slot, and any other type maps to the neutral slot. AlertDialog has one
                // button per slot, so when both buttons map to the same slot the second setter
                // replaces the first.
                switch (buttonOne.Type)
                {
                    case PopupDialogButtonTypes.Positive:
                        builder.SetPositiveButton(_languageService.GetResourceString(buttonOne.Title), delegate
                        {
                            buttonOne.Action?.Invoke();
                        });
                        break;
                    case PopupDialogButtonTypes.Negative:
                        builder.SetNegativeButton(_languageService.GetResourceString(buttonOne.Title), delegate
                        {
                            buttonOne.Action?.Invoke();
                        });
                        break;
                    case PopupDialogButtonTypes.NegativeMaroon:
                        builder.SetNegativeButton(_languageService.GetResourceString(buttonOne.Title), delegate
                        {
                            buttonOne.Action?.Invoke();
                        });
                        break;
                    default:
                        builder.SetNeutralButton(_languageService.GetResourceString(buttonOne.Title), delegate
                        {
                            buttonOne.Action?.Invoke();
                        });
                        break;
                }

                // Same mapping as buttonOne. It runs second, so buttonTwo is the one kept when
                // both buttons share a slot.
                switch (buttonTwo.Type)
                {
                    case PopupDialogButtonTypes.Positive:
                        builder.SetPositiveButton(_languageService.GetResourceString(buttonTwo.Title), delegate
                        {
                            buttonTwo.Action?.Invoke();
                        });
                        break;
                    case PopupDialogButtonTypes.Negative:
                        builder.SetNegativeButton(_languageService.GetResourceString(buttonTwo.Title), delegate
                        {
                            buttonTwo.Action?.Invoke();
                        });
                        break;
                    case PopupDialogButtonTypes.NegativeMaroon:
                        builder.SetNegativeButton(_languageService.GetResourceString(buttonTwo.Title), delegate
                        {
                            buttonTwo.Action?.Invoke();
                        });
                        break;
                    default:
                        builder.SetNeutralButton(_languageService.GetResourceString(buttonTwo.Title), delegate
                        {
                            buttonTwo.Action?.Invoke();
                        });
                        break;
                }

                if (!activity.IsFinishing)
                {
                    builder.Show();
                }
            });
        }

        public void CallPhoneNumber(string phoneNumber)
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity == null)
            {
                return;
            }

            // ActionDial opens the dialer with the number filled in but does not place the call.
            // The number is appended to "tel:" exactly as given.
            var uri = Android.Net.Uri.Parse("tel:" + phoneNumber);
            Intent intent = new Intent(Intent.ActionDial, uri);
            activity.StartActivity(intent);
        }

        public void ShowToast(string message)
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity == null)
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                // The toast is created inside the UI-thread callback, so ShowToast can be called
                // from background threads.
                var makeText = Toast.MakeText(activity, message, ToastLength.Long);

                if (!activity.IsFinishing)
                {
                    makeText.Show();
                }
            });
        }

        public void ShowToast(StringKey message)
        {
            var translatedKey = _languageService.GetResourceString(message);
            ShowToast(translatedKey);
        }

        public void HideToast()
        {
        }

        public void EnableWakeLock()
        {
        }

        public void DisableWakeLock()
        {
        }

        public string GetAppVersion()
        {
            // Returns null if the PackageManager or the package info is unavailable.
            return Application.Context.PackageManager?.GetPackageInfo(Application.Context.PackageName, 0)?.VersionName;
        }

        public void ShowOfflineView()
        {
            // ShowView does nothing when the current activity is already an OfflineActivity, so
            // repeated calls do not stack copies.
            ShowView(typeof(OfflineActivity));
        }

        public void HideOfflineView()
        {
            // Closes the view only when OfflineActivity is the foreground activity.
            HideView(typeof(OfflineActivity));
        }

        public void ShowServiceUnavailableView()
        {
            ShowView(typeof(ServiceUnavailableActivity));
        }

        public void HideServiceUnavailableView()
        {
            HideView(typeof(ServiceUnavailableActivity));
        }

        public void ShowForceUpgradeView()
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity == null)
            {
                return;
            }

            // If the activity is already the update activity, don't restart it.
            if (activity.GetType() == typeof(ForceUpdateActivity))
            {
                return;
            }

            // Show the notice to update the app now.
            var intent = new Intent(activity, typeof(ForceUpdateActivity));
            // ClearTop brings an existing ForceUpdateActivity in the task forward and finishes the
            // activities above it. NoAnimation together with OverridePendingTransition(0, 0)
            // removes the transition. Unlike ShowView, this path has no try/catch.
            intent.AddFlags(ActivityFlags.NoAnimation | ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.OverridePendingTransition(0, 0);
        }

        public void OpenAppSettings()
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            // First targets the Settings app's installed-app details screen explicitly. If that
            // component is missing, the catch clears it so the system resolves the
            // details-settings action for this package.
            ComponentName cn = new ComponentName("com.android.settings", "com.android.settings.applications.InstalledAppDetails");
            Intent intent = new Intent();
            intent.SetAction(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.SetData(Android.Net.Uri.Parse("package:" + Application.Context.PackageName));
            intent.SetComponent(cn);
            // The intent is built before this check, but nothing is started when there is no
            // foreground activity.
            if (activity != null)
            {
                try
                {
                    activity.StartActivity(intent);
                }
                catch (ActivityNotFoundException)
                {
                    intent.SetComponent(null);
                    activity.StartActivity(intent);
                }
            }
        }

        public void OpenLocationSettings()
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity != null)
            {
                // Started with request code 0, so any result comes back through the foreground
                // activity's result callback.
                activity.StartActivityForResult(
                   new Intent(Android.Provider.Settings.ActionLocationSourceSettings),
                   0);
            }
        }

        public void OpenWiFiSettings()
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity == null)
            {
                return;
            }

            Intent wifiSettingsIntent = new Intent(Android.Provider.Settings.ActionWifiSettings);
            // NewTask launches the Wi-Fi settings in their own task.
            wifiSettingsIntent.SetFlags(ActivityFlags.NewTask);
            activity.StartActivity(wifiSettingsIntent);
        }

        public void ShowSnackBar(string message, string actionText, Action action, int duration = 0, float bottomMargin = -1.0f)
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app.CurrentActivity;

            if (activity != null)
            {
                activity.RunOnUiThread(() =>
                {
                    // Attached to the root of the activity's content view. The default duration 0
                    // equals Snackbar.LengthLong, which is 0 in the Material library.
                    snackbar = Make(activity.FindViewById(Android.Resource.Id.Content).RootView, message, duration);
                    // Tapping the action dismisses the snackbar first and then runs the callback.
                    snackbar.SetAction(actionText, view =>
                    {
                        HideSnackBar();
                        action?.Invoke();
                    });

                    // Set toast min height
                    var minHeight = (int)app.Resources.GetDimension(Resource.Dimension.standard_height);
                    snackbar.View.SetMinimumHeight(minHeight);

                    // Set the margins
                    var layoutParams = (Android.Widget.FrameLayout.LayoutParams)snackbar.View.LayoutParameters;
                    var margin = app.Resources.GetDimension(Resource.Dimension.spacing_md);
                    var navigationBarHeight = app.Resources.GetDimensionPixelSize(app.Resources.GetIdentifier("navigation_bar_height", "dimen", "android"));
                    // A non-negative bottomMargin is in dp and is scaled by the display density; a
                    // negative one uses spacing_lg. The navigation bar height is added in both
                    // cases. For example, 16 dp at density 2.0 with a 96 px bar gives 32 + 96 =
                    // 128 px.
                    bottomMargin = (bottomMargin >= 0 ? bottomMargin * app.Resources.DisplayMetrics.Density : app.Resources.GetDimension(Resource.Dimension.spacing_lg)) + navigationBarHeight;
                    layoutParams.SetMargins((int)margin, 0, (int)margin, (int)bottomMargin);
                    snackbar.View.LayoutParameters = layoutParams;

                    // Customize the snackbar
                    var theme = Resolver.Resolve<IColors>();

                    // The rounded background replaces the default snackbar background and uses the
                    // theme's toast colour.
                    GradientDrawable gd = new GradientDrawable();
                    gd.SetCornerRadius((int)app.Resources.GetDimension(Resource.Dimension.corner_radius));
                    gd.SetColor(Util.ConvertAppColorToAndroidColor(theme?.ToastBackground));
                    snackbar.View.Background = gd;

                    // The label and action views are looked up by the Material snackbar ids and
                    // both get the primary theme colour at 14 sp.
                    TextView snackBarLabel = (TextView)snackbar.View.FindViewById(Resource.Id.snackbar_text);
                    snackBarLabel.Typeface = ResourcesCompat.GetFont(app, Resource.Font.Inter_Medium);
                    snackBarLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                    snackBarLabel.SetTextColor(Util.ConvertAppColorToAndroidColor(theme?.Primary));
                    TextView snackBarButton = (TextView)snackbar.View.FindViewById(Resource.Id.snackbar_action);
                    snackBarButton.Typeface = ResourcesCompat.GetFont(app, Resource.Font.Inter_Bold);
                    snackBarButton.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                    snackBarButton.SetTextColor(Util.ConvertAppColorToAndroidColor(theme?.Primary));

                    // Set the padding to make the height
                    snackBarLabel.Measure(0, 0);
                    // Measure(0, 0) measures the label without constraints. With a 144 px minimum
                    // height and a 40 px label, the bottom padding becomes (144 − 40) / 2 = 52 px.
                    // The result is negative when the label is taller than the minimum height.
                    var paddingBottom = (minHeight - snackBarLabel.MeasuredHeight) / 2;
                    snackbar.View.SetPadding(snackbar.View.PaddingLeft, snackbar.View.PaddingTop, snackbar.View.PaddingRight, paddingBottom);

                    // Show the snackbar
                    if (!activity.IsFinishing)
                    {
                        snackbar.Show();
                    }
                });
            }
        }

        public void ShowSnackBar(StringKey message, StringKey actionText, Action action, int duration = 0, float bottomMargin = -1)
        {
            // The default bottomMargin of -1 selects the spacing_lg margin in the string overload.
            ShowSnackBar(_languageService.GetResourceString(message), _languageService.GetResourceString(actionText), action, duration, bottomMargin);
        }

        public void HideSnackBar()
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app?.CurrentActivity;
            if (activity != null && !activity.IsFinishing)
            {
                // Does nothing when no snackbar has been shown or the last one is no longer
                // visible.
                if (snackbar?.IsShown ?? false)
                {
                    snackbar?.Dismiss();
                }
            }
        }

        public void OpenUrl(string url)
        {
            // Null or blank URLs are ignored before any intent is built.
            if (String.IsNullOrWhiteSpace(url))
            {
                return;
            }

            // Any failure, including a URL that no installed app can open, is swallowed.
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                Intent intent = new Intent(Intent.ActionView, uri);
                var app = Application.Context as WellbeingApplication;
                var activity = app.CurrentActivity;
                if (activity != null)
                {
                    activity.StartActivity(intent);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Same asset-reading path as the settings services, but generic over the target type.
        /// Assets.Open throws if the file is not among the app's assets.
        /// </summary>
        public T LoadLocalSettingsFile<T>(string filename)
        {
            var stream = WellbeingApplication.Instance.Resources.Assets.Open(filename);
            var json = string.Empty;

            using (StreamReader sr = new StreamReader(stream)) 
            {
                json = sr.ReadToEnd();
            }

            return JsonConvert.DeserializeObject<T>(json);
        }

        public string GetDeviceCountrySetting()
        {
            Java.Util.Locale locale;

            // API for Android version 24 and greater
            if (((int)global::Android.OS.Build.VERSION.SdkInt) >= 24)
            {
                // Takes the first entry of the device's locale preference list.
                locale = GetDeviceLocale();
            }
            else
            {
                locale = GetDeviceLocaleLegacy();
            }

            // Returns the country lower-cased, for example "US" becomes "us"; GetLocale
            // upper-cases it again.
            return locale?.Country?.ToLowerInvariant();
        }

        public string GetDeviceLanguageSetting()
        {
            Java.Util.Locale locale;

            // API for Android version 24 and greater
            if (((int)global::Android.OS.Build.VERSION.SdkInt) >= 24)
            {
                locale = GetDeviceLocale();
            }
            else
            {
                locale = GetDeviceLocaleLegacy();
            }

            return locale?.Language?.ToLowerInvariant();
        }

        public void OpenEmailApp(string toEmail, string subject, string body)
        {
            Intent intent = new Intent(Intent.ActionView);
            // Builds a mailto URI with no address in the path and passes subject, body and
            // recipient as query parameters, inserted as given.
            var uri = global::Android.Net.Uri.Parse("mailto:?subject=" + subject + "&body=" + body + "&to=" + toEmail);
            intent.SetData(uri);

            var app = Application.Context as WellbeingApplication;
            var activity = app?.CurrentActivity;
            if (activity != null)
            {
                activity.StartActivity(intent);
            }
        }

        public string GetOSVersion()
        {
            // Never returns null; an unknown release becomes an empty string.
            return global::Android.OS.Build.VERSION.Release ?? string.Empty;
        }

        #region Private Methods

        private Locale GetDeviceLocale()
        {
            // Configuration.Locales exists from API 24 onward; GetDeviceLocaleLegacy reads the
            // single Locale field for older versions.
            return Application.Context?.Resources?.Configuration?.Locales?.Get(0);
        }

        private Locale GetDeviceLocaleLegacy()
        {
            return Application.Context?.Resources?.Configuration?.Locale;
        }

        /// <summary>
        /// Starts the given activity type over the current one unless it is already in front.
        /// SingleTop reuses the instance if it is already on top, and any exception while starting
        /// is swallowed.
        /// </summary>
        private void ShowView(Type viewType)
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app?.CurrentActivity;
            if (activity == null)
            {
                return;
            }

            // If the activity is already of this type, don't restart it.
            if (activity.GetType() == viewType)
            {
                return;
            }

            // Show the view.
            var intent = new Intent(activity, viewType);
            intent.AddFlags(ActivityFlags.NoAnimation | ActivityFlags.SingleTop);

            try
            {
                activity.StartActivity(intent);
                activity.OverridePendingTransition(0, 0);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Finishes the current activity only when it is of the given type, so a view of that type
        /// lying under another activity stays open.
        /// </summary>
        private void HideView(Type viewType)
        {
            var app = Application.Context as WellbeingApplication;
            var activity = app?.CurrentActivity;
            if (activity == null)
            {
                return;
            }

            // Only close the view if it is the current activity.
            if (activity.GetType() != viewType)
            {
                return;
            }

            // Close the view.
            try
            {
                activity.Finish();
                activity.OverridePendingTransition(0, 0);
            }
            catch (Exception) { }
        }

        #endregion
    }
}
