namespace WellbeingMobile.Core.Models.Cloud
{
    /// <summary>
    /// Marker for a type that a cloud call returns.
    /// </summary>
    public interface IResponseData
    {
    }
}
