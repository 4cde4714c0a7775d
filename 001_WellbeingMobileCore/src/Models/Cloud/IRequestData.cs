namespace WellbeingMobile.Core.Models.Cloud
{
    /// <summary>
    /// Marker for a type that a cloud call sends as its body.
    /// </summary>
    public interface IRequestData
    {
    }
}
