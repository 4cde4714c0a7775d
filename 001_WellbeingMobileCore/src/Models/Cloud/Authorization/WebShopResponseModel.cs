/*
 * Response body that returns a profile link and a list of web shop device entries.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class WebShopResponseModel : IResponseData
    {
        public string ProfileUrl { get; set; }

        public List<WebShopDeviceDto> WebShopDeviceSyncDTOs { get; set; }
    }
}
