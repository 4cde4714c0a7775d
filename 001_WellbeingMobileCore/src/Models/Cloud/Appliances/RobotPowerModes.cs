/*
 * Serialized by PowerModesEnumConverter; unlike WellbeingRobotPowerModes, NotSet is zero here.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [JsonConverter(typeof(PowerModesEnumConverter))]
    public enum RobotPowerModes
    {
        NotSet,
        Eco,
        Regular,
        Power
    }
}
