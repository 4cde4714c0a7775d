/*
 * Signal levels in two scales: Weak to Excellent, and Low to Strong.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum WifiStrength
    {
        None,
        Weak,
        Fair,
        Good,
        Excellent,
        Low,
        Medium,
        High,
        Strong
    }
}
