/*
 * Conversion helpers that return null or the default value instead of throwing.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Common.Extensions
{
    public static class ObjectExtensions
    {
        public static string ToJson(this object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch
            {
                return null;
            }
        }

        public static T AsEnum<T>(this object obj) where T : struct
        {
            try
            {
                // An unboxing cast, so the runtime type must match; a boxed int unboxes to an
                // int-based enum, but a boxed long gives default(T).
                return (T) obj;
            }
            catch
            {
                return default(T);
            }
        }
    }
}
