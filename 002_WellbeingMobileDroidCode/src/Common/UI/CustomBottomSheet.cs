/*
 * A bottom sheet dialog fragment that registers itself as the dialog's show listener. When the
 * dialog is shown it makes the status bar translucent and, if IsExpandedInitially is set, opens
 * the sheet fully expanded instead of in its default state.
 */
using Android.App;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class CustomBottomSheet : BottomSheetDialogFragment, IDialogInterfaceOnShowListener
    {
        public bool IsExpandedInitially { get; set; }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // The listener is needed because the sheet's internal container and its behavior are
            // only looked up once the dialog is actually shown.
            dialog.SetOnShowListener(this);

            return dialog;
        }

        public void OnShow(IDialogInterface dialog)
        {
            var bottomSheetDialog = (BottomSheetDialog)dialog;
            bottomSheetDialog.Window.AddFlags(WindowManagerFlags.TranslucentStatus);

            if (!IsExpandedInitially) return;

            // design_bottom_sheet is the Material library's container view id, and the
            // BottomSheetBehavior attached to it controls the sheet state.
            var bottomSheetInternal = (FrameLayout) bottomSheetDialog.FindViewById(Resource.Id.design_bottom_sheet);
            BottomSheetBehavior bottomSheetBehavior = BottomSheetBehavior.From(bottomSheetInternal);
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
        }
    }
}
