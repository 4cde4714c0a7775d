namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    /// <summary>
    /// Marker for the reported part of an appliance twin.
    /// </summary>
    public interface IApplianceTwin
    {
    }
}
