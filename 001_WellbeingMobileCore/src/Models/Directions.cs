/*
 * Four directions, then None, Back and Cancel; Left is zero.
 */
namespace WellbeingMobile.Core.Models
{
    public enum Directions
    {
        Left,
        Up,
        Right,
        Down,
        None,
        Back,
        Cancel
    }
}
