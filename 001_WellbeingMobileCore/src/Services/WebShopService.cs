/*
 * Fetches web shop links from the cloud for the user's appliances and returns them by link type
 * and product number. FetchWebShopUrls must run first. It sends the brand, the user's country code
 * and every appliance's item id, and on success it replaces the cached WebShop model that
 * GetWebShopUrl reads. Before that, or after a failed fetch, lookups use the previous model, which
 * starts as a freshly constructed one.
 */
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.Services
{
    public class WebShopService : IWebShopService
    {
        /// <summary>
        /// Bundles a link type with a product number so the two can be passed on as one value.
        /// </summary>
        public class WebShopParameter
        {
            public WebShopUrlType UrlType { get; set; }
            public string PncId { get; set; }
        }

        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IApplianceStateService _applianceStateService;
        private readonly IAppDataService _appDataService;

        public WebShopService(ICloudAuthorizationService cloudAuthorizationService, IApplianceStateService applianceStateService, IAppDataService appDataService)
        {
            _cloudAuthorizationService = cloudAuthorizationService;
            _applianceStateService = applianceStateService;
            _appDataService = appDataService;
        }

        public virtual WebShopResponseModel WebShop { get; private set; } = new WebShopResponseModel();

        public async Task FetchWebShopUrls()
        {
            // Item ids are sent as strings. GetWebShopUrl later compares its pncId argument with
            // the PncId of each device that comes back.
            var pncIds = _applianceStateService.Appliances.Select(a => a.ItemId.ToString()).ToArray();

            var response = await _cloudAuthorizationService.GetWebShopUrls(_appDataService.BootSettings.Brand.ToString(), _appDataService.UserCountryCode, pncIds);

            // On failure nothing changes, so links from an earlier successful fetch stay in use.
            if (response.Success)
            {
                WebShop = response.Data;
            }
        }

        public string GetWebShopUrl(WebShopUrlType urlType, string pncId = "")
        {
            // The profile link belongs to the user, so it ignores pncId, and a null link comes
            // back as an empty string.
            if (urlType == WebShopUrlType.Profile)
                return WebShop.ProfileUrl ?? "";

            // SingleOrDefault throws if two devices share the same PncId, and it yields null when
            // none matches or the device list is null.
            var webShopDevice = WebShop?.WebShopDeviceSyncDTOs?.SingleOrDefault(a => a.PncId == pncId);

            if (webShopDevice != null)
            {
                // Link types not listed here fall through to the empty string below. A listed type
                // returns the stored URL as it is, even if that URL is null.
                switch (urlType)
                {
                    case WebShopUrlType.DeviceInfo:
                        return webShopDevice.DeviceInfoURL;
                    case WebShopUrlType.Notification:
                        return webShopDevice.NotificationURL;
                    case WebShopUrlType.PushView:
                        return webShopDevice.PushViewURL;
                    case WebShopUrlType.FilterExtendedView:
                        return webShopDevice.FilterExtendedViewURL;
                    case WebShopUrlType.FilterLow:
                        return webShopDevice.Filter_5_FeedURL;
                    case WebShopUrlType.FilterEmpty:
                        return webShopDevice.Filter_0_FeedURL;
                }
            }

            //Device might have been added new to webshop (faster than our cloud request)
            //or it's a virtual device without PncId
            return "";
        }
    }
}
