/*
 * Wraps device and UI features the shared code cannot reach itself: toasts, alerts, two-button
 * confirms and snack bars, phone and email apps, and the app, Wi‑Fi and location settings pages.
 * It also covers wake lock, offline, service-unavailable and force-upgrade views, opening URLs and
 * reading typed local settings files. Device data comes back as strings: app version, country,
 * language, locale and OS version. Most message methods come in two overloads, one taking a
 * StringKey and one taking a ready string. CloseAlertOrConfirm comes in a callback form and an
 * awaitable form.
 */
using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public interface IPlatformService
    {
        string GetLocalAppFolder();

        void ShowToast(StringKey message);
        void ShowToast(string message);
        void HideToast();
        void CloseAlertOrConfirm(Action done);
        Task CloseAlertOrConfirm();
        void ShowAlert(StringKey title, StringKey message, StringKey buttonTitleKey, Action buttonListener = null);
        void ShowAlert(string title, string message, StringKey buttonTitleKey, Action buttonListener = null);
        void ShowConfirm(string title, string message, PopupDialogButton buttonOne, PopupDialogButton buttonTwo);
        void ShowConfirm(StringKey title, StringKey message, PopupDialogButton buttonOne, PopupDialogButton buttonTwo);
        void CallPhoneNumber(string phoneNumber);
        void EnableWakeLock();
        void DisableWakeLock();
        string GetAppVersion();
        void ShowOfflineView();
        void HideOfflineView();
        void ShowServiceUnavailableView();
        void HideServiceUnavailableView();
        void ShowForceUpgradeView();
        void OpenAppSettings();
        void OpenWiFiSettings();
        void OpenLocationSettings();
        void ShowSnackBar(string message, string actionText, Action action, int duration = 0, float bottomMargin = -1f);
        void ShowSnackBar(StringKey message, StringKey actionText, Action action, int duration = 0, float bottomMargin = -1f);
        void HideSnackBar();
        void OpenUrl(string url);
        T LoadLocalSettingsFile<T>(string filename);
        string GetDeviceCountrySetting();
        string GetDeviceLanguageSetting();
        string GetLocale();
        void OpenEmailApp(string toEmail, string subject, string body);
        string GetOSVersion();
    }

    /// <summary>
    /// Styles a popup dialog button can take: neutral, negative, positive, destructive and a maroon
    /// negative.
    /// </summary>
    public enum PopupDialogButtonTypes
    {
        Neutral,
        Negative,
        Positive,
        Destructive,
        NegativeMaroon
    }
}
