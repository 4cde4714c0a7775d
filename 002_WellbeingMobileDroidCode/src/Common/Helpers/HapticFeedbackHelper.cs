/*
 * Plays short haptic cues: a click from a view for selections and a device vibration for errors.
 * Every exception is swallowed, so neither method passes a failure back to its caller.
 */
using Android.Content;
using Android.OS;
using Android.Views;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    public static class HapticFeedbackHelper
    {
        public static void PlaySelect(View view)
        {
            // Android will play the 'click' vibration
            try
            {
                view?.PerformHapticFeedback(FeedbackConstants.ContextClick);
            }
            catch
            {
                // Ignored
            }
        }
        
        public static void PlayError()
        {
            try
            {
                var vibrator = (Vibrator)WellbeingApplication.Instance?.ApplicationContext?.GetSystemService(Context.VibratorService);
                if (vibrator == null)
                {
                    return;
                }
                
                // From Android O the waveform runs 0 ms off, 50 ms at amplitude 2, 50 ms off, then
                // 50 ms at amplitude 2. That makes a 150 ms double pulse that plays once, because
                // the repeat index is -1. Older versions get one plain 200 ms vibration instead.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O) {
                    var timings = new long[] {0, 50, 50, 50};
                    var amplitudes = new int[] {0, 2, 0, 2};
                    vibrator?.Vibrate(VibrationEffect.CreateWaveform(timings, amplitudes, -1));
                } else {
                    vibrator?.Vibrate(200);
                }
            }
            catch
            {
                // Ignored
            }
        }
    }
}
