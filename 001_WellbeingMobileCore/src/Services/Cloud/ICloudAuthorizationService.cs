using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Cloud sign-in and account operations; all calls after Login depend on the header from
    /// GetAuthenticationHeader, which the service refreshes as needed.
    /// </summary>
    public interface ICloudAuthorizationService
    {
        /// <summary>
        /// Convenience property to determine if there is a logged in user
        /// </summary>
        bool UserIsLoggedIn { get; }

        /// <summary>
        /// Performs a user log-in operation
        /// </summary>
        Task<ApiResponse<Empty>> Login(string eMail, string password);

        /// <summary>
        /// Registers a new user
        /// </summary>
        Task<ApiResponse<Empty>> RegisterUser(string eMail, string password, string privacyPolicyUrlThatUserAgreedOn);

        /// <summary>
        /// Resets the password
        /// </summary>
        Task<ApiResponse<Empty>> ResetPassword(string eMail, string locale);

        /// <summary>
        /// Deletes a user. The user must be logged in. The email address must match the logged in user
        /// </summary>
        /// <returns> The Response.</returns>
        /// <param name="anEmailAddress"> An email address.</param>
        Task<ApiResponse<Empty>> DeleteUser(string anEmailAddress);

        /// <summary>
        /// Logs out the current user
        /// </summary>
        void Logout();

        /// <summary>
        /// Gets the current Authentication Header, refreshing it if necessary
        /// </summary>
        Task<AuthenticationHeaderValue> GetAuthenticationHeader([CallerMemberName] string callerName = "");

        /// <summary>
        /// Used to retrieve all user settings
        /// </summary>
        Task<ApiResponse<AccountPreferences>> GetAccountPreferences();

        /// <summary>
        /// Used to update account preferences for a user
        /// </summary>
        Task<ApiResponse<Empty>> UpdateAccountPreferences(AccountPreferences accountPreferences);

        /// <summary>
        /// Change the password of a user. The old password is required to perform this task.
        /// </summary>
        Task<ApiResponse<Empty>> ChangePassword(string currentPassword, string newPassword, string newPasswordConfirmed);

        /// <summary>
        /// Check the validity of an Authentication Header
        /// </summary>        
        Task<bool> CheckAuthenticationHeader();

        /// <summary>
        /// Retrieves the legal documents for a user
        /// </summary>
        /// <returns>The LegalDocumentModel model</returns>
        Task<ApiResponse<LegalDocumentModel>> GetLegalDocuments(string countryCode, string languageCode);

        /// <summary>
        /// Retrieves a list of countries, with translated country names
        /// </summary>
        Task<ApiResponse<CountryList<Country>>> GetCountries();

        /// <summary>
        /// Fetches shop links for the given brand and country; pncIds lists the appliances to look
        /// up, so one call covers several devices.
        /// </summary>
        Task<ApiResponse<WebShopResponseModel>> GetWebShopUrls(string brandName, string countryCode, string[] pncIds);

        /// <summary>
        /// Retrieves the user manual endpoint for an appliance
        /// </summary>
        /// <returns>The user manual url. It could either be an url that points to a pdf, which is stored in our assets or an external url, which will be opened in an internet browser</returns>
        Task<ApiResponse<UserManualResponseModel>> GetUserManualUrl(ApplianceID pncId, string countryCode);
    }
}
