/*
 * Names the app's tabs: home, tasks, feed, profile and FAQ.
 */
namespace WellbeingMobile.Core.ViewModels
{
    public enum Tabs
    {
        Home,
        Tasks,
        Feed,
        Profile,
        FAQFragment
    }
}
