namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen shown when the set-up failed.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISetupFailedErrorState : IErrorToUserState
    {
    }
}
