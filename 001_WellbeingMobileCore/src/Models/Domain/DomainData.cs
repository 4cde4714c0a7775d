/*
 * Wi-Fi network name and password for a domain.
 */
namespace WellbeingMobile.Core.Models.Domain
{
    public class DomainData
    {
        public string WiFiSSID { get; set; }
        public string WiFiPassword { get; set; }
    }
}
