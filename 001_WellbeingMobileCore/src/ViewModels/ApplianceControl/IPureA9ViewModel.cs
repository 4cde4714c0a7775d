namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Pure A9 purifier.
    /// </summary>
    public interface IPureA9ViewModel : IPurifierBase
    {
    }
}
