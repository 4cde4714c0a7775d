/*
 * Shows a robot's cleaning power modes as a list of radio rows and reports which one the user
 * taps. The owner passes in the modes, the ordered zones, the current mode and two flags through
 * Update, which redraws the whole list. The Adaptive mode gets its own row type. When that row is
 * enabled and selected, it lists each zone with a popup for choosing that zone's power mode.
 * Tapping a row only invokes the listener with its RobotModeItem; the adapter does not move the
 * check mark itself, so the owner must call Update again. Zone choices are written straight into
 * the RobotOrderedZone objects the owner passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Helpers;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Translations;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using MvvmMobile.Core.Mvvm.Api;
using CoreRobotHelper = WellbeingMobile.Core.Common.Helpers.RobotHelper;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class EditTaskRobotModeAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids. GetItemViewType returns AdaptiveViewHolderType only for the Adaptive
        /// mode, and OnCreateViewHolder uses the same value to pick a layout.
        /// </summary>
        public const int OptionViewHolderType = 0;
        public const int AdaptiveViewHolderType = 1;

        /// <summary>
        /// Selects colours and popup backgrounds in the holders. Every switch on it throws
        /// SwitchExpressionException for any value other than these two.
        /// </summary>
        public enum Screen
        {
            Tasks,
            RemoteControl
        }

        private Screen _screen;

        private readonly Action<RobotModeItem> _itemSelectedListener;

        /// <summary>
        /// Null until the first Update call. ItemCount is then 0, so the RecyclerView never asks to
        /// bind a position.
        /// </summary>
        private List<RobotModeItem> _items;
        
        /// <summary>
        /// Handed on to the adaptive row. The popup there changes PowerMode on these same objects.
        /// </summary>
        private List<RobotOrderedZone> _zones;
        
        /// <summary>
        /// Rows are marked checked by comparing Mode, so two items with the same Mode would both
        /// show as checked.
        /// </summary>
        private WellbeingRobotPowerModes _selectedMode;

        private bool _isAdaptiveEnabled;
        
        private bool _hasPowerLevels;

        public EditTaskRobotModeAdapter(Screen screen, Action<RobotModeItem> itemSelectedListener)
        {
            _screen = screen;
            _itemSelectedListener = itemSelectedListener;
        }
        
        public override int ItemCount => _items?.Count ?? 0;

        /// <summary>
        /// For example, an item whose Mode is Adaptive returns 1 and any other item returns 0. This
        /// must match the layout choice in OnCreateViewHolder.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = _items[position];

            if (item.Mode == WellbeingRobotPowerModes.Adaptive)
            {
                return AdaptiveViewHolderType;
            }

            return OptionViewHolderType;
        }

        /// <summary>
        /// Any viewType other than AdaptiveViewHolderType falls through to the plain option layout.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == AdaptiveViewHolderType)
            {
                var view1 = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_task_robot_mode_adaptive, parent, false);
                return new AdaptiveViewHolder(view1);
            }

            var view2 = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_task_robot_mode, parent, false);
            return new OptionViewHolder(view2);
        }

        /// <summary>
        /// The holder is matched on its runtime type, and the checked state is worked out again on
        /// every bind.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _items[position];

            switch (holder)
            {
                case OptionViewHolder optionViewHolder:
                    optionViewHolder.Update(_screen, _itemSelectedListener, item, item.Mode == _selectedMode);
                    break;
                
                case AdaptiveViewHolder adaptiveViewHolder:
                    // The full _items list is passed as the zone popup's choices.
                    // ZoneRepeaterViewHolder removes Adaptive from it.
                    adaptiveViewHolder.Update(_screen, _itemSelectedListener, item, item.Mode == _selectedMode, _isAdaptiveEnabled, 
                        _zones, _items, _hasPowerLevels);
                    break;
            }
        }
        
        /// <summary>
        /// Replaces all state at once and redraws every row with NotifyDataSetChanged. The
        /// selection is whatever selectedMode says, so call this again after the listener fires to
        /// move the check mark.
        /// </summary>
        public void Update(List<RobotModeItem> items, List<RobotOrderedZone> zones, WellbeingRobotPowerModes selectedMode, 
            bool isAdaptiveEnabled, bool hasPowerLevels)
        {
            _items = items;
            _zones = zones;
            _selectedMode = selectedMode;
            _isAdaptiveEnabled = isAdaptiveEnabled;
            _hasPowerLevels = hasPowerLevels;

            NotifyDataSetChanged();
        }

        public class OptionViewHolder : RecyclerView.ViewHolder
        {
            private Screen _screen;
            
            private Action<RobotModeItem> _itemSelectedListener;

            private RobotModeItem _item;

            private readonly View _divider;
            private readonly RadioButton _radioMode;
            private readonly TextView _lblModeTitle;
            private readonly TextView _lblModeDesc;

            public OptionViewHolder(View itemView) : base(itemView)
            {
                _divider = itemView.FindViewById<View>(Resource.Id.divider);
                _radioMode = itemView.FindViewById<RadioButton>(Resource.Id.radioButton);
                _lblModeTitle = itemView.FindViewById<TextView>(Resource.Id.tvTaskRobotModeTitle);
                _lblModeDesc = itemView.FindViewById<TextView>(Resource.Id.tvTaskRobotModeDescription);

                // Both handlers are attached once and read _item and _itemSelectedListener only at
                // click time. A recycled holder therefore reports the item it was last bound to.
                itemView.Click += (s, e) => _itemSelectedListener?.Invoke(_item);
                _radioMode.Click += (s, e) => _itemSelectedListener?.Invoke(_item);
            }

            public void Update(Screen screen, Action<RobotModeItem> itemSelectedListener, RobotModeItem item, bool setSelected)
            {
                _screen = screen;
                _itemSelectedListener = itemSelectedListener;

                _item = item;

                // A null item keeps the text and check state from the previous bind.
                if (_item == null)
                    return;

                _lblModeTitle.Text = _item.Title;
                _lblModeDesc.Text = _item.Description;
                _radioMode.Checked = setSelected;

                // Only the divider colour depends on the screen here.
                int dividerColor = screen switch
                {
                    Screen.RemoteControl => Resource.Color.robot_divider_color_clean_step_different,
                    Screen.Tasks => Resource.Color.backgroundColorGrey,
                    _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(screen)
                };

                _divider.SetBackgroundColor(Util.GetColor(_divider.Context, dividerColor));
            }
        }

        public class AdaptiveViewHolder : RecyclerView.ViewHolder
        {
            private Action<RobotModeItem> _itemSelectedListener;

            private RobotModeItem _item;

            private readonly View _itemView;
            private readonly RadioButton _radioMode;
            private readonly TextView _lblModeTitle;
            private readonly TextView _lblModeDesc;
            private readonly RepeaterView _zonesRepeaterView;
            private readonly ZonesRepeaterViewAdapter _zonesAdapter;

            public AdaptiveViewHolder(View itemView) : base(itemView)
            {
                _itemView = itemView;
                _radioMode = itemView.FindViewById<RadioButton>(Resource.Id.radioButton);
                _lblModeTitle = itemView.FindViewById<TextView>(Resource.Id.tvTaskRobotModeTitle);
                _lblModeDesc = itemView.FindViewById<TextView>(Resource.Id.tvTaskRobotModeDescription);

                // Clicks go through NotifyChange, which drops them while the radio button is
                // disabled.
                itemView.Click += (s, e) => NotifyChange();
                _radioMode.Click += (s, e) => NotifyChange();
                
                _zonesRepeaterView = itemView.FindViewById<RepeaterView>(Resource.Id.rvSelectedRobotZones);
                _zonesAdapter = new ZonesRepeaterViewAdapter();
                _zonesRepeaterView.SetAdapter(_zonesAdapter);
            }

            public void Update(Screen screen, Action<RobotModeItem> itemSelectedListener, RobotModeItem item, bool setSelected, 
                bool isAdaptiveEnabled, List<RobotOrderedZone> zones, List<RobotModeItem> powerModes, bool hasPowerLevels)
            {
                _itemSelectedListener = itemSelectedListener;

                _item = item;

                if (_item == null)
                    return;

                _lblModeTitle.Text = _item.Title;
                // When adaptive cleaning is off, the row explains why through DisabledDescription
                // instead of showing the normal description.
                _lblModeDesc.Text = isAdaptiveEnabled ? _item.Description : _item.DisabledDescription;
                _radioMode.Checked = setSelected;
                _radioMode.Enabled = isAdaptiveEnabled;

                // The row background is set only in the disabled case.
                if (!isAdaptiveEnabled)
                {
                    int color = screen switch
                    {
                        Screen.RemoteControl => Resource.Color.white,
                        Screen.Tasks => Resource.Color.listItemGreyClickable,
                        _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(screen)
                    };

                    _itemView.SetBackgroundColor(Util.GetColor(_itemView.Context, color));
                }

                // The zone list is shown only while adaptive cleaning is enabled.
                _zonesRepeaterView.Visibility = isAdaptiveEnabled ? ViewStates.Visible : ViewStates.Gone;
                // Zones are passed only when this row is selected. Otherwise the inner adapter
                // gets null, reports zero items, and an enabled but unselected row shows an empty
                // zone list.
                _zonesAdapter.Update(screen, setSelected ? zones : null, powerModes, hasPowerLevels);
            }

            /// <summary>
            /// Guards on the radio button's Enabled flag, which Update sets from isAdaptiveEnabled,
            /// so row and radio clicks both respect it.
            /// </summary>
            private void NotifyChange()
            {
                if (!_radioMode.Enabled)
                    return;

                _itemSelectedListener?.Invoke(_item);
            }
            
            /// <summary>
            /// Feeds the zone rows to the RepeaterView. It holds whatever Update last passed and
            /// rebuilds on each Update.
            /// </summary>
            private class ZonesRepeaterViewAdapter : RepeaterView.Adapter
            {
                private Screen _screen;
                
                private List<RobotOrderedZone> _zones;
                
                private List<RobotModeItem> _powerModes;
                
                private bool _hasPowerLevels;
        
                protected override int ItemCount => _zones?.Count ?? 0;
        
                protected override RepeaterView.ViewHolder OnCreateViewHolder(ViewGroup parent)
                {
                    var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_robot_zone, parent, false);
                    return new ZoneRepeaterViewHolder(view);
                }
        
                protected override void OnBindViewHolder(RepeaterView.ViewHolder holder, int position)
                {
                    if (holder is ZoneRepeaterViewHolder viewHolder)
                        viewHolder.Update(_screen, _zones?[position], _powerModes, _hasPowerLevels);
                }

                /// <summary>
                /// powerModes is the parent's full mode list. Filtering happens per zone row.
                /// </summary>
                public void Update(Screen screen, List<RobotOrderedZone> zones, List<RobotModeItem> powerModes, bool hasPowerLevels)
                {
                    _screen = screen;
                    _zones = zones;
                    _powerModes = powerModes;
                    _hasPowerLevels = hasPowerLevels;

                    NotifyDataSetChanged();
                }
            }
            
            /// <summary>
            /// Draws one zone with its name and current power mode. It owns the popup for changing
            /// that mode and handles the popup's item clicks itself.
            /// </summary>
            private class ZoneRepeaterViewHolder : RepeaterView.ViewHolder, AdapterView.IOnItemClickListener
            {
                private Screen _screen;
                
                private RobotOrderedZone _zone;
                
                /// <summary>
                /// Each entry holds the mode, its display title and its icon resource. The same
                /// array is shown in the popup and indexed by OnItemClick, so positions line up.
                /// </summary>
                private (WellbeingRobotPowerModes, string, int)[] _powerModes;

                private WellbeingRobotPowerModes _selectedMode;
                
                private bool _hasPowerLevels;

                private readonly TextView _nameLabel;
                private readonly TextView _powerLabel;
                private readonly ImageView _moreImageView;
        
                private ListPopupWindow _popupWindow;

                public ZoneRepeaterViewHolder(View itemView) : base(itemView)
                {
                    _nameLabel = itemView.FindViewById<TextView>(Resource.Id.tvOutputValue);
                    _powerLabel = itemView.FindViewById<TextView>(Resource.Id.tvOutputValueBold);
                    _moreImageView = itemView.FindViewById<ImageView>(Resource.Id.ivMore);

                    // A new popup is built on every tap, anchored to the icon, half the device
                    // width wide, with this holder as the click listener.
                    _moreImageView.Click += (s, e) =>
                    {
                        _popupWindow = new ListPopupWindow(itemView.Context);
                        
                        var backgroundDrawable = _screen switch
                        {
                            Screen.RemoteControl => Resource.Drawable.rounded_gray_popup_remote_control,
                            Screen.Tasks => Resource.Drawable.rounded_white_background,
                            _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(_screen)
                        };

                        _popupWindow.SetBackgroundDrawable(ContextCompat.GetDrawable(itemView.Context, backgroundDrawable));
                        // _selectedMode comes from the last RefreshView, so the popup marks the
                        // mode currently shown on the label.
                        var adapter = new ListPopupWindowAdapter(itemView.Context, _powerModes, _selectedMode);
                        _popupWindow.Width = Util.GetDeviceWidth() / 2;
                        _popupWindow.AnchorView = _moreImageView;
                        _popupWindow.SetAdapter(adapter);
                        _popupWindow.SetOnItemClickListener(this);
                        _popupWindow.Show();
                    };
                }
                
                /// <summary>
                /// position indexes _powerModes, because that array is what the popup adapter
                /// lists. The chosen mode is converted with TransformPowerMode and written into the
                /// shared zone object, then the label is redrawn and the popup closed.
                /// </summary>
                public void OnItemClick(AdapterView parent, View view, int position, long id)
                {
                    _zone.PowerMode = CoreRobotHelper.TransformPowerMode(_powerModes[position].Item1, _hasPowerLevels);
                    RefreshView();
                    _popupWindow?.Dismiss();
                }
                
                public void Update(Screen screen, RobotOrderedZone zone, List<RobotModeItem> powerModes, bool hasPowerLevels)
                {
                    // The screen is stored even when the zone is null, so the popup background
                    // follows the current screen.
                    _screen = screen;
                    
                    // A null zone leaves the previous zone and modes in place.
                    if (zone == null) return;

                    _zone = zone;
                    // Adaptive is removed so a zone cannot be given the adaptive mode. If
                    // powerModes is null, _powerModes stays null.
                    _powerModes = powerModes?
                        .Where(p => p.Mode != WellbeingRobotPowerModes.Adaptive)
                        .Select(p => (p.Mode, p.Title, p.Mode.GetPowerModeIcon(hasPowerLevels)))
                        .ToArray();
                    _hasPowerLevels = hasPowerLevels;
                    
                    RefreshView();
                }
                
                /// <summary>
                /// Works out the mode to show and the popup check mark. A zone with no PowerMode
                /// uses DefaultPowerMode, and any other value passes through TransformPowerMode
                /// with the same hasPowerLevels flag.
                /// </summary>
                private void RefreshView()
                {
                    if (_zone == null) return;

                    // The language service is looked up on every refresh rather than cached.
                    var languageService = Resolver.Resolve<ILanguageService>();
                    _selectedMode = _zone.PowerMode.HasValue ? 
                        CoreRobotHelper.TransformPowerMode(_zone.PowerMode, _hasPowerLevels) : 
                        CoreRobotHelper.DefaultPowerMode(_hasPowerLevels);

                    // The name and power are split across two labels. For example, "Kitchen - " is
                    // followed by the translated power text in the bold label.
                    _nameLabel.Text = _zone.ZoneName + " - ";
                    _powerLabel.Text = languageService.GetResourceString(_selectedMode.PowerModeText(_hasPowerLevels));
                }
            }
            
            /// <summary>
            /// Backs the popup list with the mode tuples. It puts a check mark on the tuple whose
            /// mode equals the mode passed at construction.
            /// </summary>
            private class ListPopupWindowAdapter : BaseAdapter<(WellbeingRobotPowerModes, string, int)>
            {
                private LayoutInflater _layoutInflater;
                
                private (WellbeingRobotPowerModes, string, int)[] _items;

                private WellbeingRobotPowerModes _selectedMode;
    
                public ListPopupWindowAdapter(Context context, (WellbeingRobotPowerModes, string, int)[] itemList, 
                    WellbeingRobotPowerModes selectedMode)
                {
                    _layoutInflater = LayoutInflater.From(context);
                    _items = itemList;
                    _selectedMode = selectedMode;
                }
    
                public override (WellbeingRobotPowerModes, string, int) this[int position] => _items[position];

                public override int Count => _items.Count();

                /// <summary>
                /// Every id is 0. OnItemClick uses only the position.
                /// </summary>
                public override long GetItemId(int position) => 0;
    
                /// <summary>
                /// Rows are reused through convertView, and their ModeViewHolder is kept in Tag so
                /// views are looked up only when a row is first inflated.
                /// </summary>
                public override View GetView(int position, View convertView, ViewGroup parent)
                {
                    ModeViewHolder viewHolder;
                    if (convertView == null)
                    {
                        convertView = _layoutInflater.Inflate(Resource.Layout.view_spinner_mode, null);
                        viewHolder = new ModeViewHolder(convertView);
                        convertView.Tag = viewHolder;
                    }
                    else
                    {
                        viewHolder = (ModeViewHolder)convertView.Tag;
                    }
    
                    var item = this[position];
                    var setSelected = _selectedMode == item.Item1;
                    // For example, with three modes only position 2 counts as last, so only that
                    // row hides its separator.
                    var isLastItem = position == _items.Count() - 1;
                    viewHolder.Update(item.Item2, item.Item3, setSelected, isLastItem);
                    return convertView;
                }
            }
    
            /// <summary>
            /// Used only to hold the popup row's view references. The popup is driven by a
            /// BaseAdapter, not a RecyclerView.
            /// </summary>
            private class ModeViewHolder : RecyclerView.ViewHolder
            {
                private TextView _lblMode;
                
                private ImageView _imgMode;
                
                private ImageView _imgSelected;

                private View _seperator;
    
                public ModeViewHolder(View view) : base(view)
                {
                    _lblMode = view.FindViewById<TextView>(Resource.Id.tvMode);
                    _imgMode = view.FindViewById<ImageView>(Resource.Id.ivMode);
                    _imgSelected = view.FindViewById<ImageView>(Resource.Id.ivSelected);
                    _seperator = view.FindViewById<View>(Resource.Id.separator);
                }
    
                public void Update(string text, int iconResource, bool isSelected, bool isLastItem)
                {
                    _lblMode.Text = text;
                    _imgMode.SetImageResource(iconResource);
                    _imgSelected.Visibility = isSelected ? ViewStates.Visible : ViewStates.Gone;
                    // Invisible rather than Gone keeps the separator's space, so the last row has
                    // the same height as the others.
                    _seperator.Visibility = isLastItem ? ViewStates.Invisible : ViewStates.Visible;
                }
            }
        }
    }
}
