// Stands in for Plugin.CurrentActivity: follows the application's activity lifecycle to know the activity in front.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }

        void Init(Application application);
    }

    public class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// The activity is held as a strong reference until it is destroyed, unlike the plugin,
        /// which keeps it through a weak reference.
        /// </summary>
        public Activity Activity { get; private set; }

        public void Init(Application application) => application.RegisterActivityLifecycleCallbacks(this);

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;

        public void OnActivityResumed(Activity activity) => Activity = activity;

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity) Activity = null;
        }

        public void OnActivityPaused(Activity activity) { }

        public void OnActivityStarted(Activity activity) { }

        public void OnActivityStopped(Activity activity) { }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }
}
