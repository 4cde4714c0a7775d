// Stands in for Google.Android.Material.BottomSheet: the bottom sheet dialog (content inside the design_bottom_sheet frame), its fragment, and the behaviour that keeps a sheet's expanded or collapsed state.
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context) { }

        public BottomSheetDialog(Context context, int theme) : base(context, theme) { }

        /// <summary>The content goes into the sheet frame (id design_bottom_sheet), as on a phone.</summary>
        public override void SetContentView(View view)
        {
            var sheet = new FrameLayout(Context) { Id = Resource.Id.design_bottom_sheet };
            sheet.AddView(view);
            base.SetContentView(sheet);
        }

        public override void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
    }

    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(Context, Theme);
    }

    /// <summary>The state of one sheet view; From gives the same behaviour for the same view.</summary>
    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateDragging = 1;
        public const int StateSettling = 2;
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;
        public const int StateHalfExpanded = 6;

        static readonly ConditionalWeakTable<View, BottomSheetBehavior> _behaviors = new ConditionalWeakTable<View, BottomSheetBehavior>();
        readonly View _sheet;
        BottomSheetCallback _callback;
        int _state = StateCollapsed;

        BottomSheetBehavior(View sheet) => _sheet = sheet;

        public static BottomSheetBehavior From(View view) => _behaviors.GetValue(view, v => new BottomSheetBehavior(v));

        /// <summary>Setting a new state tells the callback, as a phone does once the sheet has settled.</summary>
        public int State
        {
            get => _state;
            set
            {
                if (value == _state) return;
                _state = value;
                _callback?.OnStateChanged(_sheet, value);
            }
        }

        public void SetBottomSheetCallback(BottomSheetCallback callback) => _callback = callback;

        public abstract class BottomSheetCallback : Java.Lang.Object
        {
            public abstract void OnSlide(View bottomSheet, float slideOffset);

            public abstract void OnStateChanged(View bottomSheet, int newState);
        }
    }
}
