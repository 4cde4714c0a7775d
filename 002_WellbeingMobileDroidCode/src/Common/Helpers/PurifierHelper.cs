/*
 * Picks fixed artwork integers and accent colours for air purifiers. Every public method first
 * splits on the model: PureA5 and PureA7 take the Aspen path, and any other model takes the
 * Himalaya path. Within a path, the appliance's Colour string is upper-cased and picks a variant.
 * A null ApplianceInfo or Colour matches no literal, so it lands on the default variant: dark for
 * Aspen, light for Himalaya. The PM2.5 colour then picks one integer from that variant's table.
 */
using Android.Graphics;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    public class PurifierHelper
    {
        /// <summary>
        /// Example: PureA7 with Colour "white" and Green goes to the Aspen WHITE table and returns
        /// its Green entry. The same inputs on any other model go to the Himalaya light table,
        /// because only DARKGREY is special there.
        /// </summary>
        public static int GetPurifierImageResourceForPmColor(PurifierPm25Colors color, ApplianceInfo applianceInfo, ApplianceModel model)
        {
            if (model == ApplianceModel.PureA5 || model == ApplianceModel.PureA7)
            {
                return GetAspenImageNameForPmColor(color, applianceInfo);
            }
            else
            {
                return GetHimalayaImageNameForPmColor(color, applianceInfo);
            }
        }

        /// <summary>
        /// Always uses the Maroon entry of the matching table, so the error image is the one
        /// GetPurifierImageResourceForPmColor returns for Maroon.
        /// </summary>
        public static int GetPurifierImageResourceForPmTooHighError(ApplianceInfo applianceInfo, ApplianceModel model)
        {
            if (model == ApplianceModel.PureA5 || model == ApplianceModel.PureA7)
            {
                return GetAspenImageNameForPmColor(PurifierPm25Colors.Maroon, applianceInfo);
            }

            return GetHimalayaImageNameForPmColor(PurifierPm25Colors.Maroon, applianceInfo);
        }
        
        /// <summary>
        /// The thumbnail branches mirror the image tables: Aspen has LIGHTGREY, WHITE and a
        /// fallback, and Himalaya has DARKGREY and a fallback.
        /// </summary>
        public static int GetPurifierThumbnailResource(ApplianceInfo applianceInfo, ApplianceModel model)
        {
            if (model == ApplianceModel.PureA5 || model == ApplianceModel.PureA7)
            {
                if (applianceInfo?.Colour?.ToUpper() == "LIGHTGREY")
                {
                    return 2131165563;
                }

                if (applianceInfo?.Colour?.ToUpper() == "WHITE")
                {
                    return 2131165564;
                }

                return 2131165562;
            }

            // Any Colour other than DARKGREY, null included, gets the second value.
            return applianceInfo?.Colour?.ToUpper() == "DARKGREY" ? 2131165565 : 2131165566;
        }

        public static Color GetPurifierColor(ApplianceInfo applianceInfo, ApplianceModel model)
        {
            // IColors is fetched from the MvvmMobile resolver on every call, so it must already be
            // registered when this runs.
            var colors = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<Core.Models.IColors>();
            
            if (model == ApplianceModel.PureA5 || model == ApplianceModel.PureA7)
            {
                var color = applianceInfo?.Colour?.ToUpper() switch
                {
                    "LIGHTGREY" => colors.AspenLightAccent,
                    "WHITE" => colors.AspenWhiteAccent,
                    _ => colors.AspenDarkAccent
                };

                // If the colour string fails to parse, Util.ConvertAppColorToAndroidColor returns
                // white instead of throwing.
                return Util.ConvertAppColorToAndroidColor(color);
            }

            // Only DARKGREY selects the dark accent; every other value, null included, gets the
            // light one.
            return applianceInfo?.Colour?.ToUpper() == "DARKGREY" ? Util.ConvertAppColorToAndroidColor(colors.HimalayaDarkAccent) : Util.ConvertAppColorToAndroidColor(colors.HimalayaLightAccent);
        }

        /// <summary>
        /// Shared by both public image methods. The Unknown arm and the default arm return the same
        /// value, so an unlisted enum value shows the Unknown image.
        /// </summary>
        private static int GetHimalayaImageNameForPmColor(PurifierPm25Colors color, ApplianceInfo applianceInfo)
        {
            if (applianceInfo?.Colour?.ToUpper() == "DARKGREY")
            {
                var img = color switch
                {
                    PurifierPm25Colors.Unknown => 2131165193,
                    PurifierPm25Colors.Blue => 2131165190,
                    PurifierPm25Colors.Green => 2131165191,
                    PurifierPm25Colors.Yellow => 2131165197,
                    PurifierPm25Colors.Orange => 2131165194,
                    PurifierPm25Colors.Red => 2131165196,
                    PurifierPm25Colors.Purple => 2131165195,
                    PurifierPm25Colors.Maroon => 2131165192,
                    _ => 2131165193
                };
                return img;
            }
            else
            {
                var img = color switch
                {
                    PurifierPm25Colors.Unknown => 2131165202,
                    PurifierPm25Colors.Blue => 2131165199,
                    PurifierPm25Colors.Green => 2131165200,
                    PurifierPm25Colors.Yellow => 2131165206,
                    PurifierPm25Colors.Orange => 2131165203,
                    PurifierPm25Colors.Red => 2131165205,
                    PurifierPm25Colors.Purple => 2131165204,
                    PurifierPm25Colors.Maroon => 2131165201,
                    _ => 2131165202
                };
                return img;
            }
        }
        
        /// <summary>
        /// Three variants: LIGHTGREY, WHITE, and everything else, which uses the last table; null
        /// and unrecognised colours fall into that last group.
        /// </summary>
        private static int GetAspenImageNameForPmColor(PurifierPm25Colors color, ApplianceInfo applianceInfo)
        {
            if (applianceInfo?.Colour?.ToUpper() == "LIGHTGREY")
            {
                var img = color switch
                {
                    PurifierPm25Colors.Unknown => 2131165482,
                    PurifierPm25Colors.Blue => 2131165479,
                    PurifierPm25Colors.Green => 2131165480,
                    PurifierPm25Colors.Yellow => 2131165486,
                    PurifierPm25Colors.Orange => 2131165483,
                    PurifierPm25Colors.Red => 2131165485,
                    PurifierPm25Colors.Purple => 2131165484,
                    PurifierPm25Colors.Maroon => 2131165481,
                    _ => 2131165482
                };
                return img;
            }
            else if (applianceInfo?.Colour?.ToUpper() == "WHITE")
            {
                var img = color switch
                {
                    PurifierPm25Colors.Unknown => 2131165498,
                    PurifierPm25Colors.Blue => 2131165495,
                    PurifierPm25Colors.Green => 2131165496,
                    PurifierPm25Colors.Yellow => 2131165502,
                    PurifierPm25Colors.Orange => 2131165499,
                    PurifierPm25Colors.Red => 2131165501,
                    PurifierPm25Colors.Purple => 2131165500,
                    PurifierPm25Colors.Maroon => 2131165497,
                    _ => 2131165498
                };
                return img;
            }
            else
            {
                // Same layout as the other tables: each PM2.5 colour has its own integer, and the
                // Unknown value doubles as the fallback.
                var img = color switch
                {
                    PurifierPm25Colors.Unknown => 2131165490,
                    PurifierPm25Colors.Blue => 2131165487,
                    PurifierPm25Colors.Green => 2131165488,
                    PurifierPm25Colors.Yellow => 2131165494,
                    PurifierPm25Colors.Orange => 2131165491,
                    PurifierPm25Colors.Red => 2131165493,
                    PurifierPm25Colors.Purple => 2131165492,
                    PurifierPm25Colors.Maroon => 2131165489,
                    _ => 2131165490
                };
                return img;
            }
        }
    }
}
