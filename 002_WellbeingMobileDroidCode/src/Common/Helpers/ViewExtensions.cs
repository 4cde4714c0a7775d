/*
 * Extension methods for views. They show and hide a Lottie animation, build a menu list, tint
 * drawables across Android versions and resize views. They also wire up clicks, look up images by
 * name, temporarily blank button text, and store integers in the default shared preferences.
 * Layout changes are made by editing the LayoutParameters and assigning them back, so the view
 * picks them up.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Preference;
using AndroidX.RecyclerView.Widget;
using Com.Airbnb.Lottie;
using WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter;
using MenuItem = WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter.MenuItem;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    public static class ViewExtensions
    {
        /// <summary>
        /// The view is made visible before playing so the first frames are seen; StopAndHide, by
        /// contrast, cancels before hiding.
        /// </summary>
        public static void PlayAndShow(this LottieAnimationView progress)
        {
            progress.Visibility = ViewStates.Visible;
            progress.PlayAnimation();
        }

        public static void StopAndHide(this LottieAnimationView progress)
        {
            progress.CancelAnimation();
            progress.Visibility = ViewStates.Gone;
        }
        
        public static void CreateMenu(this RecyclerView rv, Activity activity, params MenuItem[] menuItems)
        {
            // A null activity leaves the RecyclerView untouched, since the layout manager needs
            // the activity as its context.
            if (activity == null) return;

            rv.SetLayoutManager(new LinearLayoutManager(activity) { Orientation = LinearLayoutManager.Vertical });
            rv.HasFixedSize = true;

            // Each call installs a new MenuAdapter, replacing any earlier one, and fills it with
            // the items in the order given.
            var adapter = new MenuAdapter();
            rv?.SetAdapter(adapter);
            adapter?.Update(menuItems.ToList());
        }

        public static void SetColorFilterSafe(this Android.Graphics.Drawables.Drawable d, Color color)
        {
            // Both branches blend with SrcAtop: Q and later use BlendModeColorFilter, and older
            // versions use the PorterDuff overload.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                d.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            }
            else
            {
#pragma warning disable CS0618 // Deprecated on Android 10+, but we only use it pre-Q
                d.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
#pragma warning restore CS0618
            }
        }

        public static void SetLayoutWidth(this View view, int width)
        {
            var layoutParam = view?.LayoutParameters;
            if (layoutParam == null) return;
            layoutParam.Width = width;
            // Assigning LayoutParameters back, rather than only changing the object, is what makes
            // the view request a new layout.
            view.LayoutParameters = layoutParam;
        }

        /// <summary>
        /// Sets the Layout Width and/or Height
        /// </summary>
        /// <param name="dp">Is the sizes specified in dp</param>
        public static void SetLayoutSize(this View view, bool dp = true, int? width = null, int? height = null)
        {
            var layoutParam = view?.LayoutParameters;
            if (layoutParam != null)
            {
                // The scale is the display density, so at density 2.75, 10 dp becomes 27 px.
                var dpmulti = dp ? view.Resources.DisplayMetrics.Density : 1f;
                // A null width or height leaves that dimension as it was; with dp false the values
                // are used as raw pixels.
                if (width.HasValue)
                {
                    layoutParam.Width = (int)(width.Value * dpmulti);
                }

                if (height.HasValue)
                {
                    layoutParam.Height = (int)(height.Value * dpmulti);
                }

                view.LayoutParameters = layoutParam;
            }
        }

        public static void WhenClicked(this View view, EventHandler eh)
        {
            // remove first in case it was somehow already registered
            view.Click -= eh;

            // THEN add
            view.Click += eh;
        }

        public static void SetImageByName(this ImageView imageView, string imageName)
        {
            // The name is looked up as a drawable in the application's package. A blank name, or a
            // null view, context or resources, leaves the image unchanged.
            if (!string.IsNullOrWhiteSpace(imageName))
            {
                var resourceId = imageView?.Context?.Resources?.GetIdentifier(imageName, "drawable", Application.Context?.PackageName);
                if (resourceId.HasValue)
                {
                    imageView?.SetImageResource(resourceId.Value);
                }
            }
        }

        public static void ShowText(this Button button)
        {
            // Restores text saved by HideText. Tag is cast to string, so here it must hold a
            // string or null.
            if (string.IsNullOrWhiteSpace(button.Text) && button.Tag != null)
            {
                button.Text = (string)button.Tag;
                button.Tag = null;
            }
        }

        public static void HideText(this Button button)
        {
            // Calling HideText twice does no harm: the second call sees empty text and keeps the
            // saved text in Tag.
            if (!string.IsNullOrWhiteSpace(button.Text))
            {
                button.Tag = button.Text;
                button.Text = string.Empty;
            }
        }

        public static void SavePreference(this Activity activity, string name, int value)
        {
            var settings = PreferenceManager.GetDefaultSharedPreferences(activity);
            if (settings != null)
            {
                var editor = settings.Edit();
                // Apply writes in the background and reports no failure.
                editor?.PutInt(name, value)?.Apply();
            }
        }

        public static int LoadPreference(this Activity activity, string name)
        {
            var settings = PreferenceManager.GetDefaultSharedPreferences(activity);
            // A missing key returns 0, so a stored 0 and no stored value look the same.
            return settings.GetInt(name, 0);
        }
    }
}
