/*
 * Android fragment for creating or editing a scheduled purifier task: its name, an enabled switch,
 * a mode row, start and end times, weekday toggles, and save and delete buttons. User input on the
 * widgets is pushed into the view model, and ViewModel_PropertyChanged pushes view-model changes
 * back into the widgets. The layout is inflated once and kept in _fragmentView. OnCreateView sets
 * _shouldInitialize on that first inflation, OnViewCreated then runs SetUpUI to look up widgets
 * and attach handlers, and OnPause clears the flag. Because of this, a fragment shown again reuses
 * its widgets instead of adding a second set of handlers.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class SaveTaskPurifierFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IEditTaskPurifierViewModel>
    {
        TextInputLayout _nameLayout;
        EditTextWithClearButton _nameBox;

        TextView _lblMode;
        TextView _lblStartTime;
        TextView _lblEndTime;
        TextView _txtStartTime;
        TextView _txtEndtime;
        Button _btnSave;
        Button _btnDelete;
        Button _btnMon;
        Button _btnTue;
        Button _btnWed;
        Button _btnThu;
        Button _btnFri;
        Button _btnSat;
        Button _btnSun;
        ProgressBar _spnSaving;
        ProgressBar _spnDeleting;
        View _layoutBtnDelete;
        /// <summary>
        /// Inflated layout kept for the fragment's lifetime, so every widget field set in SetUpUI
        /// keeps pointing at the views returned by later OnCreateView calls.
        /// </summary>
        View _fragmentView;
        View _layoutEnabled;
        Switch _switchEnabled;
        /// <summary>
        /// True only between a fresh inflation and the next OnPause; it gates SetUpUI so click and
        /// text handlers are attached once per inflated view.
        /// </summary>
        bool _shouldInitialize;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates only when nothing is cached; later calls return the same view, and
            // _shouldInitialize is left as it is.
            if (_fragmentView == null)
            {
                _fragmentView = inflater.Inflate(Resource.Layout.fragment_task_purifier_save, null);
                _shouldInitialize = true;
            }
            return _fragmentView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (_shouldInitialize)
            {
                SetUpUI();
            }
            // Copies a non-blank view-model name into the box on each view creation. Setting the
            // text fires AfterTextChanged, which writes the same value back into the view model.
            if (!string.IsNullOrWhiteSpace(ViewModel.Name.Value))
            {
                _nameBox.Text = ViewModel.Name.Value;
                RefreshNameHelperText();
            }
        }

        public override void OnResume()
        {
            // Hides the bottom navigation only when the host is a BottomNavigationActivity; for
            // any other host the cast yields null and nothing happens.
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
        }

        public override void OnPause()
        {
            base.OnPause();
            _shouldInitialize = false;
        }

        public override bool OnBackPressed()
        {
            // Back is routed to the view model's cancel command and reported as handled by
            // returning true. This happens even when there is no view model or command.
            ViewModel?.CancelCommand?.Execute();
            return true;
        }

        /// <summary>
        /// Maps view-model property names to widget updates. Most branches return early; StartTime,
        /// ScheduleMode and Days fall through to the later checks, which cannot match the same
        /// name.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (e.PropertyName == "IsEnabled")
            {
                _switchEnabled.Checked = ViewModel.IsEnabled;
            }

            if (e.PropertyName == "Name")
            {
                // Compares the values before assigning. Assigning the text fires AfterTextChanged,
                // which writes Name again, so an unconditional assignment would reset the box on
                // every keystroke.
                if (_nameBox.Text != ViewModel.Name.Value)
                {
                    _nameBox.Text = ViewModel.Name.Value;
                }
                RefreshNameHelperText();
                return;
            }

            if (e.PropertyName == "SaveCommandEnabled")
            {
                SetSaveButtonEnabled();
                return;
            }

            if (e.PropertyName == "IsDeleting")
            {
                // While a delete runs, the button is disabled and its label emptied so the spinner
                // shows in its place. When the delete ends, the localized label is restored.
                _btnDelete.Enabled = !ViewModel.IsDeleting;

                if (ViewModel.IsDeleting)
                {
                    _spnDeleting.Visibility = ViewStates.Visible;
                    _btnDelete.Text = "";
                }
                else
                {
                    _spnDeleting.Visibility = ViewStates.Invisible;
                    _btnDelete.Text = LanguageService.GetResourceString(StringKey.TasksDelete);
                }
                return;
            }

            if (e.PropertyName == "IsSaving")
            {
                // Same pattern as deleting: the save label is blanked while the spinner is
                // visible, then restored from the SaveButton string.
                _btnSave.Enabled = !ViewModel.IsSaving;

                if (ViewModel.IsSaving)
                {
                    _spnSaving.Visibility = ViewStates.Visible;
                    _btnSave.Text = "";
                }
                else
                {
                    _spnSaving.Visibility = ViewStates.Invisible;
                    _btnSave.Text = LanguageService.GetResourceString(StringKey.SaveButton);
                }
                return;
            }

            if (e.PropertyName == "EditMode")
            {
                // The title comes from EditMode: EditTaskTitle when editing an existing task,
                // AddTaskTitle when adding a new one.
                InitCommonUIElements(ViewModel.EditMode ? LanguageService.GetResourceString(StringKey.EditTaskTitle) : LanguageService.GetResourceString(StringKey.AddTaskTitle));
                if (ViewModel.EditMode)
                {
                    _layoutEnabled.Visibility = ViewStates.Visible;
                    _layoutBtnDelete.Visibility = ViewStates.Visible;
                }
                else
                {
                    // When adding, the enabled switch and delete rows are removed from layout. The
                    // save button gets the centered width so it does not sit beside an empty slot.
                    _layoutEnabled.Visibility = ViewStates.Gone;
                    _layoutBtnDelete.Visibility = ViewStates.Gone;
                    _btnSave.LayoutParameters.Width = Resources.GetDimensionPixelSize(Resource.Dimension.layout_width_save_button_center);
                }
                return;
            }

            if (e.PropertyName == "FanSpeed")
            {
                SetMode();
                return;
            }

            if (e.PropertyName == "StartTime")
            {
                // The time text is made visible only once a value arrives. The label is restyled
                // in the same step so it matches a chosen time.
                _txtStartTime.Visibility = ViewStates.Visible;
                _txtStartTime.Text = ViewModel.StartTime.ToShortTimeString();
                _lblStartTime.SetTextAppearance(Resource.Style.Wellbeing_StyleGuide_Text);
            }

            if (e.PropertyName == "EndTime")
            {
                _txtEndtime.Visibility = ViewStates.Visible;
                _txtEndtime.Text = ViewModel.EndTime.ToShortTimeString();
                _lblEndTime.SetTextAppearance(Resource.Style.Wellbeing_StyleGuide_Text);
                return;
            }

            if (e.PropertyName == "ScheduleMode")
            {
                SetMode();
            }

            if (e.PropertyName == "Days")
            {
                // Marks the button of each day listed in Days as selected. Days not in the list
                // are not touched here.
                foreach (DayOfWeek day in ViewModel.Days)
                {
                    switch (day)
                    {
                        case DayOfWeek.Monday:
                            _btnMon.Selected = true;
                            break;
                        case DayOfWeek.Tuesday:
                            _btnTue.Selected = true;
                            break;
                        case DayOfWeek.Wednesday:
                            _btnWed.Selected = true;
                            break;
                        case DayOfWeek.Thursday:
                            _btnThu.Selected = true;
                            break;
                        case DayOfWeek.Friday:
                            _btnFri.Selected = true;
                            break;
                        case DayOfWeek.Saturday:
                            _btnSat.Selected = true;
                            break;
                        case DayOfWeek.Sunday:
                            _btnSun.Selected = true;
                            break;
                    }
                }
            }
        }

        private void SetSaveButtonEnabled()
        {
            // Mirrors SaveCommandEnabled onto the button. This runs once at the end of SetUpUI and
            // again on every SaveCommandEnabled change.
            _btnSave.Enabled = ViewModel.SaveCommandEnabled;
        }

        /// <summary>
        /// Must run after the view exists, because every lookup goes through View. It localizes the
        /// labels, stores widget references and attaches handlers, then syncs the save button state
        /// and the mode text.
        /// </summary>
        private void SetUpUI()
        {
            View.FindViewById<TextView>(Resource.Id.lbl_task_name).Text = LanguageService.GetResourceString(StringKey.TaskNameGeneric);

            _layoutEnabled = View.FindViewById<View>(Resource.Id.layout_task_enabled);
            _switchEnabled = View.FindViewById<Switch>(Resource.Id.switch_enabled);
            // Defaults to unchecked when no view model is set yet.
            _switchEnabled.Checked = ViewModel?.IsEnabled ?? false;
            // Listens to Click rather than a checked-change event. A programmatic Checked
            // assignment from the IsEnabled branch therefore does not write back into the view
            // model.
            _switchEnabled.Click += (sender, e) =>
            {
                ViewModel.IsEnabled = _switchEnabled.Checked;
            };

            _nameLayout = View.FindViewById<TextInputLayout>(Resource.Id.layout_name);
            _nameLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementNamePlaceholder);
            _nameBox = View.FindViewById<EditTextWithClearButton>(Resource.Id.txt_name);
            // Every text edit, including the clear button and programmatic assignment, is pushed
            // into the view model's Name value.
            _nameBox.AfterTextChanged += (o, arg) =>
            {
                ViewModel.Name.Value = _nameBox.Text;
            };

            View.FindViewById<TextView>(Resource.Id.lbl_actions).Text = LanguageService.GetResourceString(StringKey.RemoteOptions);
            View.FindViewById<TextView>(Resource.Id.lbl_invoke_at).Text = LanguageService.GetResourceString(StringKey.AddTaskStartTime);

            View fanSpeedRow = View.FindViewById<View>(Resource.Id.layout_row_fan_speed);
            fanSpeedRow.FindViewById<TextView>(Resource.Id.lbl_fan_speed).Text = LanguageService.GetResourceString(StringKey.RemoteModeTitle);
            _lblMode = fanSpeedRow.FindViewById<TextView>(Resource.Id.txt_fan_speed);
            // Tapping anywhere on the fan speed row opens the mode view through the view model.
            // The chosen value comes back through the FanSpeed or ScheduleMode branches, which
            // call SetMode.
            fanSpeedRow.Click += (sender, e) =>
            {
                ViewModel.ShowModeViewCommand.Execute();
            };

            _lblStartTime = View.FindViewById<TextView>(Resource.Id.lbl_start_time);
            _lblStartTime.Text = LanguageService.GetResourceString(StringKey.AddTaskStartAt);

            _lblEndTime = View.FindViewById<TextView>(Resource.Id.lbl_end_time);
            _lblEndTime.Text = LanguageService.GetResourceString(StringKey.AddTaskEndAt); ;

            View.FindViewById<TextView>(Resource.Id.lbl_schedule).Text = LanguageService.GetResourceString(StringKey.AddTaskRunEvery);

            _txtStartTime = View.FindViewById<TextView>(Resource.Id.txt_start_time);
            _txtEndtime = View.FindViewById<TextView>(Resource.Id.txt_end_time);

            // Both time rows share one handler, which tells them apart by the clicked view's Id.
            View.FindViewById<RelativeLayout>(Resource.Id.layout_time_start).Click += TimeSelectOnClick;
            View.FindViewById<RelativeLayout>(Resource.Id.layout_time_end).Click += TimeSelectOnClick;

            SetupWeekdays();

            _btnSave = View.FindViewById<Button>(Resource.Id.btn_save);
            _btnSave.Text = LanguageService.GetResourceString(StringKey.SaveButton);
            _btnSave.Click += (sender, e) =>
            {
                // Checks SaveCommandEnabled again at click time, in addition to the button's
                // Enabled state.
                if (ViewModel.SaveCommandEnabled)
                {
                    ViewModel.SaveCommand.Execute();
                }
            };

            _btnDelete = View.FindViewById<Button>(Resource.Id.btn_delete);
            _btnDelete.Text = LanguageService.GetResourceString(StringKey.TasksDelete);
            _btnDelete.Click += (sender, e) =>
            {
                ViewModel?.DeleteCommand?.Execute();
            };

            _spnSaving = View.FindViewById<ProgressBar>(Resource.Id.spin_saving);
            _spnDeleting = View.FindViewById<ProgressBar>(Resource.Id.spin_deleting);

            _layoutBtnDelete = View.FindViewById<View>(Resource.Id.layout_btn_delete);

            SetSaveButtonEnabled();
            SetMode();
        }

        /// <summary>
        /// A valid name of 15 or more characters still gets the NameError helper text. For example,
        /// a 20-character name passes IsValid but shows the error, while a 10-character name clears
        /// the helper text. An invalid name shows the enter-name instruction instead.
        /// </summary>
        private void RefreshNameHelperText()
        {
            if (ViewModel.Name.IsValid)
            {
                _nameLayout.HelperText = ViewModel.Name.Value.Length >= 15 ? LanguageService.GetResourceString(StringKey.AccountManagementNameError) : "";
            }
            else
            {
                _nameLayout.HelperText = LanguageService.GetResourceString(StringKey.AccountManagementEnterNameInstruction);
            }
        }

        /// <summary>
        /// Binds the seven day buttons to localized short names (WeekdayShort1 is Monday through
        /// WeekdayShort7 for Sunday). Each click passes its own DayOfWeek and the clicked button.
        /// </summary>
        private void SetupWeekdays()
        {
            _btnMon = View.FindViewById<Button>(Resource.Id.btn_day_monday);
            _btnTue = View.FindViewById<Button>(Resource.Id.btn_day_tuesday);
            _btnWed = View.FindViewById<Button>(Resource.Id.btn_day_wednesday);
            _btnThu = View.FindViewById<Button>(Resource.Id.btn_day_thursday);
            _btnFri = View.FindViewById<Button>(Resource.Id.btn_day_friday);
            _btnSat = View.FindViewById<Button>(Resource.Id.btn_day_saturday);
            _btnSun = View.FindViewById<Button>(Resource.Id.btn_day_sunday);

            _btnMon.Text = LanguageService.GetResourceString(StringKey.WeekdayShort1);
            _btnTue.Text = LanguageService.GetResourceString(StringKey.WeekdayShort2);
            _btnWed.Text = LanguageService.GetResourceString(StringKey.WeekdayShort3);
            _btnThu.Text = LanguageService.GetResourceString(StringKey.WeekdayShort4);
            _btnFri.Text = LanguageService.GetResourceString(StringKey.WeekdayShort5);
            _btnSat.Text = LanguageService.GetResourceString(StringKey.WeekdayShort6);
            _btnSun.Text = LanguageService.GetResourceString(StringKey.WeekdayShort7);

            _btnMon.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Monday, sender as Button);
            };

            _btnTue.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Tuesday, sender as Button);
            };

            _btnWed.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Wednesday, sender as Button);
            };

            _btnThu.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Thursday, sender as Button);
            };

            _btnFri.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Friday, sender as Button);
            };

            _btnSat.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Saturday, sender as Button);
            };

            _btnSun.Click += (sender, e) =>
            {
                WeekDayClicked(DayOfWeek.Sunday, sender as Button);
            };
        }

        private void WeekDayClicked(DayOfWeek dayOfWeek, Button sender)
        {
            // A sender that is not a Button is ignored.
            if (sender == null) { return; }
            // Toggles the button first, then sends the command matching its new state. For
            // example, tapping an unselected Monday selects it and executes AddDayCommand(Monday);
            // tapping it again deselects it and executes RemoveDayCommand(Monday).
            sender.Selected = !sender.Selected;
            if (sender.Selected)
            {
                ViewModel.AddDayCommand.Execute(dayOfWeek);
            }
            else
            {
                ViewModel.RemoveDayCommand.Execute(dayOfWeek);
            }
        }

        private void TimeSelectOnClick(object sender, EventArgs eventArgs)
        {
            // The callback runs when a time is picked. It reads the row Id from the captured
            // sender to decide whether the value is the start or the end time.
            var timePickerFragment = TimePickerFragment.NewInstance(delegate (DateTime time)
            {
                View view = sender as View;
                
                if (view.Id == Resource.Id.layout_time_start)
                {
                    _lblStartTime.SetTextAppearance(Resource.Style.Wellbeing_StyleGuide_Text);
                    // Assigning StartTime or EndTime lets the view model report the change, and
                    // the matching branch of ViewModel_PropertyChanged then shows the formatted
                    // time.
                    ViewModel.StartTime = time;
                }
                else if (view.Id == Resource.Id.layout_time_end)
                {
                    _lblEndTime.SetTextAppearance(Resource.Style.Wellbeing_StyleGuide_Text);
                    ViewModel.EndTime = time;
                }

            }, 0, 0);

            // Shown through ChildFragmentManager, so the picker belongs to this fragment.
            timePickerFragment.Show(ChildFragmentManager, string.Empty);
        }

        private void SetMode()
        {
            // Shows the view model's ModeValue text. This is called after setup and on FanSpeed
            // and ScheduleMode changes.
            _lblMode.Text = ViewModel.ModeValue;
        }
    }
}
