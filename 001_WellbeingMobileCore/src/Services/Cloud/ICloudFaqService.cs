using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.FAQ;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// FAQ content with feedback; questionId values passed to LikeAnswer and CommentAnswer identify
    /// FAQ questions.
    /// </summary>
    public interface ICloudFaqService
    {
        /// <summary>
        /// Returns a FAQ from the Cloud.
        /// </summary>
        /// <param name="countryCode">The country code. Default ist 'US'.</param>
        /// <param name="languageCode">The language code. Default ist 'en'.</param>
        /// <returns>The list of FAQs.</returns>
        Task<ApiResponse<Faq>> GetFaq(string countryCode = "US", string languageCode = "en");

        /// <summary>
        /// Likes the answer of an question.
        /// </summary>
        /// <returns>The answer.</returns>
        /// <param name="questionId">The question Id.</param>
        Task<ApiResponse<Empty>> LikeAnswer(int questionId);

        /// <summary>
        /// Comments the answer of an question.
        /// </summary>
        /// <returns>The answer.</returns>
        /// <param name="questionId">The question Id.</param>
        /// <param name="comment">The comment for the answer.</param>
        Task<ApiResponse<Empty>> CommentAnswer(int questionId, string comment);
    }
}
