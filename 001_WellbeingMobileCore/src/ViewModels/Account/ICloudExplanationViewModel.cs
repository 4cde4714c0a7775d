/*
 * Explanation screen contract holding a settable header and body text.
 */
namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface ICloudExplanationViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        string Header { get; set; }

        string Body { get; set; }
    }
}
