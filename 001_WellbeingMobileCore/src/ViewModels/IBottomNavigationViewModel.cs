namespace WellbeingMobile.Core.ViewModels
{
    /// <summary>
    /// Bottom navigation screen that hosts the main tabs.
    /// </summary>
    public interface IBottomNavigationViewModel : IWellbeingBaseViewModel
    {
    }
}
