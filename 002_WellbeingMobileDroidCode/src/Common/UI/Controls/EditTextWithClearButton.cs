/*
 * Makes a text input that shows a clear icon at its right end while it has text and focus, and
 * empties itself when that icon is tapped. Init sets the colour and padding, loads, sizes and
 * tints the icon, then attaches handlers. Text changes, focus changes and the clear tap all go
 * through UpdateClearButton, which replaces only the right-hand compound drawable.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Google.Android.Material.TextField;
using WellbeingMobile.Droid.Code.Common.Helpers;
using Resource = WellbeingMobile.Droid.Resource;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public class EditTextWithClearButton : TextInputEditText
    {
        private Drawable clearButton;

        /// <summary>
        /// This runtime constructor does not call Init, so no icon is loaded and no handlers are
        /// attached.
        /// </summary>
        protected EditTextWithClearButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EditTextWithClearButton(Context context) : base(context)
        {
            Init();
        }

        public EditTextWithClearButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public EditTextWithClearButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        private void Init()
        {
            SetTextColor(Util.GetColor(Android.App.Application.Context, Resource.Color.general_text));
            var padding = (int)Context.Resources.GetDimension(Resource.Dimension.padding_forty);
            // Reserves space on the right for the icon; this call also sets the left, top and
            // bottom padding to zero.
            SetPadding(0, 0, padding, 0);
            clearButton = AndroidX.Core.Content.ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.ic_lock_close);
            var size = (int)Context.Resources.GetDimension(Resource.Dimension.icon_size_hero);
            // SetCompoundDrawables draws a drawable at its own bounds, so the size must be set
            // here.
            clearButton.SetBounds(0, 0, size, size);

            var tintColor = Util.GetColor(Context, Resource.Color.wellbeing_secondary_background_dark);
            clearButton.SetColorFilterSafe(tintColor);

            SetupEvents();
        }

        private void SetupEvents()
        {
            TextChanged += (sender, e) =>
            {
                UpdateClearButton();
            };

            FocusChange += (sender, e) =>
            {
                UpdateClearButton(e.HasFocus);
            };

            Touch += (sender, e) =>
            {
                // Reacts only when the finger lifts and the icon is showing; otherwise normal
                // touch handling goes on.
                if (GetCompoundDrawables()[2] == null || e.Event.Action != MotionEventActions.Up)
                {
                    e.Handled = false;
                    return;
                }

                // Counts a tap as a clear when it lands in the icon's width left of the right
                // padding, e.g. Width 500, PaddingRight 40, IntrinsicWidth 24 gives x > 436.
                if (e.Event.GetX() > Width - PaddingRight - clearButton.IntrinsicWidth)
                {
                    Text = "";
                    UpdateClearButton();
                    e.Handled = true;
                    return;
                }

                e.Handled = false;
            };
        }

        private void UpdateClearButton(bool hasFocus = true)
        {
            Drawable[] cd = GetCompoundDrawables();
            // The icon shows only when the field is non-empty and focused; a focus loss passes
            // false and hides it.
            Drawable x = (Text.Length == 0 || !hasFocus) ? null : clearButton;
            SetCompoundDrawables(cd[0], cd[1], x, cd[3]);
        }
    }
}
