/*
 * Numeric firmware states, from up to date through a failed upgrade.
 */
namespace WellbeingMobile.Core.Models.Firmware
{
    public enum FirmawareStateValues
    {
        Latest = 0,
        NewVersionExist = 1,
        Upgrading = 2,
        UpgradeFailed = 3
    }
}
