/*
 * Holder for a single Wi-Fi entry string.
 */
namespace WellbeingMobile.Core.Models.ProductSetup
{
    public class WifiItem
    {
        public WifiItem()
        {
        }
        public string Wifi { get; set; }
    }
}
