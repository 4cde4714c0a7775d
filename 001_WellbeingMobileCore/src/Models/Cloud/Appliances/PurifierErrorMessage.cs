/*
 * Describes an error for display: message and description keys, each with placeholder keys, plus a
 * call-to-action flag.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class PurifierErrorMessage
    {

        public StringKey Message { get; set; }
        public StringKey[] MessagePlaceholderValues { get; set; }
        public StringKey Description { get; set; }
        public StringKey[] DescriptionPlaceholderValues { get; set; }
        public bool ShowCallToAction { get; set; }

    }
}
