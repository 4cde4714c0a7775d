namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Pure A5 purifier.
    /// </summary>
    public interface IPureA5ViewModel : IPurifierBase
    {
    }
}
