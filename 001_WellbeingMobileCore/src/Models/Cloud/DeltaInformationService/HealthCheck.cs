/*
 * One health-check entry: a message, version and release strings, app and environment names, and a
 * numeric status code.
 */
namespace WellbeingMobile.Core.Models.Cloud.DeltaInformationService
{
    public class HealthCheck
    {
        public string Message { get; set; }
        public string Version { get; set; }
        public string Release { get; set; }
        public string App { get; set; }
        public string Environment { get; set; }
        public int StatusCode { get; set; }
    }
}
