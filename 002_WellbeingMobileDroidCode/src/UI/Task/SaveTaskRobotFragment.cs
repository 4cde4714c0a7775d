/*
 * Add or edit screen for a robot cleaning task: a name, an enabled switch, clean and mode
 * summaries, a start time and weekdays, plus save and delete buttons. The inflated view is cached
 * in _fragmentView, and SetUpUI runs only after the first inflation, so returning to the fragment
 * reuses the already wired controls. Click and text handlers push user input into the view model.
 * ViewModel_PropertyChanged maps each named property back to its control. Saving, deleting and
 * cancelling are delegated to view model commands.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using System;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class SaveTaskRobotFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IEditTaskRobotViewModel>
    {
        TextInputLayout _nameLayout;
        EditTextWithClearButton _nameBox;

        LinearLayout _layoutClean;
        TextView _lblClean;

        TextView _lblMode;

        TextView _lblStartTime;
        TextView _txtStartTime;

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
        /// Inflated once and returned from every later OnCreateView call.
        /// </summary>
        View _fragmentView;

        Switch _switchEnabled;
        View _layoutEnabled;

        /// <summary>
        /// True only between a fresh inflation and the next OnPause; it gates SetUpUI so that
        /// handlers are attached once per inflated view.
        /// </summary>
        bool _shouldInitialize;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Example: the first OnCreateView inflates the layout and sets the flag, OnViewCreated
            // runs SetUpUI, and OnPause clears the flag; coming back returns the cached view and
            // skips SetUpUI.
            if (_fragmentView == null)
            {
                _fragmentView = inflater.Inflate(Resource.Layout.fragment_task_robot, null);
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

            // A non-blank name is copied into the box on every view creation; this also fires
            // AfterTextChanged, which writes the same text back to Name.
            if (!string.IsNullOrWhiteSpace(ViewModel.Name.Value))
            {
                _nameBox.Text = ViewModel.Name.Value;
                RefreshNameHelperText();
            }
        }

        public override void OnResume()
        {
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
            // Back maps to CancelCommand; true is returned even when no command runs.
            ViewModel?.CancelCommand?.Execute();
            return true;
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (e.PropertyName == "IsEnabled")
            {
                _switchEnabled.Checked = ViewModel.IsEnabled;
            }

            if (e.PropertyName == "Name")
            {
                // The comparison keeps a change that came from the text box itself from being
                // written back into it, which would replace the text and fire AfterTextChanged
                // again.
                if (_nameBox.Text != ViewModel.Name.Value)
                {
                    _nameBox.Text = ViewModel.Name.Value;
                }
                RefreshNameHelperText();
            }

            if (e.PropertyName == "SaveCommandEnabled")
            {
                SetSaveButtonEnabled();
            }

            if (e.PropertyName == "ModeValue")
            {
                SetMode();
            }

            if (e.PropertyName == "CleanValue")
            {
                SetClean();
            }

            if (e.PropertyName == "CanUseZoneCleaning")
            {
                _layoutClean.Visibility = ViewModel.CanUseZoneCleaning ? ViewStates.Visible : ViewStates.Gone;
            }

            if (e.PropertyName == "IsDeleting")
            {
                // While deleting, the button is disabled and its text cleared so the spinner shows
                // in its place; afterwards the spinner is made Invisible, not Gone, so it keeps
                // its layout space.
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
            }

            if (e.PropertyName == "IsSaving")
            {
                // Saving follows the same pattern and restores the localised Save label when done.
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
            }

            if (e.PropertyName == "EditMode")
            {
                // The title follows EditMode. The enabled switch and the delete button appear only
                // when editing, and in add mode the save button gets the fixed save_button_width.
                InitCommonUIElements(ViewModel.EditMode ? LanguageService.GetResourceString(StringKey.EditTaskTitle) : LanguageService.GetResourceString(StringKey.AddTaskTitle));
                if (ViewModel.EditMode)
                {
                    _layoutEnabled.Visibility = ViewStates.Visible;
                    _layoutBtnDelete.Visibility = ViewStates.Visible;
                }
                else
                {
                    _layoutEnabled.Visibility = ViewStates.Gone;
                    _layoutBtnDelete.Visibility = ViewStates.Gone;
                    _btnSave.LayoutParameters.Width = Resources.GetDimensionPixelSize(Resource.Dimension.save_button_width);
                }
            }

            if (e.PropertyName == "StartTime")
            {
                _txtStartTime.Visibility = ViewStates.Visible;
                // ToShortTimeString uses the current culture's short time pattern; the label is
                // restyled to TextBlack once a time exists.
                _txtStartTime.Text = ViewModel.StartTime.ToShortTimeString();
                _lblStartTime.SetTextAppearance(Resource.Style.TextBlack);
            }

            if (e.PropertyName == "Days")
            {
                // Only days in the list are marked selected; buttons for other days keep whatever
                // Selected state they already had.
                foreach (DayOfWeek d in ViewModel.Days)
                {
                    switch (d)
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

            if (e.PropertyName == "DisabledDays")
            {
                // Listed days are disabled; no branch in this handler re-enables a day button.
                foreach (DayOfWeek d in ViewModel.DisabledDays)
                {
                    switch (d)
                    {
                        case DayOfWeek.Monday:
                            _btnMon.Enabled = false;
                            break;
                        case DayOfWeek.Tuesday:
                            _btnTue.Enabled = false;
                            break;
                        case DayOfWeek.Wednesday:
                            _btnWed.Enabled = false;
                            break;
                        case DayOfWeek.Thursday:
                            _btnThu.Enabled = false;
                            break;
                        case DayOfWeek.Friday:
                            _btnFri.Enabled = false;
                            break;
                        case DayOfWeek.Saturday:
                            _btnSat.Enabled = false;
                            break;
                        case DayOfWeek.Sunday:
                            _btnSun.Enabled = false;
                            break;
                    }
                }
            }
        }

        void SetSaveButtonEnabled()
        {
            _btnSave.Enabled = ViewModel.SaveCommandEnabled;
        }

        void SetUpUI()
        {
            var nameLable = View.FindViewById<TextView>(Resource.Id.nameLable);
            nameLable.Text = LanguageService.GetResourceString(StringKey.TaskNameGeneric);

            _layoutEnabled = View.FindViewById<View>(Resource.Id.layoutEnabled);
            _switchEnabled = View.FindViewById<Switch>(Resource.Id.switchEnabled);
            // The switch starts from IsEnabled, or false when there is no view model.
            _switchEnabled.Checked = ViewModel?.IsEnabled ?? false;
            // Click is used rather than CheckedChange, so only user taps write IsEnabled; setting
            // Checked from ViewModel_PropertyChanged raises no Click and is not echoed back. When
            // Click fires, the switch has already toggled.
            _switchEnabled.Click += (sender, e) =>
            {
                ViewModel.IsEnabled = _switchEnabled.Checked;
            };

            _nameLayout = View.FindViewById<TextInputLayout>(Resource.Id.nameLayout);
            _nameLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementNamePlaceholder);
            _nameBox = View.FindViewById<EditTextWithClearButton>(Resource.Id.nameBox);
            // Every text change, including programmatic sets from the view model, is written to
            // Name.Value.
            _nameBox.AfterTextChanged += (object o, Android.Text.AfterTextChangedEventArgs arg) =>
            {
                ViewModel.Name.Value = _nameBox.Text;
            };

            var remoteOptionsLable = View.FindViewById<TextView>(Resource.Id.remoteOptionsLable);
            remoteOptionsLable.Text = LanguageService.GetResourceString(StringKey.RemoteOptions);

            // The clean and mode cells share a row layout with txtTitle and txtValue; the title is
            // fixed here, and txtValue is kept to show the current value.
            View v = View.FindViewById<View>(Resource.Id.cleanCell);
            v.FindViewById<TextView>(Resource.Id.txtTitle).Text = LanguageService.GetResourceString(StringKey.RemoteCleanTitle);
            _lblClean = v.FindViewById<TextView>(Resource.Id.txtValue);
            v.Click += (sender, e) =>
            {
                ViewModel.ShowCleanViewCommand.Execute();
            };
            _layoutClean = View.FindViewById<LinearLayout>(Resource.Id.layoutClean);
            // The clean row is hidden unless CanUseZoneCleaning is set; later changes are applied
            // in ViewModel_PropertyChanged.
            _layoutClean.Visibility = ViewModel.CanUseZoneCleaning ? ViewStates.Visible : ViewStates.Gone;

            View m = View.FindViewById<View>(Resource.Id.modeCell);
            m.FindViewById<TextView>(Resource.Id.txtTitle).Text = LanguageService.GetResourceString(StringKey.RemoteModeTitle);
            _lblMode = m.FindViewById<TextView>(Resource.Id.txtValue);
            m.Click += (sender, e) =>
            {
                ViewModel.ShowModeViewCommand.Execute();
            };

            var startTimeLable = View.FindViewById<TextView>(Resource.Id.startTimeLable);
            startTimeLable.Text = LanguageService.GetResourceString(StringKey.AddTaskStartTime);

            _lblStartTime = View.FindViewById<TextView>(Resource.Id.lblStartTime);
            _lblStartTime.Text = LanguageService.GetResourceString(StringKey.AddTaskStartAt);

            var runEveryLabel = View.FindViewById<TextView>(Resource.Id.runEveryLabel);
            runEveryLabel.Text = LanguageService.GetResourceString(StringKey.AddTaskRunEvery);

            _txtStartTime = View.FindViewById<TextView>(Resource.Id.txtStartTime);
            RelativeLayout taskRunningTime = View.FindViewById<RelativeLayout>(Resource.Id.layoutRunningTime);
            taskRunningTime.Click += TimeSelectOnClick;

            SetupWeekdays();

            _btnSave = View.FindViewById<Button>(Resource.Id.btnTaskPeriodSave);
            _btnSave.Text = LanguageService.GetResourceString(StringKey.SaveButton);
            // The click checks SaveCommandEnabled again before running SaveCommand.
            _btnSave.Click += (sender, e) =>
            {
                if (ViewModel.SaveCommandEnabled)
                {
                    ViewModel.SaveCommand.Execute();
                }
            };

            _btnDelete = View.FindViewById<Button>(Resource.Id.btnTaskPeriodDelete);
            _btnDelete.Text = LanguageService.GetResourceString(StringKey.TasksDelete);
            _btnDelete.Click += (sender, e) =>
            {
                ViewModel?.DeleteCommand?.Execute();
            };

            _spnSaving = View.FindViewById<ProgressBar>(Resource.Id.spnTaskPeriodSaving);
            _spnDeleting = View.FindViewById<ProgressBar>(Resource.Id.spnTaskPeriodDeleting);
            _layoutBtnDelete = View.FindViewById<View>(Resource.Id.layoutBtnDelete);

            // The current save state, mode text and clean text are pulled once here; after that
            // they follow property changes.
            SetSaveButtonEnabled();
            SetMode();
            SetClean();
        }

        void RefreshNameHelperText()
        {
            // Example: a valid name of 15 or more characters gets the AccountManagementNameError
            // text, a valid 14 character name gets no helper text, and an invalid name gets the
            // enter-name instruction.
            if (ViewModel.Name.IsValid)
            {
                _nameLayout.HelperText = ViewModel.Name.Value.Length >= 15 ? LanguageService.GetResourceString(StringKey.AccountManagementNameError) : "";
            }
            else
            {
                _nameLayout.HelperText = LanguageService.GetResourceString(StringKey.AccountManagementEnterNameInstruction);
            }
        }

        void SetMode()
        {
            _lblMode.Text = ViewModel.ModeValue;
        }

        void SetClean()
        {
            _lblClean.Text = ViewModel.CleanValue;
        }

        void SetupWeekdays()
        {
            _btnMon = View.FindViewById<Button>(Resource.Id.btnMon);
            _btnTue = View.FindViewById<Button>(Resource.Id.btnTue);
            _btnWed = View.FindViewById<Button>(Resource.Id.btnWed);
            _btnThu = View.FindViewById<Button>(Resource.Id.btnThu);
            _btnFri = View.FindViewById<Button>(Resource.Id.btnFri);
            _btnSat = View.FindViewById<Button>(Resource.Id.btnSat);
            _btnSun = View.FindViewById<Button>(Resource.Id.btnSun);

            // WeekdayShort1 to WeekdayShort7 label Monday through Sunday, in that order.
            _btnMon.Text = LanguageService.GetResourceString(StringKey.WeekdayShort1);
            _btnTue.Text = LanguageService.GetResourceString(StringKey.WeekdayShort2);
            _btnWed.Text = LanguageService.GetResourceString(StringKey.WeekdayShort3);
            _btnThu.Text = LanguageService.GetResourceString(StringKey.WeekdayShort4);
            _btnFri.Text = LanguageService.GetResourceString(StringKey.WeekdayShort5);
            _btnSat.Text = LanguageService.GetResourceString(StringKey.WeekdayShort6);
            _btnSun.Text = LanguageService.GetResourceString(StringKey.WeekdayShort7);

            // Each button passes its own DayOfWeek and itself to WeekDayClicked.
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

        void WeekDayClicked(DayOfWeek dayOfWeek, Button sender)
        {
            // The sender arrives through an as cast, so anything that is not a Button comes in as
            // null and the click is ignored.
            if (sender == null)
                return;

            // The button's Selected flag is flipped first and decides which command runs. Example:
            // tapping an unselected Tuesday selects it and runs AddDayCommand with Tuesday;
            // tapping it again deselects it and runs RemoveDayCommand.
            sender.Selected = !sender.Selected;            

            if (sender.Selected == true)
            {
                ViewModel.AddDayCommand.Execute(dayOfWeek);
            }
            else
            {
                ViewModel.RemoveDayCommand.Execute(dayOfWeek);
            }
        }

        void TimeSelectOnClick(object sender, EventArgs eventArgs)
        {
            // The picker callback checks that the tapped view is the running time row before
            // applying the time; if the view model reports the StartTime change,
            // ViewModel_PropertyChanged then shows and fills _txtStartTime.
            TimePickerFragment timePicker = TimePickerFragment.NewInstance(delegate (DateTime time)
            {
                View selectedView = sender as View;
                if (selectedView.Id == Resource.Id.layoutRunningTime)
                {
                    _lblStartTime.SetTextAppearance(Resource.Style.TextBlack);
                    ViewModel.StartTime = time;
                }
            });
            // The picker is hosted by ChildFragmentManager with an empty tag.
            timePicker.Show(ChildFragmentManager, "");
        }
    }
}
