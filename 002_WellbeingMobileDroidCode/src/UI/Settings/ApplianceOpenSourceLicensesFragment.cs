using System.Collections.Generic;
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
using License = WellbeingMobile.Core.Models.Legal.License;
using MenuItem = WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter.MenuItem;

namespace WellbeingMobile.Droid.Code.UI.Settings
{
    /// <summary>
    /// Open source licences of the appliances, one menu row each that opens the licence link, and
    /// a last row that leads on to the licences of the app itself.
    /// </summary>
    public class ApplianceOpenSourceLicensesFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IApplianceOpenSourceLicensesViewModel>
    {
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
                    CreateMenu();
                    break;
            }
        }

        void SetupUI()
        {
            if (View == null)
                return;

            InitCommonUIElements(LanguageService.GetResourceString(StringKey.ProfileOpenSourceLicences));

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.rcl_generic);
            CreateMenu();
        }

        /// <summary>
        /// Licences are loaded in OnActivated, so this runs from both SetupUI and the property
        /// handler; without licences only the app row is shown.
        /// </summary>
        void CreateMenu()
        {
            var items = new List<MenuItem>();

            if (ViewModel?.Licenses != null)
            {
                items.AddRange(ViewModel.Licenses.Select(l => new MenuItem
                {
                    Tag = l,
                    Title = l.Name,
                    SelectedListener = (menuItem) => ViewModel.OpenLinkCommand.Execute(menuItem.Tag as License)
                }));
            }

            items.Add(new MenuItem
            {
                Title = LanguageService.GetResourceString(StringKey.AppLicencesMenu),
                SelectedListener = (menuItem) => ViewModel?.ShowAppLicensesCommand?.Execute()
            });

            _recyclerView?.CreateMenu(Activity, items.ToArray());
        }
    }
}
