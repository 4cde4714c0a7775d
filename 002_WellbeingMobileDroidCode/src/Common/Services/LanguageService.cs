using System.Text.RegularExpressions;
using Android.App;
using Android.Content.Res;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    /// <summary>
    /// Resolves StringKey values to Android string resources, picking a per-brand variant for
    /// brand-specific keys.
    /// </summary>
    public class LanguageService : LanguageServiceBase
    {
        public LanguageService(IAppDataService appDataService) : base(appDataService)
        {
        }

        public override string GetResourceString(StringKey resourceKey)
        {
            // A null key yields a visible placeholder rather than throwing.
            if (resourceKey == null)
            {
                return @"[Unknown Key]";
            }

            var resourceID = GetResourceID(resourceKey);
            // Keys without a matching resource display as "[key]" so missing translations stand
            // out on screen.
            var resourceValue = resourceID > 0 ? Application.Context.GetString(resourceID) : $"[{resourceKey}]";

            // Convert any unicode escape sequences into actual unicode.
            return Regex.Unescape(resourceValue.Replace("\\U", "\\u"));
        }

        /// <summary>
        /// Returns 0 when no resource matches, which GetResourceString treats as missing.
        /// </summary>
        public int GetResourceID(StringKey resourceKey)
        {
            var packageName = Application.Context.PackageName;

            // If Brand Specific resource, Try with the specific brand  - LANNEREL_xx_xx_x or SOLDENIX_xx_xx_x where x is xx.
            if (resourceKey.IsBrandSpecific == true)
            {

                // Every brand except Sytavio uses the Lannerel key; only Sytavio uses the Soldenix
                // key.
                if (_appDataService.BootSettings.Brand != Brands.Sytavio)
                {
                    return Application.Context.Resources.GetIdentifier(resourceKey.GetLannerelKey(), "string", packageName);
                }
                else
                {
                    return Application.Context.Resources.GetIdentifier(resourceKey.GetSoldenixKey(), "string", packageName);
                }
            }

            // If Get Non-Brand Specific
            return Application.Context.Resources.GetIdentifier(resourceKey.ToString(), "string", packageName);
        }
    }
}
