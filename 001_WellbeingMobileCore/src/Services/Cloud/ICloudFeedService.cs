using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Feed;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// News feed for a country and language; when no arguments are given, the US and English
    /// defaults apply.
    /// </summary>
    public interface ICloudFeedService
    {
        /// <summary>
        /// Returns a feed from the Cloud.
        /// </summary>
        /// <param name="countryCode">The country code. Default ist 'US'.</param>
        /// <param name="languageCode">The language code. Default ist 'en'.</param>
        /// <returns>The list of FeedItems.</returns>
        Task<ApiResponse<FeedItems>> GetFeed(string countryCode = "US", string languageCode = "en");
    }
}
