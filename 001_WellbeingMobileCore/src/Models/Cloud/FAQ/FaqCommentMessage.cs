/*
 * Request body carrying the text of one comment message.
 */
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.FAQ
{
    public class FaqCommentMessage : IRequestData
    {
        public string Message { get; set; }
    }
}
