// Stands in for Google.Android.Material.FloatingActionButton: a round image button.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    /// <summary>
    /// This is a plain image button here, while Material gives it a round, raised background.
    /// </summary>
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
