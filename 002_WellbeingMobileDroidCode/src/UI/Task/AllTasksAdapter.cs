/*
 * Lists scheduled tasks in a RecyclerView, one row per ITaskViewModel, each showing an appliance
 * thumbnail, names, time, a mode option and the weekdays it runs. OnBindViewHolder hands each
 * task, its enabled flag and the selection callback to TaskItemViewHolder.Update, which fills the
 * row and registers the holder for one global-layout pass. That pass, OnGlobalLayout, measures the
 * weekday strip; if Friday, Saturday or Sunday would spill past it, it hides labels from there on
 * and shows an ellipsis instead. Reload swaps the whole list and redraws every row, and a row tap
 * calls the listener with the task bound to that holder.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Droid.Code.Common.Helpers;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class AllTasksAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        private List<ITaskViewModel> _tasks;
        private readonly Action<ITaskViewModel> _itemSelectedListener;

        #region Constructors
        public AllTasksAdapter(List<ITaskViewModel> tasks, Action<ITaskViewModel> itemSelectedListener)
        {
            _tasks = tasks;
            _itemSelectedListener = itemSelectedListener;
        }
        #endregion

        /// <summary>
        /// A null list and an empty list both give 0; otherwise this is the count of the current
        /// list.
        /// </summary>
        public override int ItemCount => _tasks?.Any() != true ? 0 : _tasks.Count;
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_task, parent, false);
            var viewHolder = new TaskItemViewHolder(itemView);

            return viewHolder;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is TaskItemViewHolder taskHolder)
            {
                var item = _tasks[position];
                // The holder, not the adapter, wires the row tap, so each bind refreshes both the
                // task and the callback that the tap will use.
                taskHolder.Update(item, item.IsEnabled, _itemSelectedListener);
            }
        }
        /// <summary>
        /// Replaces the list reference wholesale, so NotifyDataSetChanged rebinds every visible row
        /// instead of applying individual item changes.
        /// </summary>
        public void Reload(List<ITaskViewModel> tasks)
        {
            _tasks = tasks;
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Implements IOnGlobalLayoutListener so that it can measure the weekday labels after
        /// layout, when their real positions are known.
        /// </summary>
        internal class TaskItemViewHolder : RecyclerView.ViewHolder, ViewTreeObserver.IOnGlobalLayoutListener
        {
            private ITaskViewModel _task;
            private Action<ITaskViewModel> _itemSelectedListener;
            private readonly View _root;
            private readonly View _layoutWeekdays;
            private readonly ImageView _imageAppliance;
            private readonly TextView _taskName;
            private readonly TextView _applianceName;
            private readonly TextView _time;
            private readonly ImageView _imageOptions;
            private readonly TextView _options;
            private readonly TextView _taskMon;
            private readonly TextView _taskTue;
            private readonly TextView _taskWed;
            private readonly TextView _taskThu;
            private readonly TextView _taskFri;
            private readonly TextView _taskSat;
            private readonly TextView _taskSun;
            private readonly TextView _lblEllipsis;

            #region Constructor
            /// <summary>
            /// Weekday labels get their localized short names once here, because the text never
            /// changes per task; Update only toggles their visibility.
            /// </summary>
            public TaskItemViewHolder(View itemView) : base(itemView)
            {
                var languageService = Resolver.Resolve<ILanguageService>();

                _root = itemView.FindViewById<View>(Resource.Id.rootView);
                _layoutWeekdays = itemView.FindViewById<View>(Resource.Id.layoutWeekdays);
                _imageAppliance = itemView.FindViewById<ImageView>(Resource.Id.imageAppliance);
                _taskName = itemView.FindViewById<TextView>(Resource.Id.taskName);
                _applianceName = itemView.FindViewById<TextView>(Resource.Id.applianceName);
                _time = itemView.FindViewById<TextView>(Resource.Id.time);
                _options = itemView.FindViewById<TextView>(Resource.Id.options);
                _imageOptions = itemView.FindViewById<ImageView>(Resource.Id.imageOptions);
                _taskMon = itemView.FindViewById<TextView>(Resource.Id.taskMon);
                _taskMon.Text = languageService.GetResourceString(StringKey.WeekdayShort1);
                _taskTue = itemView.FindViewById<TextView>(Resource.Id.taskTue);
                _taskTue.Text = languageService.GetResourceString(StringKey.WeekdayShort2);
                _taskWed = itemView.FindViewById<TextView>(Resource.Id.taskWed);
                _taskWed.Text = languageService.GetResourceString(StringKey.WeekdayShort3);
                _taskThu = itemView.FindViewById<TextView>(Resource.Id.taskThu);
                _taskThu.Text = languageService.GetResourceString(StringKey.WeekdayShort4);
                _taskFri = itemView.FindViewById<TextView>(Resource.Id.taskFri);
                _taskFri.Text = languageService.GetResourceString(StringKey.WeekdayShort5);
                _taskSat = itemView.FindViewById<TextView>(Resource.Id.taskSat);
                _taskSat.Text = languageService.GetResourceString(StringKey.WeekdayShort6);
                _taskSun = itemView.FindViewById<TextView>(Resource.Id.taskSun);
                _taskSun.Text = languageService.GetResourceString(StringKey.WeekdayShort7);
                _lblEllipsis = itemView.FindViewById<TextView>(Resource.Id.lblEllipsis);
            }
            #endregion

            /// <summary>
            /// A null task is stored and returns early, so the views keep the previous content, but
            /// SelectItem then ignores taps because _task is null.
            /// </summary>
            public void Update(ITaskViewModel task, bool isEnabled, Action<ITaskViewModel> itemSelectedListener)
            {
                _task = task;
                _itemSelectedListener = itemSelectedListener;

                if (_task is null)
                    return;

                var languageService = Resolver.Resolve<ILanguageService>();

                // Color matters
                if (isEnabled)
                {
                    // Enabled rows use the normal text colour and the model's real thumbnail;
                    // disabled rows use the greyed colour and one grey placeholder image whatever
                    // the model.
                    _taskName.SetTextColor(WellbeingMobile.Droid.Code.Common.Helpers.Util.GetColor(_root.Context, Resource.Color.actionGrey));

                    // Model types other than A9, A5, A7 and I9 keep the thumbnail from the
                    // previous binding.
                    switch (_task.ModelType)
                    {
                        case Core.Models.Cloud.Appliances.ApplianceModel.PureA9:
                        case Core.Models.Cloud.Appliances.ApplianceModel.PureA5:
                        case Core.Models.Cloud.Appliances.ApplianceModel.PureA7:
                            _imageAppliance.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(_task.ApplianceInformation, _task.ModelType));
                            break;
                        case Core.Models.Cloud.Appliances.ApplianceModel.PureI9:
                            _imageAppliance.SetImageResource(RobotHelper.GetRobotThumbnailResource(_task.ApplianceInformation));
                            break;
                    }
                }
                else
                {
                    _taskName.SetTextColor(WellbeingMobile.Droid.Code.Common.Helpers.Util.GetColor(_root.Context, Resource.Color.taskGreyed));
                    _imageAppliance.SetImageResource(Resource.Drawable.greyImage);
                }

                _taskName.Text = _task.TaskName;
                _applianceName.Text = _task.ApplianceName;
                _time.Text = _task.TimeInterval;

                // For purifier models the task properties are cast to PurifierTaskProperties; the
                // work mode picks both the option label and the icon, and Manual formats the fan
                // speed into its string.
                if (_task.ModelType == Core.Models.Cloud.Appliances.ApplianceModel.PureA9 || _task.ModelType == Core.Models.Cloud.Appliances.ApplianceModel.PureA5 || _task.ModelType == Core.Models.Cloud.Appliances.ApplianceModel.PureA7)
                {
                    var properties = _task.TaskProperties as Core.Models.Cloud.Task.PurifierTaskProperties;

                    // Work modes other than Auto and Manual leave the option text and icon
                    // from the previous binding.
                    if (properties.Workmode == Core.Models.Cloud.Appliances.PurifierWorkMode.Auto)
                    {
                        _options.Text = languageService.GetResourceString(StringKey.RemoteSmartMode);
                        _imageOptions.SetImageResource(Resource.Drawable.taskAuto);
                    }
                    else if (properties.Workmode == Core.Models.Cloud.Appliances.PurifierWorkMode.Manual)
                    {
                        _options.Text = languageService.GetResourceString(StringKey.RemoteFanSpeed, properties.FanSpeed);
                        _imageOptions.SetImageResource(Resource.Drawable.taskCustom);
                    }
                }

                if (_task.ModelType == Core.Models.Cloud.Appliances.ApplianceModel.PureI9)
                {
                    // For the robot model, a missing or non-RVC properties object falls to the
                    // else branch, because the null-conditional check yields false, and the row
                    // shows clean-everywhere.
                    var properties = _task.TaskProperties as Core.Models.Cloud.Task.RvcTaskProperties;

                    if (properties?.HasZones == true)
                    {
                        _options.Text = languageService.GetResourceString(StringKey.RemoteCleanZones);
                        _imageOptions.SetImageResource(Resource.Drawable.iconZones);
                    }
                    else
                    {
                        _options.Text = languageService.GetResourceString(StringKey.RVCCleanEverywhereHeader);
                        _imageOptions.SetImageResource(Resource.Drawable.taskEverywhere);
                    }
                }

                // Calculate the number of weekdays we can show on the device
                _root.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
                // Removing first means a rebound holder keeps only one registration;
                // OnGlobalLayout also unregisters itself after running, so the measurement happens
                // once per bind.
                _root.ViewTreeObserver.AddOnGlobalLayoutListener(this);

                // Visibility is reset from Days on every bind, so weekday labels hidden by an
                // earlier OnGlobalLayout pass come back before the new measurement.
                _taskMon.Visibility = _task.Days.Contains(DayOfWeek.Monday) ? ViewStates.Visible : ViewStates.Gone;
                _taskTue.Visibility = _task.Days.Contains(DayOfWeek.Tuesday) ? ViewStates.Visible : ViewStates.Gone;
                _taskWed.Visibility = _task.Days.Contains(DayOfWeek.Wednesday) ? ViewStates.Visible : ViewStates.Gone;
                _taskThu.Visibility = _task.Days.Contains(DayOfWeek.Thursday) ? ViewStates.Visible : ViewStates.Gone;
                _taskFri.Visibility = _task.Days.Contains(DayOfWeek.Friday) ? ViewStates.Visible : ViewStates.Gone;
                _taskSat.Visibility = _task.Days.Contains(DayOfWeek.Saturday) ? ViewStates.Visible : ViewStates.Gone;
                _taskSun.Visibility = _task.Days.Contains(DayOfWeek.Sunday) ? ViewStates.Visible : ViewStates.Gone;

                _root.Click -= SelectItem;
                // Unsubscribing and then subscribing keeps exactly one SelectItem handler on the
                // row, however many times the holder is rebound.
                _root.Click += SelectItem;
            }

            /// <summary>
            /// Reads the fields set by the latest Update, so a tap reports the task currently
            /// shown; the listener may be null, in which case nothing is called.
            /// </summary>
            private void SelectItem(object sender, EventArgs e)
            {
                if (_task is null)
                    return;

                _itemSelectedListener?.Invoke(_task);
            }

            public void OnGlobalLayout()
            {
                Rect containerBounds = new Rect();
                // The local visible rect of the weekday strip gives the right edge that each
                // label's hit rect is compared against.
                _layoutWeekdays.GetLocalVisibleRect(containerBounds);

                // Only Friday to Sunday are tested; Monday to Thursday are never hidden by this
                // pass.
                var textviews = new List<TextView> { _taskFri, _taskSat, _taskSun };
                for (int i = 0; i < textviews.Count(); i++)
                {
                    Rect rect = new Rect();
                    textviews[i].GetHitRect(rect);

                    // At the first overflowing label i, every label from i on is hidden, plus the
                    // one before it, which frees room for the ellipsis. Example: if Saturday (i=1)
                    // overflows, Saturday and Sunday go, Friday (i-1) goes too, and the row ends
                    // at Thursday followed by the ellipsis. If Friday (i=0) overflows, only Friday
                    // to Sunday go.
                    if (rect.Right > containerBounds.Right)
                    {
                        for (int x = i; x < textviews.Count(); x++)
                            textviews[x].Visibility = ViewStates.Gone;

                        if (i > 0)
                            textviews[i - 1].Visibility = ViewStates.Gone;

                        _lblEllipsis.Visibility = ViewStates.Visible;
                        break;
                    }
                }

                // Unregisters so that later layout passes, including the one caused by these
                // visibility changes, don't rerun the measurement.
                _root.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            }
        }
    }
}
