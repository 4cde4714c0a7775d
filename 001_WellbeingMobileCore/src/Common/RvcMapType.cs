/*
 * Selects which map the holder indexes: persistent, or per session.
 */
namespace WellbeingMobile.Core.Common
{
    public enum RvcMapType
    {
        PersistentMap,
        SessionMap
    }
}
