/*
 * Holds an API client id and secret pair.
 */
namespace WellbeingMobile.Core.Services
{
    public class AppBootSettingsDelta : IAppBootSettingsDelta
    {
        public string ApiClientId { get; set; }
        public string ApiClientSecret { get; set; }
    }
}
