/*
 * Async JSON HTTP contract. Each verb method returns an ApiResponse wrapping a typed body. Request
 * bodies must be classes implementing IRequestData, and response types must be classes
 * implementing IResponseData. A converter registration method and an error event complete it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Common.Helpers
{
    public interface IWebServiceHelper
    {
        event EventHandler<EventArgs> OnErrorOccurred;

        void RegisterJsonConverters(IList<JsonConverter> someConverters);

        /// <summary>
        /// There are two GET overloads: this one takes a base URL and a path separately, and the
        /// next takes one full URL. isZipped defaults to false in both.
        /// </summary>
        Task<ApiResponse<TResponse>> MakeJsonGet<TResponse>(string aBaseUrl, string aPath, AuthenticationHeaderValue anAuthHeader, bool isZipped = false)
            where TResponse : class, IResponseData;

        Task<ApiResponse<TResponse>> MakeJsonGet<TResponse>(string aUrl, AuthenticationHeaderValue anAuthHeader, bool isZipped = false)
            where TResponse : class, IResponseData;

        Task<ApiResponse<TResponse>> MakeJsonPost<TContent, TResponse>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader)
            where TContent : class, IRequestData
            where TResponse : class, IResponseData;

        Task<ApiResponse<TResponse>> MakeJsonPutWithResult<TContent, TResponse>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader)
            where TContent : class, IRequestData
            where TResponse : class, IResponseData;

        /// <summary>
        /// Put, Delete and Patch come in pairs. The WithResult form returns a typed body, and the
        /// plain form returns ApiResponse&lt;Empty&gt; when no body is wanted.
        /// </summary>
        Task<ApiResponse<Empty>> MakeJsonPut<TContent>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader)
            where TContent : class, IRequestData;

        Task<ApiResponse<TResponse>> MakeJsonDeleteWithResult<TResponse>(string aUrl, AuthenticationHeaderValue anAuthHeader)
            where TResponse : class, IResponseData;

        /// <summary>
        /// It takes neither a content type nor a response type, so it has no generic parameters.
        /// </summary>
        Task<ApiResponse<Empty>> MakeJsonDelete(string url, AuthenticationHeaderValue anAuthHeader);

        Task<ApiResponse<TResponse>> MakeJsonPatchWithResult<TContent, TResponse>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader)
            where TContent : class, IRequestData
            where TResponse : class, IResponseData;

        Task<ApiResponse<Empty>> MakeJsonPatch<TContent>(string aUrl, TContent aContent, AuthenticationHeaderValue anAuthHeader)
            where TContent : class, IRequestData;
    }
}
