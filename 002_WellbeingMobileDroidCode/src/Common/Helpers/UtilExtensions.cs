/*
 * Lets callers write Util and RobotHelper functions as extension methods on the value they act on,
 * such as 5.DpToPx() or view.HideKeyboard(). Each method hands its arguments straight to the
 * static function and returns that function's result unchanged.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    /// <summary>
    /// Extension forms of Util and RobotHelper functions.
    /// </summary>
    public static class UtilExtensions
    {
        public static int DpToPx(this int dp)
        {
            return Util.DpToPx(dp);
        }

        public static void HideKeyboard(this View view)
        {
            Util.HideKeyboard(view);
        }

        public static void SetImageTint(this ImageView img, Context context, int colorResource)
        {
            Util.SetImageTint(img, context, colorResource);
        }

        public static Android.Graphics.Color ConvertAppColorToAndroidColor(this Core.Models.Color color)
        {
            return Util.ConvertAppColorToAndroidColor(color);
        }

        /// <summary>
        /// hasPowerLevels is passed through as given; RobotHelper chooses the icon.
        /// </summary>
        public static int GetPowerModeIcon(this Core.Models.Appliances.WellbeingRobotPowerModes mode, bool hasPowerLevels)
        {
            return RobotHelper.GetPowerModeIcon(mode, hasPowerLevels);
        }
    }
}
