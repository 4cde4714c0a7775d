/*
 * Celsius is zero and the default; Farenheit is one.
 */
namespace WellbeingMobile.Core.Models
{
    public enum TemperatureScale
    {
        Celsius,
        Farenheit
    }
}
