/*
 * Two brand values; the first is zero, the default.
 */
namespace WellbeingMobile.Core.Models
{
    public enum Brands
    {
        Sytavio,
        LANNEREL
    }
}
