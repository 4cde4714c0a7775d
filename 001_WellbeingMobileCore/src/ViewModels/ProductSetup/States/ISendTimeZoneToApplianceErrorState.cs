namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen shown when the time zone could not be sent to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISendTimeZoneToApplianceErrorState : IErrorToUserState
    {
    }
}
