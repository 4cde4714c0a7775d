/*
 * Enums that choose a menu row's trailing accessory, its title and subtitle layout, and which side
 * its icon sits on.
 */
namespace WellbeingMobile.Core.Models.Menu
{
    public enum MenuAccessory
    {
        None,
        Arrow,
        CheckMark,
        Switch
    }

    public enum MenuItemType
    {
        Title,
        TitleSmaller,
        SubTitleWithLargeTitle,
        SubTitleWithSmallTitle,
        TitleBody1SubtitleBody2,
        TitleBody1SubtitleBody2Disabled,
        TitleSubtitle1BodyBody2,
        TitleFitContent
    }

    public enum MenuItemIconAlignment
    {
        Left,
        Right
    }
}
