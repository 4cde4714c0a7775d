/*
 * Static helpers that wrap Android APIs for colours, the keyboard, vibration, window styling,
 * package checks, fonts and resources. Many of them fall back to a neutral result (white, an empty
 * string, false, 0 or null) on a null context or activity, or on an exception, instead of
 * throwing. Several read the process-wide Application.Context or WellbeingApplication.Instance
 * rather than a passed-in context, so they depend on the application object.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;
using Google.Android.Material.TextField;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    public static class Util
    {
        /// <summary>
        /// Any exception from the resource lookup, such as one for an unknown id, is swallowed and
        /// white is returned.
        /// </summary>
        public static Android.Graphics.Color GetColor(Context context, int colorResource)
        {
            try
            {
                int androidColor = ContextCompat.GetColor(context, colorResource);
                return new Android.Graphics.Color(androidColor);
            }
            catch
            {
            }

            return Android.Graphics.Color.White;
        }

        public static string GetColorInHexString(Context context, int colorResource)
        {
            if (context == null)
            {
                return "";
            }
            // Integer.toHexString prints the ARGB int unsigned, unpadded and in lower case, so
            // opaque red 0xFFFF0000 becomes "#ffff0000".
            return "#" + Java.Lang.Integer.ToHexString(ContextCompat.GetColor(context, colorResource));
        }

        public static Android.Graphics.Color ConvertAppColorToAndroidColor(Core.Models.Color color)
        {
            try
            {
                // A malformed string makes ParseColor throw, and a null color throws when its
                // ColorString is read. Both are caught and give white.
                return Android.Graphics.Color.ParseColor(color.ColorString);
            }
            catch
            {
                return Android.Graphics.Color.White;
            }
        }

        public static void SetImageTint(ImageView img, Context context, int colorResource)
        {
            if (img == null || context == null)
            {
                return;
            }

            var color = GetColor(context, colorResource);

            // Because the colour comes from GetColor, an unknown resource id tints the image
            // white.
            ImageViewCompat.SetImageTintList(img, ColorStateList.ValueOf(color));
        }

        public static int GetDeviceWidth()
        {
            return WellbeingApplication.Instance.ApplicationContext.Resources.DisplayMetrics.WidthPixels;
        }

        public static void MakeFullScreen(Activity activity)
        {
            // RequestWindowFeature must run before the activity's content view is set, so call
            // this early in OnCreate.
            activity.RequestWindowFeature(WindowFeatures.NoTitle);
            activity.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
        }

        public static bool IsAndroid10OrHigher()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.Q;
        }
        
        public static bool IsAndroid7OrHigher()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.N;
        }

        public static void SetPasswordInputLayoutFont(TextInputLayout passwordTextInputLayout, Typeface typeface)
        {
            passwordTextInputLayout.Typeface = typeface;
        }

        public static int PxToDp(int px)
        {
            // Truncates toward zero: at density 2.75, 100 px is about 36.4 dp, so this returns 36.
            int dp = (int)(px / Application.Context.Resources.DisplayMetrics.Density);
            return dp;
        }

        public static int DpToPx(int dp)
        {
            // At density 2.75, 10 dp is 27.5 px, so this returns 27.
            int px = (int)(dp * Application.Context.Resources.DisplayMetrics.Density);
            return px;
        }

        public static void FocusAndOpenKeyboard(EditText editText)
        {
            editText?.RequestFocus();

            var inputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
            // ToggleSoftInput flips the keyboard's state, so if the keyboard is already showing
            // this call can close it.
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }


        public static void HideKeyboard(View view)
        {
            if (view != null)
            {
                var inputMethodManager = (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        public static bool IsAppInstalled(Context context, string packageName)
        {
            if (context == null) return false;
            try
            {
                // GetApplicationInfo throws when the package is not installed, and the catch turns
                // that into false.
                context.PackageManager
                    .GetApplicationInfo(packageName, PackageInfoFlags.Activities);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool LaunchApp(Activity activity, string packageName)
        {
            if (activity == null) return false;
            var launchIntent = activity.PackageManager?.GetLaunchIntentForPackage(packageName);
            if (launchIntent == null) return false;
            launchIntent.SetPackage(packageName);

            try
            {
                // Request code 1000 is the code the calling activity's OnActivityResult receives
                // if the launched app returns a result.
                activity.StartActivityForResult(launchIntent, 1000);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The default pulse lasts 5 ms. On Android O and later it plays as a one-shot at the
        /// device's default amplitude.
        /// </summary>
        public static void Vibrate(Context context, int vibrationInMillis = 5)
        {
            if (context == null) return;
            var v = (Vibrator)context.GetSystemService(Context.VibratorService);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                v.Vibrate(VibrationEffect.CreateOneShot(vibrationInMillis, VibrationEffect.DefaultAmplitude));
            }
            else
            {
                v.Vibrate(vibrationInMillis);
            }
        }

        public static void SetStatusBarColor(Activity activity, Android.Graphics.Color statusBarColor)
        {
            if (activity == null) return;
            activity?.Window?.SetStatusBarColor(statusBarColor);
            // Only exact white turns on LightStatusBar, which gives dark status icons. Any other
            // colour resets every system UI flag to 0, not just that one.
            if (statusBarColor == Android.Graphics.Color.White)
            {
                activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
            }
            else
            {
                activity.Window.DecorView.SystemUiVisibility = 0;
            }
        }

        public static Typeface GetFont(bool boldFont)
        {
            // Returns null when Application.Context is not a WellbeingApplication; otherwise it
            // loads the semi-bold or regular OTF font from the assets.
            if (!(Application.Context is WellbeingApplication main)) return null;
            var font = boldFont ? "fonts/semi_bold.otf" : "fonts/regular.otf";
            var normal = Typeface.CreateFromAsset(main.Assets, font);
            return Typeface.Create(normal, TypefaceStyle.Normal);
        }

        public static int GetDimension(int dimenRes)
        {
            // Returns 0 in the same case; otherwise GetDimensionPixelSize converts the dimension
            // to whole pixels.
            if (!(Application.Context is WellbeingApplication main)) return 0;
            return main.Resources.GetDimensionPixelSize(dimenRes);
        }
    }
}
