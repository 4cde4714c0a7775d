/*
 * Build targets; Production is zero, so it is the default value.
 */
namespace WellbeingMobile.Core.Models
{
    public enum BuildEnvironment
    {
        Production,
        Test,
        Dev,
        Auto,
        DevelopmentForAWS
    }
}
