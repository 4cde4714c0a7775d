/*
 * Sends JSON HTTP requests through one HttpClient and returns transport and HTTP failures as an
 * ApiResponse rather than as exceptions. Each public Make* method serializes its body with the
 * shared serializer settings and sends it through a private MakeHttp* helper. That helper turns
 * caught exceptions into a synthetic response message with a status such as 408, 403 or 500 and
 * keeps the error text. The result then goes to DecodeResponse for a success status or to
 * DecodeError otherwise. DecodeError prefers an ErrorResponse read from the body, falls back to
 * one built from the status code, and raises OnErrorOccurred.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.Common.Helpers
{
    public class WebServiceHelper : IWebServiceHelper
    {
        /// <summary>
        /// Applied only to a client that the first constructor creates; an injected client keeps
        /// its own timeout.
        /// </summary>
        const int RequestTimeoutInMilliseconds = 10000;
        const string ContentType = "application/json";

        /// <summary>
        /// Shared by every serialization and deserialization in this class and changed in place by
        /// RegisterJsonConverters, so registered converters affect all later calls.
        /// </summary>
        readonly JsonSerializerSettings _JsonSettings;
        readonly HttpClient _client;
        readonly ILoggerService _loggerService;
        readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Raised by DecodeError on each error path, with null event args.
        /// </summary>
        public event EventHandler<EventArgs> OnErrorOccurred;

        /// <summary>
        /// Creates and configures its own client, so the Accept, timeout and cache headers below
        /// apply to every request it sends.
        /// </summary>
        public WebServiceHelper(ILoggerService loggerService, IAnalyticsService analyticsService)
        {
            _loggerService = loggerService;
            _analyticsService = analyticsService;

            // NullValueHandling.Ignore leaves null properties out of request bodies, and the
            // invariant-culture converter formats and parses dates the same way whatever the
            // device culture.
            _JsonSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateParseHandling = DateParseHandling.DateTime,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Converters = { new IsoDateTimeInvariantCultureConverter() }, // Fix for inconsistent ".fff" between iOS and Android.
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Ignore,
            };

            _client = new HttpClient();
            SetupHttpClient();
        }

        /// <summary>
        /// The injected client is used as given, with no call to SetupHttpClient, so its Accept
        /// header, timeout and cache headers stay as the caller set them.
        /// </summary>
        public WebServiceHelper(HttpClient httpClient, ILoggerService loggerService, IAnalyticsService analyticsService)
        {
            _loggerService = loggerService;
            _analyticsService = analyticsService;

            _JsonSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateParseHandling = DateParseHandling.DateTime,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Converters = { new IsoDateTimeInvariantCultureConverter() }, // Fix for inconsistent ".fff" between iOS and Android.
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Ignore,
            };

            _client = httpClient;
        }

        /// <summary>
        /// A converter is skipped if one of the exact same runtime type is already present; a
        /// subclass counts as a different type. New converters are appended, and Json.NET uses the
        /// first converter that can handle a type.
        /// </summary>
        public void RegisterJsonConverters(IList<JsonConverter> someConverters)
        {
            foreach (JsonConverter converter in someConverters)
            {
                if (!_JsonSettings.Converters.Any(x => x.GetType() == converter.GetType()))
                {
                    _JsonSettings.Converters.Add(converter);
                }
            }
        }

        public async Task<ApiResponse<TResponse>> MakeJsonGet<TResponse>(string aBaseUrl, string aPath, AuthenticationHeaderValue anAuthHeader, bool isZipped = false) where TResponse : class, IResponseData
        {
            // Find ? to make sure GET params encoded.
            string[] splitPath = aPath.Split('?');
            // Setting Path replaces the base URL's path instead of appending to it.
            var fullUrl = new UriBuilder(aBaseUrl)
            {
                Path = splitPath[0]
            };
            if (splitPath.Length > 1)
            {
                fullUrl.Query = splitPath[1];
            }

            return await MakeJsonGet<TResponse>(fullUrl.ToString(), anAuthHeader, isZipped);
        }

        /// <summary>
        /// The Authorization header goes with the request, not on the shared client.
        /// </summary>
        public async Task<ApiResponse<TResponse>> MakeJsonGet<TResponse>(string aUrl, AuthenticationHeaderValue anAuthHeader, bool isZipped = false) where TResponse : class, IResponseData
        {
            HttpResponseMessage response;
            try
            {
                DateTime startTime = DateTime.Now;
                _loggerService?.LogTrace("GET: '" + aUrl + "'");
                // The header is set on each request, not on the shared client, so concurrent calls
                // with different credentials do not interfere; a null header sends no
                // Authorization.
                response = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Get, aUrl) { Headers = { Authorization = anAuthHeader } });
                // Timing is recorded only when SendAsync returns; failed sends are logged but not
                // timed.
                _analyticsService?.TrackTimestamp("API", "GET: '" + aUrl + "'", (DateTime.Now - startTime));
            }
            catch (TaskCanceledException e)
            {
                _loggerService.LogException(e);
                // The synthetic message has no JSON body, so DecodeError ends up building the
                // ErrorResponse from the status code and e.Message.
                return await DecodeError<TResponse>(new HttpResponseMessage(HttpStatusCode.RequestTimeout), e.Message);
            }
            catch (IOException e)
            {
                _loggerService.LogException(e);
                return await DecodeError<TResponse>(new HttpResponseMessage(HttpStatusCode.RequestTimeout), e.Message);
            }
            catch (WebException e)
            {
                _loggerService.LogException(e);
                return await DecodeError<TResponse>(new HttpResponseMessage(HttpStatusCode.Forbidden), e.Message);
            }
            catch (HttpRequestException e)
            {
                _loggerService.LogException(e);
                return await DecodeError<TResponse>(new HttpResponseMessage(HttpStatusCode.Forbidden), e.Message);
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
                return await DecodeError<TResponse>(new HttpResponseMessage(HttpStatusCode.InternalServerError), e.Message);
            }

            // The response status is checked inside DecodeResponse, so non-2xx replies still go to
            // DecodeError from there.
            return await DecodeResponse<TResponse>(response, isZipped);
        }

        public async Task<ApiResponse<TResponse>> MakeJsonPost<TContent, TResponse>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader) where TContent : class, IRequestData where TResponse : class, IResponseData
        {
            // Serialization runs outside any try, so a serializer exception reaches the caller
            // instead of becoming an ApiResponse.
            string stringValue = JsonConvert.SerializeObject(aContent, _JsonSettings);
            HttpResponse response = await MakeHttpPost(aUrl, stringValue, anAuthHeader, ContentType);

            if (!response.Success)
            {
                // A failed send carries a synthetic message and the exception text, so DecodeError
                // gets the real error text.
                return await DecodeError<TResponse>(response.ResponseMessage, response.ErrorMessage);
            }

            // Only GET responses can be unzipped; other verbs always read plain text.
            return await DecodeResponse<TResponse>(response.ResponseMessage, false);
        }

        public async Task<ApiResponse<TResponse>> MakeJsonPutWithResult<TContent, TResponse>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader) where TContent : class, IRequestData where TResponse : class, IResponseData
        {
            string stringValue = JsonConvert.SerializeObject(aContent, _JsonSettings);
            HttpResponse response = await MakeHttpPut(aUrl, stringValue, anAuthHeader, ContentType);

            if (!response.Success)
            {
                return await DecodeError<TResponse>(response.ResponseMessage, response.ErrorMessage);
            }

            return await DecodeResponse<TResponse>(response.ResponseMessage, false);
        }

        /// <summary>
        /// On success the response body is never read; only Success is set.
        /// </summary>
        public async Task<ApiResponse<Empty>> MakeJsonPut<TContent>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader) where TContent : class, IRequestData
        {
            string stringValue = JsonConvert.SerializeObject(aContent, _JsonSettings);
            HttpResponse response = await MakeHttpPut(aUrl, stringValue, anAuthHeader, ContentType);

            if (!response.Success)
            {
                return await DecodeError<Empty>(response.ResponseMessage, response.ErrorMessage);
            }

            return new ApiResponse<Empty>() { Success = true };
        }

        public async Task<ApiResponse<TResponse>> MakeJsonDeleteWithResult<TResponse>(string aUrl, AuthenticationHeaderValue anAuthHeader) where TResponse : class, IResponseData
        {
            HttpResponse response = await MakeHttpDelete(aUrl, anAuthHeader);
            if (!response.Success)
            {
                return await DecodeError<TResponse>(response.ResponseMessage, response.ErrorMessage);
            }

            return await DecodeResponse<TResponse>(response.ResponseMessage, false);
        }

        /// <summary>
        /// Same flow as MakeJsonDeleteWithResult, but returns a bare success without decoding the
        /// body.
        /// </summary>
        public async Task<ApiResponse<Empty>> MakeJsonDelete(string aUrl, AuthenticationHeaderValue anAuthHeader)
        {
            HttpResponse response = await MakeHttpDelete(aUrl, anAuthHeader);

            if (!response.Success)
            {
                return await DecodeError<Empty>(response.ResponseMessage, response.ErrorMessage);
            }

            return new ApiResponse<Empty>() { Success = true };
        }

        public async Task<ApiResponse<TResponse>> MakeJsonPatchWithResult<TContent, TResponse>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader) where TContent : class, IRequestData where TResponse : class, IResponseData
        {
            string stringValue = JsonConvert.SerializeObject(aContent, _JsonSettings);
            HttpResponse response = await MakeHttpPatch(aUrl, stringValue, anAuthHeader, ContentType);

            if (!response.Success)
            {
                return await DecodeError<TResponse>(response.ResponseMessage, response.ErrorMessage);
            }

            return await DecodeResponse<TResponse>(response.ResponseMessage, false);
        }

        public async Task<ApiResponse<Empty>> MakeJsonPatch<TContent>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader) where TContent : class, IRequestData
        {
            string stringValue = JsonConvert.SerializeObject(aContent, _JsonSettings);
            HttpResponse response = await MakeHttpPatch(aUrl, stringValue, anAuthHeader, ContentType);

            if (!response.Success)
            {
                return await DecodeError<Empty>(response.ResponseMessage, response.ErrorMessage);
            }

            return new ApiResponse<Empty>() { Success = true };
        }

        /// <summary>
        /// Clear() also removes any Authorization header; each request carries its own.
        /// </summary>
        private void SetupHttpClient()
        {
            // Clear() also removes any Authorization header, since each request sets its own. This
            // must run before the first request, because HttpClient rejects Timeout changes after
            // it has sent one.
            if (_client != null)
            {
                _client.DefaultRequestHeaders.Clear();
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(ContentType));
                _client.Timeout = TimeSpan.FromMilliseconds(RequestTimeoutInMilliseconds);
                // Sent on every request so that intermediate caches do not store or reuse API
                // replies.
                _client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue
                {
                    NoCache = true,
                    NoStore = true,
                    Private = true,
                };
            }
        }

        /// <summary>
        /// Returns an HttpResponse that holds either the real reply or a synthetic message with
        /// ErrorMessage set; callers pass it on to DecodeError or DecodeResponse.
        /// </summary>
        private async Task<HttpResponse> MakeHttpPost(string aUrl, string aContent, AuthenticationHeaderValue anAuthHeader, string aContentType)
        {
            var responseResult = new HttpResponse();
            try
            {
                var content = new StringContent(aContent, Encoding.UTF8, aContentType);

                DateTime startTime = DateTime.Now;
                // The full request body is written to the trace log.
                _loggerService?.LogTrace("POST: " + aUrl + ", data: " + aContent);
                responseResult.ResponseMessage = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Post, aUrl) { Content = content, Headers = { Authorization = anAuthHeader } });
                _analyticsService?.TrackTimestamp("API", "POST: " + aUrl, (DateTime.Now - startTime));
            }
            catch (TaskCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (IOException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (WebException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (HttpRequestException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.InternalServerError);
                responseResult.ErrorMessage = e.Message;
            }

            return responseResult;
        }

        private async Task<HttpResponse> MakeHttpPut(string aUrl, string aContent, AuthenticationHeaderValue anAuthHeader, string aContentType)
        {
            var responseResult = new HttpResponse();
            try
            {
                // Stringify our data to put it as the body of the PUT. Use the content type anyway.
                StringContent content = new StringContent(aContent, Encoding.UTF8, aContentType);
                // A blank body sends the request with no content at all, so no Content-Type header
                // goes out.
                if (string.IsNullOrWhiteSpace(aContent))
                {
                    content = null;
                }
                
                DateTime startTime = DateTime.Now;
                _loggerService?.LogTrace("PUT: " + aUrl + ", data: " + aContent);
                responseResult.ResponseMessage = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Put, aUrl) { Content = content, Headers = { Authorization = anAuthHeader } });
                _analyticsService?.TrackTimestamp("API", "PUT: " + aUrl, (DateTime.Now - startTime));
            }
            catch (TaskCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (OperationCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (HttpRequestException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (WebException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }

            return responseResult;
        }

        /// <summary>
        /// Follows the same exception-to-status mapping as MakeHttpPut, without a body.
        /// </summary>
        private async Task<HttpResponse> MakeHttpDelete(string aUrl, AuthenticationHeaderValue anAuthHeader)
        {
            var responseResult = new HttpResponse();
            try
            {
                DateTime startTime = DateTime.Now;
                _loggerService?.LogTrace("DELETE: " + aUrl);
                responseResult.ResponseMessage = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Delete, aUrl) { Headers = { Authorization = anAuthHeader } });
                _analyticsService?.TrackTimestamp("API", "DELETE: " + aUrl, (DateTime.Now - startTime));
            }
            catch (TaskCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (OperationCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (HttpRequestException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (WebException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }

            return responseResult;
        }

        private async Task<HttpResponse> MakeHttpPatch(string aUrl, string aContent, AuthenticationHeaderValue anAuthHeader, string aContentType)
        {
            var responseResult = new HttpResponse();
            try
            {
                // The content is built only for a non-blank body; otherwise the PATCH goes out
                // with no content.
                StringContent content = null;
                if (!string.IsNullOrWhiteSpace(aContent))
                {
                    content = new StringContent(aContent, Encoding.UTF8, aContentType);
                }

                DateTime startTime = DateTime.Now;
                _loggerService?.LogTrace("PATCH: " + aUrl + ", data: " + aContent);
                // Built from the method string, since the request needs an HttpMethod instance for
                // PATCH.
                var method = new HttpMethod("PATCH");
                var request = new HttpRequestMessage(method, aUrl)
                {
                    Content = content,
                    Headers = { Authorization = anAuthHeader }
                };
                responseResult.ResponseMessage = await _client.SendAsync(request);
                _analyticsService?.TrackTimestamp("API", "PATCH: " + aUrl, (DateTime.Now - startTime));
            }
            catch (TaskCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (OperationCanceledException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                responseResult.ErrorMessage = e.Message;
            }
            catch (HttpRequestException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (WebException e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
                responseResult.ResponseMessage = new HttpResponseMessage(HttpStatusCode.Forbidden);
                responseResult.ErrorMessage = e.Message;
            }

            return responseResult;
        }

        /// <summary>
        /// Turns a reply into an ApiResponse. A missing reply becomes 501, a non-2xx status goes to
        /// DecodeError, a blank 2xx body gives Success with null Data, and any read or parse
        /// failure becomes 500.
        /// </summary>
        private async Task<ApiResponse<T>> DecodeResponse<T>(HttpResponseMessage response, bool isZipped) where T : class, IResponseData
        {
            if (response == null)
            {
                _loggerService?.LogTrace("DecodeResponse: Response missing. Reason unknown.");
                return await DecodeError<T>(new HttpResponseMessage(System.Net.HttpStatusCode.NotImplemented), "Response missing. Reason unknown.");
            }

            var cloudResponse = new ApiResponse<T>();

            try
            {
                // Only check for errors that are not 200 OK
                if (!response.IsSuccessStatusCode)
                {
                    // The real reply is passed on with an empty message, so DecodeError can read
                    // the server's own JSON error body.
                    return await DecodeError<T>(response, string.Empty);
                }

                string responseString;
                if (isZipped)
                {
                    // A zipped reply is read as raw bytes and turned into text by Helper.UnzipText
                    // before it is logged and parsed.
                    byte[] responseBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(true);
                    responseString = await Helper.UnzipText(responseBytes).ConfigureAwait(true);
                }
                else
                {
                    responseString = await response.Content.ReadAsStringAsync();
                }

                // The whole response text is written to the trace log.
                _loggerService?.LogTrace($"API Response: {response.StatusCode}, '{responseString}'");

                // Success, but no data.
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    // For example, a 204 or an empty 200 body yields Success true with Data left
                    // null.
                    return new ApiResponse<T>() { Success = true };
                }

                // Success, with data.
                cloudResponse.Data = typeof(T) == typeof(string) ? responseString as T : JsonConvert.DeserializeObject<T>(responseString, _JsonSettings);
                cloudResponse.Success = true;
            }
            catch (Exception ex)
            {
                // This also catches malformed JSON, which is reported as a 500 carrying the
                // parser's message rather than the server's status.
                _loggerService.LogException(ex);
                return await DecodeError<T>(new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError), ex.Message);
            }

            return cloudResponse;
        }

        /// <summary>
        /// Builds a failed ApiResponse. If the body deserializes to a non-null ErrorResponse, that
        /// object is kept and given the HTTP status. Otherwise an ErrorResponse is built from the
        /// status code and errorMessage. OnErrorOccurred is raised on both paths.
        /// </summary>
        private async Task<ApiResponse<T>> DecodeError<T>(HttpResponseMessage response, string errorMessage) where T : class, IResponseData
        {
            try
            {
                // The numeric status is logged next to its name, for example NotFound (404).
                _loggerService?.LogError($"API Error: {response.StatusCode} ({(int) response.StatusCode}), '{errorMessage}', '{response.RequestMessage?.RequestUri}'");
                
                var responseString = await response.Content.ReadAsStringAsync();
                // An empty body or the literal null yields null here, which selects the fallback
                // ErrorResponse below.
                var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(responseString, _JsonSettings);
                if (errorResponse != null)
                {
                    // The HTTP status overwrites whatever the body held for that property, so
                    // callers always see the transport status.
                    errorResponse.HttpStatusCode = response.StatusCode;
                }

                OnErrorOccurred?.Invoke(this, null);
                return new ApiResponse<T>
                {
                    Success = false,
                    ErrorResponse = errorResponse ?? new ErrorResponse
                    {
                        HttpStatusCode = response.StatusCode,
                        Code = (int)response.StatusCode,
                        Message = errorMessage,
                    }
                };
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex);
                OnErrorOccurred?.Invoke(this, null);
                return new ApiResponse<T>
                {
                    Success = false,
                    ErrorResponse = new ErrorResponse
                    {
                        HttpStatusCode = response.StatusCode,
                        Code = (int) response.StatusCode,
                        Message = errorMessage,
                    }
                };
            }
        }
    }

    /// <summary>
    /// Json.NET's ISO date converter with its Culture fixed to InvariantCulture, so date text does
    /// not depend on the device's regional settings.
    /// </summary>
    public class IsoDateTimeInvariantCultureConverter : Newtonsoft.Json.Converters.IsoDateTimeConverter
    {
        public IsoDateTimeInvariantCultureConverter()
        {
            Culture = System.Globalization.CultureInfo.InvariantCulture;
        }
    }
}
