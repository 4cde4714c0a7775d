/*
 * Shows the robot's live cleaning progress as a vertical timeline, with one row per view model
 * Timeline item in a RepeaterView driven by a private adapter and view holder. The fragment
 * creates the adapter in its view model constructor and attaches it when the view is created.
 * Update asks the adapter to rebind after the timeline changes. Each row takes its shape from
 * whether the item is the Start entry. Its icons and animations come from the item's State, the
 * appliance's error flag and the battery status.
 */
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using Com.Airbnb.Lottie;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using static WellbeingMobile.Droid.Code.Common.UI.Controls.RepeaterView;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class RobotDetailLiveCleaningTimelineFragment : Fragment
    {
        readonly IRobotDetailViewModel _vm;
        Adapter _adapter;

        public RobotDetailLiveCleaningTimelineFragment(IRobotDetailViewModel vm)
        {
            _vm = vm;
            // The adapter keeps the view model reference and reads Timeline on each count and
            // bind, rather than copying the items.
            _adapter = new TimelineRepeaterViewAdapter(_vm);
        }
        /// <summary>
        /// With this constructor _adapter stays null, so the repeater is given a null adapter and
        /// Update does nothing.
        /// </summary>
        public RobotDetailLiveCleaningTimelineFragment() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_robot_detail_cleaningtimeline, null);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI(view);
        }

        void SetupUI(View view)
        {
            var timelineRepeater = view.FindViewById<RepeaterView>(Resource.Id.repeater_view);
            // The adapter is attached each time the view is created, and the same adapter instance
            // is kept across view rebuilds.
            timelineRepeater.SetAdapter(_adapter);
        }

        public void Update()
        {
            // Rebinds all rows from the current Timeline; no per-item changes are tracked.
            _adapter?.NotifyDataSetChanged();
        }

        private class TimelineRepeaterViewAdapter : Adapter
        {
            /// <summary>
            /// The count follows the view model's Timeline on every query. It is 0 when the view
            /// model or the timeline is null.
            /// </summary>
            protected override int ItemCount => _vm?.Timeline?.Count ?? 0;

            private IRobotDetailViewModel _vm;

            public TimelineRepeaterViewAdapter(IRobotDetailViewModel vm)
            {
                _vm = vm;
            }

            protected override ViewHolder OnCreateViewHolder(ViewGroup parent)
            {
                // Inflated with attachToRoot false, so the parent's layout params apply while the
                // repeater decides where the row is added.
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.robot_detail_livecleaning_timeline_itemview, parent, false);
                return new TimelineRepeaterViewHolder(view);
            }

            protected override void OnBindViewHolder(ViewHolder holder, int position)
            {
                var vh = holder as TimelineRepeaterViewHolder;
                // A holder of any other type becomes null through the as cast and is skipped.
                vh?.UpdateUI(_vm, position);
            }
        }

        private class TimelineRepeaterViewHolder : ViewHolder
        {
            private readonly ConstraintLayout _layoutContent;
            private readonly View _vwTimelineSeparator;

            private readonly LottieAnimationView _animTimelineBetween;
            private readonly ImageView _imgTimelineBetween;

            private readonly View _vwTimelineCircle;
            private readonly LottieAnimationView _animTimeline;
            private readonly ImageView _imgTimeline;

            private readonly TextView _lblTitle;
            private readonly TextView _lblPowerModeTitle;
            private readonly TextView _lblSubTitle;

            /// <summary>
            /// Views are looked up once per holder and reused across binds, so each id must exist
            /// in the timeline item layout.
            /// </summary>
            public TimelineRepeaterViewHolder(View view) : base(view)
            {
                _layoutContent = view.FindViewById<ConstraintLayout>(Resource.Id.layout_content);
                _vwTimelineSeparator = view.FindViewById<View>(Resource.Id.vw_timeline_separator);
                _animTimelineBetween = view.FindViewById<LottieAnimationView>(Resource.Id.anim_timeline_between);
                _imgTimelineBetween = view.FindViewById<ImageView>(Resource.Id.img_timeline_between);
                _vwTimelineCircle = view.FindViewById<View>(Resource.Id.vw_timeline_circle);
                _animTimeline = view.FindViewById<LottieAnimationView>(Resource.Id.anim_timeline);
                _imgTimeline = view.FindViewById<ImageView>(Resource.Id.img_timeline);
                _lblTitle = view.FindViewById<TextView>(Resource.Id.lblTitle);
                _lblPowerModeTitle = view.FindViewById<TextView>(Resource.Id.lblPowerModeTitle);
                _lblSubTitle = view.FindViewById<TextView>(Resource.Id.lblSubTitle);
            }

            /// <summary>
            /// Binding runs in three passes: the row shape from Type, the main marker from State,
            /// and then the three labels. Holders are reused, so each pass sets the visibility of
            /// its parts explicitly.
            /// </summary>
            public void UpdateUI(IRobotDetailViewModel vm, int position)
            {
                // ElementAtOrDefault returns null for a position past the end, so a row bound
                // while the timeline shrinks keeps its previous content.
                var item = vm?.Timeline?.ElementAtOrDefault(position);

                if (item != null)
                {
                    // The Start row is shorter. Its circle gets a 14 dp top margin, its height is
                    // capped at 38 dp instead of 64 dp, and it has no separator and no in-between
                    // animation or icon.
                    if (item.Type == RobotTimelineItem.Types.Start)
                    {
                        if (_vwTimelineCircle.LayoutParameters is ConstraintLayout.LayoutParams layoutParams)
                        {
                            // The changed params are assigned back so that the view picks up the
                            // new margin.
                            layoutParams.TopMargin = Util.DpToPx(14);
                            _vwTimelineCircle.LayoutParameters = layoutParams;
                        }

                        _layoutContent.MaxHeight = Util.DpToPx(38);
                        _vwTimelineSeparator.Visibility = ViewStates.Gone;
                        // The animation is cancelled before it is hidden, so a reused row does not
                        // keep playing the in-between animation of a previous item.
                        _animTimelineBetween.CancelAnimation();
                        _animTimelineBetween.Visibility = ViewStates.Gone;
                        _imgTimelineBetween.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Rows other than Start restore everything the Start branch hid, because
                        // the holder may last have shown a Start item.
                        _layoutContent.MaxHeight = Util.DpToPx(64);
                        _vwTimelineSeparator.Visibility = ViewStates.Visible;
                        _animTimelineBetween.Visibility = ViewStates.Visible;
                        _imgTimelineBetween.Visibility = ViewStates.Visible;
                    }

                    // State decides the main circle, animation and icon. The circle is Invisible
                    // while an animation plays; Invisible rather than Gone keeps the row's space.
                    switch (item.State)
                    {
                        case RobotTimelineItem.States.Done:
                            _vwTimelineCircle.Visibility = ViewStates.Invisible;

                            _animTimeline.SetAnimation("robot_liveCleaning_timeline_normal.json");
                            _animTimeline.PlayAndShow();

                            // Done rows choose the charging icon from vm.IsCharging, while the
                            // Active and DoneWithErrors rows use the appliance's BatteryStatus.
                            if (vm.IsCharging)
                            {
                                _imgTimeline.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconcharging);
                            }
                            else
                            {
                                _imgTimeline.Rotation = 180;
                                _imgTimeline.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconmanual);
                            }
                            // Clearing the tint removes any red tint that an error state left on a
                            // reused row.
                            _imgTimeline.ImageTintList = null;
                            _imgTimeline.Visibility = ViewStates.Visible;

                            break;
                        case RobotTimelineItem.States.Active:
                            // An active step with appliance errors shows the error animation and a
                            // red tint on the in-between icon; the normal branch clears the
                            // tint.
                            if (vm.Appliance?.HasErrors == true)
                            {
                                _animTimelineBetween.SetAnimation("robot_liveCleaning_timeline_error.json");
                                _animTimelineBetween.PlayAndShow();

                                _imgTimelineBetween.SetImageTint(Android.App.Application.Context, Resource.Color.main_red);
                            }
                            else
                            {
                                _animTimelineBetween.SetAnimation("robot_liveCleaning_timeline_normal.json");
                                _imgTimelineBetween.ImageTintList = null;
                                _animTimelineBetween.PlayAndShow();
                            }

                            // BatteryChanging and ShipAssembly both show the charging icon. Any
                            // other status, including a null appliance, shows the manual icon.
                            if (vm.Appliance?.BatteryStatus == BatteryStatus.BatteryChanging || vm.Appliance?.BatteryStatus == BatteryStatus.ShipAssembly)
                            {
                                _imgTimelineBetween.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconcharging);
                            }
                            else
                            {
                                _imgTimelineBetween.Rotation = 180;
                                _imgTimelineBetween.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconmanual);
                            }

                            _imgTimelineBetween.Visibility = ViewStates.Visible;

                            // Active rows show the current step through the in-between icon and
                            // leave the main circle as a plain, disabled, unpressed marker.
                            _vwTimelineCircle.Enabled = false;
                            _vwTimelineCircle.Pressed = false;
                            _vwTimelineCircle.Visibility = ViewStates.Visible;

                            _animTimeline.CancelAnimation();
                            _animTimeline.Visibility = ViewStates.Invisible;

                            _imgTimeline.Visibility = ViewStates.Invisible;

                            break;
                        case RobotTimelineItem.States.DoneClickable:
                            _vwTimelineCircle.Enabled = true;
                            _vwTimelineCircle.Pressed = false;
                            _vwTimelineCircle.Visibility = ViewStates.Visible;

                            _animTimeline.CancelAnimation();
                            _animTimeline.Visibility = ViewStates.Invisible;

                            _imgTimeline.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconsuccess);
                            _imgTimeline.SetLayoutSize(true, 16, 16);
                            _imgTimeline.ImageTintList = null;

                            _imgTimeline.Visibility = ViewStates.Visible;

                            break;
                        case RobotTimelineItem.States.DoneWithErrors:
                            _vwTimelineCircle.Visibility = ViewStates.Invisible;

                            _animTimeline.SetAnimation("robot_liveCleaning_timeline_error.json");
                            _animTimeline.PlayAndShow();

                            if (vm.Appliance?.BatteryStatus == BatteryStatus.BatteryChanging || vm.Appliance?.BatteryStatus == BatteryStatus.ShipAssembly)
                            {
                                _imgTimeline.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconcharging);
                            }
                            else
                            {
                                _imgTimeline.Rotation = 180;
                                _imgTimeline.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconmanual);
                            }

                            _imgTimeline.SetImageTint(Android.App.Application.Context, Resource.Color.main_red);
                            _imgTimeline.Visibility = ViewStates.Visible;

                            break;
                        case RobotTimelineItem.States.DoneClickableWithErrors:
                            _vwTimelineCircle.Enabled = false;
                            // DoneClickableWithErrors is the only state that marks the circle
                            // pressed, and unlike DoneClickable it leaves the circle disabled.
                            _vwTimelineCircle.Pressed = true;
                            _vwTimelineCircle.Visibility = ViewStates.Visible;

                            _animTimeline.CancelAnimation();
                            _animTimeline.Visibility = ViewStates.Invisible;

                            _imgTimeline.SetImageResource(Resource.Drawable.robot_liveCleaning_timeline_iconerrorsuccess);
                            _imgTimeline.SetLayoutSize(true, 16, 16);
                            _imgTimeline.SetImageTint(Android.App.Application.Context, Resource.Color.main_red);

                            _imgTimeline.Visibility = ViewStates.Visible;

                            break;
                        // Any other state shows only the plain circle, with no animation and no
                        // icon.
                        default:
                            _vwTimelineCircle.Enabled = false;
                            _vwTimelineCircle.Pressed = false;
                            _vwTimelineCircle.Visibility = ViewStates.Visible;

                            _animTimeline.CancelAnimation();
                            _animTimeline.Visibility = ViewStates.Invisible;

                            _imgTimeline.Visibility = ViewStates.Invisible;

                            break;
                    }

                    // An empty title goes Invisible so the row keeps its height, while an empty
                    // subtitle or power title collapses with Gone. A power title of "Eco" is shown
                    // as " - Eco".
                    SetTextViewText(_lblTitle, item.Title, "");
                    SetTextViewText(_lblSubTitle, item.SubTitle, "", true);
                    SetTextViewText(_lblPowerModeTitle, item.PowerTitle, " - ", true);
                }
            }

            /// <summary>
            /// Text made only of whitespace counts as empty. canBeGone chooses Gone, which frees
            /// the space, over Invisible, which keeps it.
            /// </summary>
            private void SetTextViewText(TextView textView, string text, string prefix, bool canBeGone = false)
            {
                if (!string.IsNullOrWhiteSpace(text))
                {
                    textView.Text = prefix + text;
                    textView.Visibility = ViewStates.Visible;
                }
                else
                {
                    textView.Visibility = canBeGone ? ViewStates.Gone : ViewStates.Invisible;
                }
            }
        }
    }
}
