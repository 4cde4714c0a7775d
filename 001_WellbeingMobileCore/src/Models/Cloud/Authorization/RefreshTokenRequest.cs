/*
 * Request body pairing a refresh token with the client id and client secret.
 */
namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class RefreshTokenRequest : IRequestData
    {
        public string RefreshToken { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }
    }
}
