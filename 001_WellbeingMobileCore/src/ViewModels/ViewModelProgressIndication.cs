/*
 * Progress states a view model can report: hidden, shown or failed.
 */
namespace WellbeingMobile.Core.ViewModels
{
    public enum ViewModelProgressIndication
    {
        Hide, Show, Failed
    }
}
