namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    /// <summary>
    /// Filter kinds that have no filter life to show. The appliances' codes for them are unknown;
    /// these values are our own and lie outside the one-byte filter codes that appliances report.
    /// </summary>
    public enum ApplianceFilterType
    {
        CovidHFilter = 0x100,
        CovidHVOCFilter = 0x101
    }
}
