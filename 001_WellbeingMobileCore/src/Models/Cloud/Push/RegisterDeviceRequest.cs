/*
 * Request body with a language code, a list of user tags and, per appliance id, a list of
 * appliance tags. Both constructors create empty lists, so tags can be added to a new instance
 * without null checks.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Push
{
    public class RegisterDeviceRequest : IRequestData
    {
        public RegisterDeviceRequest()
        {
            UserTags = new List<string>();
            ApplianceTags = new List<ApplianceTag>();
        }

        public string LanguageCode { get; set; }

        public List<string> UserTags { get; set; }
        
        public List<ApplianceTag> ApplianceTags { get; set; }
    }

    public class ApplianceTag
    {
        public ApplianceTag() 
        { 
            Tags = new List<string>(); 
        }
        
        public ApplianceID PncId { get; set; }

        public List<string> Tags { get; set; }
    }
}
