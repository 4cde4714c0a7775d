/*
 * Names three kinds of map zone change item: category, name and mode.
 */
namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public enum MapZoneChangeItemTypes
    {
        Category,
        Name,
        Mode
    }
}
