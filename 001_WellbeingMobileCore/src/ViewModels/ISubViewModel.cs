namespace WellbeingMobile.Core.ViewModels
{
    /// <summary>
    /// A view model shown inside another screen (a fragment, panel or set-up step).
    /// </summary>
    public interface ISubViewModel : IWellbeingBaseViewModel
    {
    }
}
