/*
 * Left is zero and Right is one.
 */
namespace WellbeingMobile.Core.Models
{
    public enum HorizontalDirections
    {
        Left,
        Right
    }
}
