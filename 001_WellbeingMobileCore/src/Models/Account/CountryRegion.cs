/*
 * Account region codes, numbered from zero in declared order.
 */
namespace WellbeingMobile.Core.Models.Account
{
    public enum CountryRegion
    {
        EU,
        APAC,
        US,
        LAM,
        BR,
        TR
    }
}
