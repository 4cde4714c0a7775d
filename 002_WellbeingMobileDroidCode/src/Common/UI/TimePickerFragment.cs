/*
 * Shows a time picker dialog and passes the chosen time, set on today's date, to a handler given
 * to NewInstance. The dialog follows the device's 12 or 24 hour setting.
 */
using System;
using Android.App;
using Android.OS;
using Android.Text.Format;
using Android.Widget;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        /// <summary>
        /// Starts as a no-op, so a fragment made without NewInstance can still accept a time.
        /// </summary>
        private Action<DateTime> timeSelectedHandler = (b) =>
        { };

        private int _initialHour;
        private int _initialMinute;

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected,
            int initialHour = 0, int initialMinute = 0)
        {
            var frag = new TimePickerFragment();
            frag._initialHour = initialHour;
            frag._initialMinute = initialMinute;
            frag.timeSelectedHandler = onTimeSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var currentTime = DateTime.Now;
            var is24HourFormat = DateFormat.Is24HourFormat(Context);
            // A value of zero means the current time is used, e.g. an initial hour of 0 opens at
            // the current hour, so midnight cannot be preset.
            var timePickerDialog = new TimePickerDialog(Context, Resource.Style.TimePickerTheme, this, _initialHour == 0 ? currentTime.Hour : _initialHour,
                _initialMinute == 0 ? currentTime.Minute : _initialMinute, is24HourFormat);
            return timePickerDialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            var now = DateTime.Now;
            // Uses today's date with seconds at zero, e.g. picking 14:30 gives today at 14:30:00.
            var time = new DateTime(now.Year, now.Month, now.Day, hourOfDay, minute, 0);
            timeSelectedHandler(time);
        }
    }
}
