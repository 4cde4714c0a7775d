/*
 * Manages a user's session against the cloud REST API and wraps account, legal, country, web shop
 * and user manual calls. Anonymous calls first obtain a short-lived client token by posting the
 * configured client secret to the clients endpoint. User calls go through GetAuthenticationHeader,
 * which reads the stored access token and refreshes it with the stored refresh token when it is
 * missing or expired. If that fails, it checks connectivity, logs the user out and raises an
 * unauthorized event. Tokens live in the app data service, written by Login, RefreshAccessToken
 * and Logout, and three one-slot semaphores serialize login/logout, header lookup and refresh.
 */
using AutoMapper;

using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Models.Common;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// BaseAddress, AppDataService and LoggerService used below are not declared in this class;
    /// they are inherited from CloudServiceBase, which receives a fresh
    /// CloudAuthorizationServiceConfig in the constructor.
    /// </summary>
    public class CloudAuthorizationService : CloudServiceBase, ICloudAuthorizationService
    {
        #region Life cycle

        public CloudAuthorizationService(
            IWebServiceHelper aWebServiceHelper,
            IConnectivityWrapper aConnectivity,
            ILoggerService aLoggerService,
            IAppDataService anAppDataService,
            ICloudEventsService aCloudEventsService,
            IPlatformService aPlatformService,
            IMapper aMapper) : base(anAppDataService, new CloudAuthorizationServiceConfig(), aLoggerService, aCloudEventsService)
        {
            _appDataService = anAppDataService;
            // Client id and secret are read once at construction from the boot settings; if
            // BootSettings or Delta is null they stay null and are sent as null in every
            // client-token and refresh request for the life of the instance.
            _clientId = _appDataService.BootSettings?.Delta?.ApiClientId;
            _clientSecret = _appDataService.BootSettings?.Delta?.ApiClientSecret;

            _webServiceHelper = aWebServiceHelper;
            // Registers the cloud JSON converters on the helper so requests and responses made by
            // this service are serialized with them.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
            _connectivity = aConnectivity;
            _mapper = aMapper;
            _platformService = aPlatformService;

            // The subscription lasts as long as the events service holds it; the handler clears
            // the access token and starts a header lookup that refreshes it.
            aCloudEventsService.InvalidateAccessTokenRequested += InvalidateAccessTokenRequested;
        }

        #endregion Life cycle

        #region ICloudAuthorizationService implementation

        /// <summary>
        /// Use this method to login a user.
        /// </summary>
        /// <param name="anEmailAddress">User email</param>
        /// <param name="aPassword">User password.</param>
        public async Task<ApiResponse<Empty>> Login(string anEmailAddress, string aPassword)
        {
            // Holds the login/logout slot for the whole login, so a concurrent Logout waits, up to
            // its timeout, until the tokens are written.
            await loginLogoutSemaphore.WaitAsync().ConfigureAwait(true);
            // Starts as an empty response, so an exception before the post still yields a result
            // built from it, with Success at its default of false.
            ApiResponse<TokenResponse> response = new ApiResponse<TokenResponse>();

            try
            {
                if (string.IsNullOrWhiteSpace(anEmailAddress))
                {
                    return BadArgumentResponse<Empty>(nameof(anEmailAddress), typeof(string), anEmailAddress);
                }
                if (string.IsNullOrWhiteSpace(aPassword))
                {
                    return BadArgumentResponse<Empty>(nameof(aPassword), typeof(string), aPassword);
                }

                // Any earlier access token is cleared before authenticating, so a failed login
                // leaves no bearer token in place; the refresh token is left as it is.
                InvalidateAccessToken();
                // Login is authorized with an anonymous client token, not a user token.
                AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

                if (authHeader == null)
                {
                    return NoAuthHeaderResponse<Empty>();
                }

                LoginUserInputModel request = new LoginUserInputModel
                {
                    Username = anEmailAddress,
                    Password = aPassword
                };

                response = await _webServiceHelper.MakeJsonPost<LoginUserInputModel, TokenResponse>(BaseAddress + "api/Users/Login", request, authHeader);

                // The token response is mapped to an ExpiringToken, whose IsExpired is what
                // GetAuthenticationHeader checks; the new refresh token is stored for
                // RefreshAccessToken.
                if (response.Success)
                {
                    AppDataService.AuthenticationAccessToken = _mapper.Map<ExpiringToken>(response.Data);
                    AppDataService.AuthenticationRefreshToken = response.Data.RefreshToken;
                    LoggerService.LogTrace("TOKEN saved");
                }

                // Login state follows the post result, so a failed login marks the user as logged
                // out.
                UserIsLoggedIn = response.Success;
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed; the caller then sees Success and
                // ErrorResponse from the last assigned response.
                LoggerService?.LogException(ex);
            }
            finally
            {
                // Releases only when the slot is taken, because releasing a full SemaphoreSlim(1,
                // 1) throws SemaphoreFullException.
                if(loginLogoutSemaphore.CurrentCount < 1)
                    loginLogoutSemaphore.Release();
            }
            // The token payload is dropped; the caller only gets success and error.
            return new ApiResponse<Empty> { Success = response.Success, ErrorResponse = response.ErrorResponse };
        }

        /// <summary>
        /// Use this method to register a user.
        /// </summary>
        /// <param name="anEmailAddress">User email</param>
        /// <param name="aPassword">User password.</param>
        public async Task<ApiResponse<Empty>> RegisterUser(string anEmailAddress, string aPassword, string privacyPolicyUrlThatUserAgreedOn)
        {
            // Validation happens before any network call; an empty or whitespace email or password
            // returns a bad-argument response without contacting the cloud.
            if (string.IsNullOrWhiteSpace(anEmailAddress))
            {
                return BadArgumentResponse<Empty>(nameof(anEmailAddress), typeof(string), anEmailAddress);
            }
            if (string.IsNullOrWhiteSpace(aPassword))
            {
                return BadArgumentResponse<Empty>(nameof(aPassword), typeof(string), aPassword);
            }

            // Any earlier access token is cleared before registering; the refresh token is kept.
            InvalidateAccessToken();
            AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

            if (authHeader == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            RegisterAccountInputModel request = new RegisterAccountInputModel()
            {
                Email = anEmailAddress,
                Password = aPassword
            };

            // A blank URL sends no privacy policy object; otherwise the policy is marked accepted
            // with that document URL.
            if (string.IsNullOrWhiteSpace(privacyPolicyUrlThatUserAgreedOn))
            {
                request.PrivacyPolicy = null;
            }
            else
            {
                request.PrivacyPolicy.Accepted = true;
                request.PrivacyPolicy.DocumentUrl = privacyPolicyUrlThatUserAgreedOn;
            }


            // Registration does not log the user in, and no tokens are stored from this call.
            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPost<RegisterAccountInputModel, Empty>(BaseAddress + "api/Users", request, authHeader);

            if (!response.Success)
            {
                // Failures are only logged here, whereas the user-token calls below pass them to
                // HandleErrorResponse.
                LoggerService?.LogError(response.ErrorResponse.Message);
            }
            return response;
        }

        /// <summary>
        /// Use this method to tell the cloud that a user has forgotten his password and might want to reset it.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public async Task<ApiResponse<Empty>> ResetPassword(string emailAddress, string locale)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return BadArgumentResponse<Empty>(nameof(emailAddress), typeof(string), emailAddress);
            }

            // Unlike Login and RegisterUser, the stored access token is left untouched.
            AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

            if (authHeader == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            ForgotPasswordInputModel request = new ForgotPasswordInputModel()
            {
                Email = emailAddress,
                Locale = locale
            };

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPost<ForgotPasswordInputModel, Empty>(BaseAddress + "api/Users/ForgotPassword", request, authHeader);

            if (!response.Success)
            {
                LoggerService?.LogError(response.ErrorResponse.Message);
            }

            // Returns a new object copying only success and error.
            return new ApiResponse<Empty>
            {
                Success = response.Success,
                ErrorResponse = response.ErrorResponse
            };
        }

        /// <summary>
        /// Use this method to properly delete a user.
        /// </summary>
        /// <param name="anEmailAddress">Identier for the user to be deleted.</param>
        /// <returns>Whether or not deleting the user succeeded.</returns>
        public async Task<ApiResponse<Empty>> DeleteUser(string anEmailAddress)
        {
            if (string.IsNullOrWhiteSpace(anEmailAddress))
            {
                return BadArgumentResponse<Empty>(nameof(anEmailAddress), typeof(string), anEmailAddress);
            }

            // Needs a user token; GetAuthenticationHeader may refresh it or, failing that, log out
            // and return null.
            AuthenticationHeaderValue header = await GetAuthenticationHeader();

            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonDelete(BaseAddress + "api/Users/" + anEmailAddress, header);
            
            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Use this method to validate the current token and get a new one if necessary.
        /// </summary>
        /// <returns></returns>
        public async Task<AuthenticationHeaderValue> GetAuthenticationHeader([CallerMemberName] string callerName = "")
        {
            // callerName is filled by the compiler with the calling member's name and used only in
            // trace logs. One lookup runs at a time: a waiting caller then reads the token the
            // previous one stored, so an expiry triggers one refresh rather than several.
            await authenticationHeaderSemaphore.WaitAsync().ConfigureAwait(true);

            // Read after taking the semaphore, so it reflects any refresh just finished by the
            // previous holder.
            ExpiringToken accessToken = AppDataService?.AuthenticationAccessToken;
            try
            {
                if (accessToken == null || accessToken.IsExpired)
                {
                    LoggerService?.LogTrace($"{nameof(CloudAuthorizationService)}.{nameof(GetAuthenticationHeader)}: TOKEN is invalid. Will try to refresh!");
                    accessToken = await RefreshAccessToken();
                }

                // When the refresh yields nothing, connectivity decides. With no internet or the
                // service down, the matching platform view is shown and null is returned without
                // logging out, so an offline user keeps the session. With the service available,
                // the refresh is tried once more. Any other status falls through with the token
                // still null.
                if (accessToken == null)
                {
                    CloudServiceStatus cloudServiceStatus = await _connectivity.GetCloudServiceStatus().ConfigureAwait(true);
                    switch (cloudServiceStatus)
                    {
                        case CloudServiceStatus.UnavailableWithNoInternet:
                            _platformService?.ShowOfflineView();
                            return null;

                        case CloudServiceStatus.UnavailableWithInternet:
                            _platformService?.ShowServiceUnavailableView();
                            return null;

                        case CloudServiceStatus.Available:
                            accessToken = await RefreshAccessToken();
                            break;
                    }
                }

                // Still null here means the refresh token was absent, rejected or the refresh
                // threw, since RefreshAccessToken returns null in all three cases.
                if (accessToken == null)
                {
                    LoggerService?.LogTrace($"{nameof(CloudAuthorizationService)}.{nameof(GetAuthenticationHeader)}('{callerName}'): TOKEN is still invalid -> Abort!");
                    // Captured before Logout clears the flag, so the event can tell listeners
                    // whether a session was ended.
                    bool userWasLoggedIn = UserIsLoggedIn;

                    if (UserIsLoggedIn)
                    {
                        LoggerService?.LogTrace($"{nameof(CloudAuthorizationService)}.{nameof(GetAuthenticationHeader)}('{callerName}'): TOKEN is still invalid and the user is logged in -> Kick him out!");
                        // Logout waits up to 7000 ms on the login/logout semaphore, which is
                        // separate from the header semaphore held here.
                        Logout();
                    }

                    // Raised whether or not the user was logged in; the flag tells listeners which
                    // case applies.
                    FireUnauthorizedResponse(userWasLoggedIn);
                    return null;
                }
                // A usable token implies a session, so the flag is set even if it was false, e.g.
                // after a restart with a stored refresh token.
                UserIsLoggedIn = true;
            }
            catch (System.Exception ex)
            {
                LoggerService?.LogException(ex);
            }
            finally
            {
                // Runs on every path, including the early returns in the switch, because those
                // returns sit inside the try.
                authenticationHeaderSemaphore.Release();
            }
            // If an exception is caught above, accessToken may still be null and null is returned.
            return accessToken == null ? null : new AuthenticationHeaderValue("Bearer", accessToken.TokenBase64);
        }

        /// <summary>
        /// Use this method to validate the current token and get a new one if necessary.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckAuthenticationHeader()
        {
            // Takes the same refresh path as GetAuthenticationHeader, but without the connectivity
            // check, logout or event; it only updates and returns the logged-in flag.
            await authenticationHeaderSemaphore.WaitAsync().ConfigureAwait(true);

            try
            {
                ExpiringToken accessToken = AppDataService.AuthenticationAccessToken;

                if (accessToken == null || accessToken.IsExpired)
                {
                    accessToken = await RefreshAccessToken();
                }

                LoggerService?.LogTrace($"{nameof(CloudAuthorizationService)}.{nameof(CheckAuthenticationHeader)}: TOKEN valid = {accessToken != null}");
                UserIsLoggedIn = accessToken != null;
            }
            catch (System.Exception ex)
            {
                LoggerService?.LogException(ex);
            }
            finally
            {
                authenticationHeaderSemaphore.Release();
            }
            // If an exception was caught, the flag keeps its earlier value and that value is
            // returned.
            return UserIsLoggedIn;
        }

        /// <summary>
        /// Use this method to refresh an access token based on the refreshtoken.
        /// </summary>
        public async Task<ExpiringToken> RefreshAccessToken()
        {
            // Has its own semaphore, so direct callers and the header methods never run two
            // refreshes at once.
            await refreshAccessTokenSemaphore.WaitAsync().ConfigureAwait(true);

            ExpiringToken accessToken = null;
            try
            {
                // The access token is cleared first; an exception later leaves it cleared and the
                // refresh token unchanged.
                InvalidateAccessToken();
                string refreshToken = AppDataService.AuthenticationRefreshToken;
            
                // Without a refresh token no request is made, and the access token is stored as
                // null; e.g. right after Logout this returns null.
                if (!string.IsNullOrWhiteSpace(refreshToken))
                {
                    RefreshTokenRequest request = new RefreshTokenRequest()
                    {
                        ClientId = _clientId,
                        ClientSecret = _clientSecret,
                        RefreshToken = refreshToken
                    };

                    // Posted with a null header, carrying client id, secret and refresh token in
                    // the body.
                    ApiResponse<TokenResponse> response = await _webServiceHelper.MakeJsonPost<RefreshTokenRequest, TokenResponse>
                        (BaseAddress + "api/Users/RefreshToken", request, null);

                    if (response.Success)
                    {
                        accessToken = _mapper.Map<ExpiringToken>(response.Data);
                        // The response carries a new refresh token, which replaces the stored one.
                        refreshToken = response.Data.RefreshToken;
                    }
                    else
                    {
                        LoggerService?.LogTrace($"{nameof(CloudAuthorizationService)}.{nameof(RefreshAccessToken)}: Access token could not be refreshed. Error = '{response.ErrorResponse.HttpStatusCode}', '{response.ErrorResponse.Code}, '{response.ErrorResponse.Message}'");
                        // A rejected refresh token is dropped, so GetAuthenticationHeader's retry
                        // finds nothing to send and the user must log in again.
                        refreshToken = null;
                    }
                }
                // Both tokens are written together after the call, whether it succeeded or failed.
                AppDataService.AuthenticationAccessToken = accessToken;
                AppDataService.AuthenticationRefreshToken = refreshToken;
            }
            catch (System.Exception ex)
            {
                LoggerService?.LogException(ex);
            }
            finally
            {
                refreshAccessTokenSemaphore.Release();
            }
            return accessToken;
        }

        /// <summary>
        /// Use this method to log a user out.
        /// </summary>
        public void Logout()
        {
            // Waits at most 7000 ms for the slot and carries on whether or not it was obtained,
            // since the returned bool is not checked.
            loginLogoutSemaphore.Wait(7000);
            try
            {
                // With both tokens cleared, the next header lookup has nothing to refresh and
                // fails.
                InvalidateAccessToken();
                InvalidateRefreshToken();

                UserIsLoggedIn = false;
            }
            catch (System.Exception ex)
            {
                LoggerService?.LogException(ex);
            }
            finally
            {
                if (loginLogoutSemaphore.CurrentCount < 1)
                    loginLogoutSemaphore.Release();
            }
        }

        /// <summary>
        /// Use this method to get account settings from the cloud.
        /// </summary>
        public async Task<ApiResponse<AccountPreferences>> GetAccountPreferences()
        {
            // User token required; a null header means the session is gone or the cloud is
            // unreachable, and a no-auth response is returned without a request.
            AuthenticationHeaderValue authHeader = await GetAuthenticationHeader();
            if (authHeader == null)
            {
                return NoAuthHeaderResponse<AccountPreferences>();

            }

            // The same v2 preferences path is used with PATCH in UpdateAccountPreferences.
            ApiResponse<AccountPreferences> response = await _webServiceHelper.MakeJsonGet<AccountPreferences>(BaseAddress + "api/v2/Preferences", authHeader);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }
            return response;
        }

        public async Task<ApiResponse<Empty>> UpdateAccountPreferences(AccountPreferences accountPreferences)
        {
            AuthenticationHeaderValue authHeader = await GetAuthenticationHeader();
            if (authHeader == null)
            {
                return NoAuthHeaderResponse<Empty>();

            }

            // The country code is upper-cased in place on the caller's object before sending, e.g.
            // "gb" becomes "GB"; a null code stays null.
            accountPreferences.CountryCode = accountPreferences.CountryCode?.ToUpperInvariant();
            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPatch<AccountPreferences>(BaseAddress + "api/v2/Preferences", accountPreferences, authHeader);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }
            return response;
        }

        public async Task<ApiResponse<Empty>> ChangePassword(string currentPassword, string newPassword, string newPasswordConfirmed)
        {
            AuthenticationHeaderValue authHeader = await GetAuthenticationHeader();
            if (authHeader == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // The passwords are sent as given; no emptiness or match check happens before the
            // request.
            ChangePasswordInputModel changePasswordInputModel = new ChangePasswordInputModel
            {
                CurrentPassword = currentPassword,
                NewPassword = newPassword,
                ConfirmNewPassword = newPasswordConfirmed,
            };

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPost<ChangePasswordInputModel, Empty>(BaseAddress + "api/Users/ChangePassword", changePasswordInputModel, authHeader);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }
            return response;
        }

        public async Task<ApiResponse<LegalDocumentModel>> GetLegalDocuments(string countryCode, string languageCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                return BadArgumentResponse<LegalDocumentModel>(nameof(countryCode), typeof(string), countryCode);
            }
            if (string.IsNullOrWhiteSpace(languageCode))
            {
                return BadArgumentResponse<LegalDocumentModel>(nameof(languageCode), typeof(string), languageCode);
            }

            // Legal documents are fetched with an anonymous client token, so they can be read
            // before login.
            AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

            if (authHeader == null)
            {
                return NoAuthHeaderResponse<LegalDocumentModel>();
            }

            // Country is upper-cased and language lower-cased in the path, e.g. ("de", "DE") gives
            // api/legalDocument/DE/de.
            ApiResponse<LegalDocumentModel> response = await _webServiceHelper.MakeJsonGet<LegalDocumentModel>(BaseAddress
                + "api/legalDocument/" + countryCode.ToUpperInvariant() + "/" + languageCode.ToLowerInvariant(), authHeader);

            if (!response.Success)
            {
                LoggerService?.LogError(response.ErrorResponse.Message);  
            }

            return response;
        }

        public async Task<ApiResponse<CountryList<Country>>> GetCountries()
        {
            AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

            if (authHeader == null)
            {
                return NoAuthHeaderResponse<CountryList<Country>>();
            }

            // Fetched as the cloud CloudCountry model, then mapped to the app's Country list.
            ApiResponse<CountryList<CloudCountry>> response = await _webServiceHelper.MakeJsonGet<CountryList<CloudCountry>>(BaseAddress + "api/supportedcountries", authHeader);

            if (!response.Success)
            {
                // Failures are reported with the error response, with Data mapped from whatever
                // came back in response.Data.
                HandleErrorResponse(response.ErrorResponse);
            }

            return new ApiResponse<CountryList<Country>>
            { 
                Success = response.Success,
                ErrorResponse = response.ErrorResponse,
                Data = _mapper.Map<CountryList<Country>>(response.Data)
            };
        }

        public async Task<ApiResponse<WebShopResponseModel>> GetWebShopUrls(string brandName, string countryCode, string[] pncIds)
        {
            if(string.IsNullOrWhiteSpace(brandName))
            {
                return BadArgumentResponse<WebShopResponseModel>(nameof(brandName), typeof(string), brandName);
            }
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                return BadArgumentResponse<WebShopResponseModel>(nameof(countryCode), typeof(string), countryCode);
            }

            AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

            if (authHeader == null)
            {
                return NoAuthHeaderResponse<WebShopResponseModel>();
            }

            List<WebShopDeviceDto> webShopDtos = new List<WebShopDeviceDto>();
            // Each id becomes one device entry in input order; an empty array sends an empty list.
            foreach (string pncId in pncIds)
            {
                webShopDtos.Add(new WebShopDeviceDto() { PncId = pncId });
            }

            WebShopRequestModel request = new WebShopRequestModel
            {
                WebShopDeviceQueryDTOs = webShopDtos
            };

            // Brand and country go into the path as given, unlike GetLegalDocuments, which changes
            // their case.
            ApiResponse<WebShopResponseModel> response = await _webServiceHelper.MakeJsonPost<
                WebShopRequestModel, WebShopResponseModel>(BaseAddress + "api/webShop/" + brandName + "/" + countryCode, request, authHeader);

            if (!response.Success)
            {
                LoggerService?.LogError(response.ErrorResponse.Message);
            }

            return response;
        }

        public async Task<ApiResponse<UserManualResponseModel>> GetUserManualUrl(ApplianceID pncId, string countryCode)
        {
            // A default ApplianceID counts as missing.
            if (pncId == default(ApplianceID))
            {
                return BadArgumentResponse<UserManualResponseModel>(nameof(pncId), typeof(ApplianceID), pncId);
            }
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                return BadArgumentResponse<UserManualResponseModel>(nameof(countryCode), typeof(string), countryCode);
            }

            AuthenticationHeaderValue authHeader = await GetClientAuthenticationHeader();

            if (authHeader == null)
            {
                return NoAuthHeaderResponse<UserManualResponseModel>();
            }

            // The id enters the path through its string form from interpolation.
            ApiResponse<UserManualResponseModel> response = await _webServiceHelper.MakeJsonGet<UserManualResponseModel>(
                $"{BaseAddress}api/v1/UserManual/{countryCode}/{pncId}", authHeader);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }
        #endregion ICloudAuthorizationService implementation

        #region Private methdos

        /// <summary>
        /// Handler for when access token invalidate is requested.
        /// </summary>
        /// <param name="sender">The emitter of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void InvalidateAccessTokenRequested(object sender, EventArgs e)
        {
            // Clears the token so the lookup below must refresh rather than reuse it. The started
            // task is discarded; GetAuthenticationHeader catches its own exceptions, and the call
            // serves only to refresh tokens or to log out and raise the unauthorized event.
            InvalidateAccessToken();
            // Fire and forget.
            _ = GetAuthenticationHeader();
        }

        /// <summary>
        /// Remove access token.
        /// </summary>
        private void InvalidateAccessToken()
        {
            AppDataService.AuthenticationAccessToken = null;
        }

        /// <summary>
        /// Remove refresh token
        /// </summary>
        private void InvalidateRefreshToken()
        {
            AppDataService.AuthenticationRefreshToken = null;
        }

        /// <summary>
        /// Use this method to ask the cloud for a key-secret token that is needed
        /// to get a valid authentication header.
        /// </summary>
        /// <returns></returns>
        private async Task<AuthenticationHeaderValue> GetClientAuthenticationHeader()
        {
            // A client token is fetched on every call with nothing cached, so each anonymous call
            // makes two requests.
            ClientIdRequest clientIdRequest = new ClientIdRequest
            {
                ClientSecret = _clientSecret,
            };

            // The client id goes in the path and the secret in the body, with no authorization
            // header; e.g. id abc posts to api/Clients/abc.
            ApiResponse<TokenResponse> response = await _webServiceHelper.MakeJsonPost<ClientIdRequest, TokenResponse>(
                BaseAddress + "api/Clients/" + _clientId, clientIdRequest, null);

            if (response.Success)
            {
                return new AuthenticationHeaderValue("Bearer", response.Data.TokenBase64);
            }

            // Any failure yields null, which callers turn into a no-auth-header response; the
            // error detail is not passed on.
            return null;
        }

        #endregion Private methdos

        #region Variables

        private readonly string _clientSecret;
        private readonly string _clientId;
        /// <summary>
        /// Used only in the constructor for boot settings; methods use the inherited AppDataService
        /// instead.
        /// </summary>
        private readonly IAppDataService _appDataService;
        private readonly IWebServiceHelper _webServiceHelper;
        private readonly IConnectivityWrapper _connectivity;
        private readonly IPlatformService _platformService;

        /// <summary>
        /// Each semaphore allows one holder. GetAuthenticationHeader and CheckAuthenticationHeader
        /// hold the header semaphore while RefreshAccessToken takes the refresh one, and
        /// GetAuthenticationHeader may call Logout, which takes the login/logout one. The header
        /// semaphore is always taken first.
        /// </summary>
        private readonly SemaphoreSlim loginLogoutSemaphore = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim authenticationHeaderSemaphore = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim refreshAccessTokenSemaphore = new SemaphoreSlim(1, 1);
        private readonly IMapper _mapper;
        #endregion Variables

        #region ICloudAuthorizationService properties

        /// <summary>
        /// Set by Login, GetAuthenticationHeader, CheckAuthenticationHeader and Logout;
        /// RefreshAccessToken does not touch it.
        /// </summary>
        public bool UserIsLoggedIn { get; private set; }

        #endregion ICloudAuthorizationService properties
    }
}
