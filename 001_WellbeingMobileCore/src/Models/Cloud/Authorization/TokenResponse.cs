/*
 * Token data read from a response: an access token, its lifetime value and a refresh token.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class TokenResponse : IResponseData
    {
        /// <summary>
        /// The JSON field AccessToken binds to TokenBase64.
        /// </summary>
        [JsonProperty(PropertyName = "AccessToken")]
        public string TokenBase64 { get; set; }

        public int ExpiresIn { get; set; }

        public string RefreshToken { get; set; }
    }
}
