namespace WellbeingMobile.Droid.Code.Common.UI
{
    /// <summary>
    /// Marks the app's view-model fragments (WellbeingFragmentBase).
    /// </summary>
    public interface IWellbeingFragmentBase
    {
    }
}
