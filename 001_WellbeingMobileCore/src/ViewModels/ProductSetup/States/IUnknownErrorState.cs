namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen for an unknown failure.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IUnknownErrorState : IErrorToUserState
    {
    }
}
