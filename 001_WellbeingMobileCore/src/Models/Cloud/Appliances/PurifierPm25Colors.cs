/*
 * Color labels for a purifier reading, plus the None, Off, Gray and Unknown states.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum PurifierPm25Colors
    {
        None,
        Green,
        Yellow,
        Orange,
        Red,
        Purple,
        Maroon,
        Blue,
        Off,
        Gray,
        Unknown
    }
}
