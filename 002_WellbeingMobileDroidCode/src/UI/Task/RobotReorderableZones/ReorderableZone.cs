/*
 * Row model for the zones list: header rows fill only Content and IsEnabled, while zone rows also
 * carry selection and zone and map ids.
 */
namespace WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones
{
    public class ReorderableZone
    {
        public string Content { get; set; }
        public bool IsHeaderItem { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsChecked { get; set; }
        public string ZoneId { get; set; }
        public string InteractiveMapId { get; set; }
        public string PersistentMapId { get; set; }
    }
}
