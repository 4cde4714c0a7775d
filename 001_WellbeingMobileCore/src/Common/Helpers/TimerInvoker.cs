/*
 * Runs a callback after a delay, optionally repeating, on top of System.Timers.Timer, whose
 * Elapsed event calls ActionToBeInvoked on a thread-pool thread. Interval and repeat settings pass
 * straight through to the timer, and AutoResetOrStop lets a caller decide by predicate whether to
 * restart the countdown or halt it.
 */
using System;
using System.Timers;

namespace WellbeingMobile.Core.Common.Helpers
{
    public class TimerInvoker
    {
        private readonly System.Timers.Timer _timer;

        public double TimerMilliseconds { get => _timer.Interval; set => _timer.Interval = value; }
        public Action ActionToBeInvoked { get; set; }
        public Func<bool> StopResetPredicate { get; set; }
        public bool AutoRepeatAction { get => _timer.AutoReset; set => _timer.AutoReset = value; }


        public TimerInvoker(Action actionToBeInvoked,
                            Func<bool> stopResetPredicate = null,
                            double timerMilliseconds = 2000,
                            bool autoRepeatAction = false)
        {
            _timer = new System.Timers.Timer();
            _timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);

            TimerMilliseconds = timerMilliseconds; //Interval in milliseconds
            ActionToBeInvoked = actionToBeInvoked;
            StopResetPredicate = stopResetPredicate;
            AutoRepeatAction = autoRepeatAction;
        }

        public void Start()
        {
            // A non-positive interval leaves the timer idle rather than starting it.
            if (TimerMilliseconds > 0)
            {
                _timer.Start();
            }
        }
        
        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// The default -1 keeps the current interval; stopping first makes Start count the full
        /// interval again, so Reset(500) waits 500 ms from now.
        /// </summary>
        public void Reset(int timerMilliseconds = -1)
        {
            Stop();
            if (timerMilliseconds > 0)
            {
                TimerMilliseconds = timerMilliseconds;
            }
            Start();
        }

        public void AutoResetOrStop()
        {
            // With no predicate set, the timer is left as it is.
            if (StopResetPredicate is not null)
            {
                if (StopResetPredicate())
                {
                   Reset();
                }
                else
                {
                    Stop();
                }
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ActionToBeInvoked?.Invoke();
        }

    }
}
