/*
 * Navigation payload carrying two settable result flags, Done and ShouldExit.
 */
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserTermsUsaPayload : IPayload
    {
        bool Done { get; set; }

        bool ShouldExit { get; set; }
    }
}
