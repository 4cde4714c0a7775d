/*
 * Eight robot colors; IColors has a base, a persistent-map and a live-map color for each.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum RobotColor
    {
        ShaleGrey,
        DarkGold,
        IndigoBlue,
        MahoganyBronze,
        SpaceTeal,
        BrightSilver,
        SoftSand,
        White
    }
}
