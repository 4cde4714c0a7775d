/*
 * Gathers app-wide behavior that screens share. This covers commands for support, legal documents,
 * the web shop and user manuals, plus the after-login steps and logging out. It also covers
 * connectivity monitoring, the force-update check, and country rules for EU membership, region,
 * legal document URLs and terms acceptance. Two events report cloud service status changes and
 * requests to clean up. ShouldConnectSockets and ShouldMonitorConnectivity are settable flags.
 * StartMonitoringConnectivity pairs with StopMonitoringConnectivity, and ShowForceUpdateIfNeeded
 * pairs with ResetForceUpdateCheck.
 */
using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.Services
{
    public interface ISharedServices
    {
        event EventHandler<Models.Cloud.EventArgs<CloudServiceStatus>> CloudServiceStatusChanged;
        event EventHandler CleanUpRequested;

        bool ShouldConnectSockets { get; set; }
        bool ShouldMonitorConnectivity { get; set; }

        RelayCommand SupportCommand { get; }
        RelayCommandAsync<string> TermsAndConditionsCommand { get; }
        RelayCommandAsync<string> PrivacyPolicyCommand { get; }
        RelayCommandAsync<string> CookiePolicyCommand { get; }
        RelayCommand<WebShopService.WebShopParameter> WebShopCommand { get; }
        RelayCommandAsync<Models.Common.ApplianceID> UserManualCommand { get; }

        Task PerformAfterLoginActionsAsync();

        void LogOutUser();
        Task RestoreExternalDependencyState();
        Task StartMonitoringConnectivity();
        void StopMonitoringConnectivity();

        Task ShowForceUpdateIfNeeded();
        void ResetForceUpdateCheck();

        bool IsCountryEu(string countryCode);
        CountryRegion GetCountryRegion(string countryCode);
        Task<string> GetLegalDocumentUrl(string countryCode, LegalDocumentType legalDocumentType);
        bool ShouldUserSelectRegion();
        bool ShouldAgreeToTermsAndConditions(string countryCode);
    }
}
