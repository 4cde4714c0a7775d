/*
 * Room categories, serialized by ZoneRoomCategoryTypesEnumConverter. Ten rooms come first, then
 * Other at 10, __Undefined at 11 and TenCategories at 12.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps
{
    [JsonConverter(typeof(ZoneRoomCategoryTypesEnumConverter))]
    public enum ZoneRoomCategoryTypes
    {
        Kitchen,
        DiningRoom,
        Hall,
        LivingRoom,
        Bedroom,
        TVRoom,
        Bathroom,
        ChildrenRoom,
        Office,
        Storage,
        Other,
        __Undefined,
        TenCategories
    }
}
