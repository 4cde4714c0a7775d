/*
 * Web response with an added Success flag; T must be a reference type implementing IResponseData.
 */
namespace WellbeingMobile.Core.Models.Cloud
{
    public class ApiResponse<T> : WebResponse<T> where T : class, IResponseData
    {
        public bool Success { get; set; }
    }
}
