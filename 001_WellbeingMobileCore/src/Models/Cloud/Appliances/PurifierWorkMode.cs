/*
 * The explicit values skip 1, so casting 1 to this type gives an unnamed value.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum PurifierWorkMode
    {
        PowerOff = 0,
        Auto = 2,
        Manual = 3,
        NotSet = 4,
        Sleep = 5
    }
}
