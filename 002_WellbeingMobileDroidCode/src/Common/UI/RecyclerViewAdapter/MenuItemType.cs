/*
 * The two kinds of menu row: Title and SubTitleWithSmallTitle.
 */
namespace WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter
{
    public enum MenuItemType
    {
        Title,
        SubTitleWithSmallTitle
    }
}
