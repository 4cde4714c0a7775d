namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Pure A7 purifier.
    /// </summary>
    public interface IPureA7ViewModel : IPurifierBase
    {
    }
}
