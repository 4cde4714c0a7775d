/*
 * The accessory shown on a menu row: none or a check mark.
 */
namespace WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter
{
    public enum MenuAccessory
    {
        None,
        CheckMark
    }
}
