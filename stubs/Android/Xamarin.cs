// Stands in for Xamarin.Android.Net (AndroidClientHandler) and the Android-only part of Xamarin.Essentials (Platform.Init).
using System.Net.Http;
using Android.App;
using Android.OS;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        public AndroidClientHandler() { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle) { }
    }
}
