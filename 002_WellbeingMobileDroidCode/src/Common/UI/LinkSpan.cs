/*
 * Makes a clickable text span that draws its text underlined, in the given typeface and colour
 * resource, and hands each click to the supplied callback.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class LinkSpan : ClickableSpan
    {
        Typeface _typeFace;
        Context _context;
        int _textColorResource;
        System.Action<View> _click;

        public LinkSpan(Context context, Typeface typeface, int textColorResource, System.Action<View> click)
        {
            _context = context;
            _typeFace = typeface;
            _textColorResource = textColorResource;
            _click = click;
        }

        public override void OnClick(View widget)
        {
            // With a null callback, a click does nothing.
            _click?.Invoke(widget);
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            ds.UnderlineText = true;
            ds.SetTypeface(_typeFace);
            // Looks up the colour from its resource id every time the span is drawn.
            ds.Color = global::WellbeingMobile.Droid.Code.Common.Helpers.Util.GetColor(_context, _textColorResource);
        }
    }
}
