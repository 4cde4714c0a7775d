/*
 * Portrait-only activity that hosts the product-setup flow. It inflates the root layout, names the
 * container that fragments are placed into, initialises the common UI elements, and turns the back
 * button on each time it resumes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, 
              ScreenOrientation = ScreenOrientation.Portrait, 
              WindowSoftInputMode = SoftInput.AdjustPan)]
    public class ProductSetupActivity : WellbeingActivityBase<IStateMachineViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ProductSetupRoot);

            // Set after SetContentView so the id refers to a container in the layout just
            // inflated.
            FragmentContainerId = Resource.Id.ProductSetupRootFragmentContainer;

            InitCommonUIElements();
        }

        protected override void OnResume()
        {
            base.OnResume();

            EnableBackButton();
        }
    }
}
