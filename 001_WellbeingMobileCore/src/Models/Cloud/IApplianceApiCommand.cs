namespace WellbeingMobile.Core.Models.Cloud
{
    /// <summary>
    /// Marker for a command sent to an appliance through the cloud.
    /// </summary>
    public interface IApplianceApiCommand : IRequestData
    {
    }
}
