/*
 * Appliance model kinds numbered from zero in declared order, with Unknown at zero. Inserting a
 * member shifts every later numeric value.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum ApplianceModel
    {
        Unknown,
        PureA9,
        PureI9,
        PureA5,
        PureA7,
        Purifier,
        PurifierLarge,
        PurifierWaterDispenser,
        Classic,
        Essential,
        Birch,
        SnapAE,
        AirviteProdA,
        AirviteProdC,
        AirviteProdD,
        PM2552,
        END5,
        PEND51
    }
}
