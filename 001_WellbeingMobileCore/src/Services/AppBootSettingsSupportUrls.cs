/*
 * Holds a support URL string for each of four regional groups, all null until set.
 */
namespace WellbeingMobile.Core.Services
{
    public class AppBootSettingsSupportUrls : IAppBootSettingsSupportUrls
    {
        public string China { get; set; }
        public string Menca { get; set; }
        public string USAOrCanada { get; set; }
        public string Others { get; set; }
    }
}
