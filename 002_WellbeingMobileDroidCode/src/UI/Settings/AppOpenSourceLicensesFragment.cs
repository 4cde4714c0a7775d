/*
 * Lists the app's open source licences in a RecyclerView menu built from
 * IAppOpenSourceLicensesViewModel.Licenses. The menu is built from SetupUI once the view exists
 * and again each time Licenses changes; CreateMenu returns without building anything while
 * Licenses is null. Each row carries its License as Tag, and selecting a row passes that licence
 * to OpenLinkCommand.
 */
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter;
using License = WellbeingMobile.Core.Models.Legal.License;
using MenuItem = WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter.MenuItem;

namespace WellbeingMobile.Droid.Code.UI.Settings
{
    /// <summary>
    /// Open source licences of the app's own parts: one menu row per licence, with its link as the
    /// second line; a tap opens the link.
    /// </summary>
    public class AppOpenSourceLicensesFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IAppOpenSourceLicensesViewModel>
    {
        /// <summary>
        /// Null until SetupUI runs, so a Licenses change before the view exists is skipped by the
        /// null-conditional call in CreateMenu.
        /// </summary>
        RecyclerView _recyclerView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_open_source_licenses, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.Licenses):
                    // Rebuilds the whole menu from the current list rather than updating single
                    // rows.
                    CreateMenu();
                    break;
            }
        }

        void SetupUI()
        {
            if (View == null)
                return;

            // Sets up the shared screen header with the translated title before the list is built.
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.AppLicencesMenu));

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.rcl_generic);
            CreateMenu();
        }

        /// <summary>
        /// Nothing is built until the licences have been loaded in OnActivated.
        /// </summary>
        void CreateMenu()
        {
            if (ViewModel?.Licenses == null)
                return;

            // ToArray builds every row now; each listener reads its licence back from the row's
            // Tag, so a tap opens the licence that row was built from, while OpenLinkCommand is
            // looked up only at tap time.
            _recyclerView?.CreateMenu(Activity,
                ViewModel.Licenses.Select(l => new MenuItem
                {
                    Type = MenuItemType.SubTitleWithSmallTitle,
                    Tag = l,
                    Title = l.Name,
                    SubTitle = l.Link,
                    SelectedListener = (menuItem) => ViewModel.OpenLinkCommand.Execute(menuItem.Tag as License)
                }).ToArray());
        }
    }
}
