/*
 * Request body that sends a profile link and a list of web shop device entries.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class WebShopRequestModel: IRequestData
    {
        public string ProfileUrl { get; set; }
        
        public List<WebShopDeviceDto> WebShopDeviceQueryDTOs { get; set; }
    }
}
