namespace WellbeingMobile.Core.Models.Cloud.Socket
{
    /// <summary>
    /// Marker for the reported values of a purifier pushed on the socket.
    /// </summary>
    public interface IPurifierReported
    {
    }
}
