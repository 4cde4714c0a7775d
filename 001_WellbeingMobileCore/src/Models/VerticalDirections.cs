/*
 * Top is zero, the default, and Bottom is one.
 */
namespace WellbeingMobile.Core.Models
{
    public enum VerticalDirections
    {
        Top,
        Bottom
    }
}
