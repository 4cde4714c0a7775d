namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// An appliance the app cannot control.
    /// </summary>
    public interface IUnknownApplianceViewModel : IApplianceBase
    {
    }
}
