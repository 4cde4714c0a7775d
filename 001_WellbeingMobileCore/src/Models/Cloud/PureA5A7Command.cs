/*
 * Purifier command that adds a nullable UILight flag to the shared command fields.
 */
namespace WellbeingMobile.Core.Models.Cloud
{
    public class PureA5A7Command : PurifierCommand
    {
        public bool? UILight { get; set; }
    }
}
