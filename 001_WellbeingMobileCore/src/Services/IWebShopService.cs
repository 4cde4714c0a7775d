/*
 * Exposes web shop data and an awaitable fetch of web shop URLs. A single URL is looked up by
 * type, with pncId optional and empty by default.
 */
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.Services
{
    public interface IWebShopService
    {
        WellbeingMobile.Core.Models.Cloud.Authorization.WebShopResponseModel WebShop { get; }

        System.Threading.Tasks.Task FetchWebShopUrls();
        string GetWebShopUrl(WebShopUrlType urlType, string pncId = "");
    }
}
