/*
 * Cloud back-end environments to choose from, numbered from zero in declared order.
 */
namespace WellbeingMobile.Core.Common.Helpers
{
    public enum CloudId
    {
        Default,
        Production,
        BackendDevs,
        TestRegression,
        ProductionChina,
        AWSGamma,
        ElcCommonCore
    }
}
