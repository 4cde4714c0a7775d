namespace WellbeingMobile.Core.Models.Cloud.Socket
{
    /// <summary>
    /// Marker for an appliance message pushed on the socket.
    /// </summary>
    public interface ISocketAppliance
    {
    }
}
