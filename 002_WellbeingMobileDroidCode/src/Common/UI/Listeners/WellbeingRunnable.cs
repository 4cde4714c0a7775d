/*
 * Wraps an Action as a Java Runnable so it can be passed where Android expects one, such as an
 * animation end action; a null Action makes Run do nothing.
 */
using System;
using Android.Runtime;

namespace WellbeingMobile.Droid.Code.Common.UI.Listeners
{
    public class WellbeingRunnable : Java.Lang.Object, Java.Lang.IRunnable
    {
        private readonly Action _listener;

        public WellbeingRunnable(Action listener)
        {
            _listener = listener;
        }

        public void Run()
        {
            _listener?.Invoke();
        }
    }
}
