/*
 * Response data that carries a single link for the user manual.
 */
using WellbeingMobile.Core.Common.Constants;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class UserManualResponseModel : IResponseData
    {
        public string Url { get; set; }
    }
}
