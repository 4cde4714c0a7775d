/*
 * Shows the unit settings screen as a vertical list of header and unit rows, built by
 * UnitSettingsAdapter from IUnitSettingsViewModel.Units. SetUpUI sets the screen title, finds the
 * list and attaches an adapter if Units is already loaded. After that, a new Units list gets a new
 * adapter. A change of the selected surface, distance or temperature unit rebinds the existing
 * rows instead.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Home;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Droid.Code.Common.UI;
using Xamarin.Essentials;
using Context = Android.Content.Context;

namespace WellbeingMobile.Droid.Code.UI.Settings.UnitSettings
{
    public class UnitSettingsFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IUnitSettingsViewModel>
    {
        private RecyclerView _rclUnits;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.cell_settings_units, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetUpUI();

        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (e.PropertyName == nameof(ViewModel.Units))
            {
                var adapter = new UnitSettingsAdapter(ViewModel.Units);
                // Before SetUpUI runs, _rclUnits is null and this list is not attached. SetUpUI
                // then reads Units itself.
                _rclUnits?.SetAdapter(adapter);
            }
            else if (e.PropertyName == nameof(ViewModel.SelectedSurfaceUnit) ||
                e.PropertyName == nameof(ViewModel.SelectedDistanceUnit) ||
                e.PropertyName == nameof(ViewModel.SelectedTemperatureUnit))
            {
                // The adapter keeps its list, and a full rebind reads IsSelected again from each
                // item without building a new adapter.
                _rclUnits?.GetAdapter()?.NotifyDataSetChanged();
            }
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.ProfileUnits));
            _rclUnits = View.FindViewById<RecyclerView>(Resource.Id.rclUnits);
            _rclUnits.SetLayoutManager(new LinearLayoutManager(Activity));
            if (ViewModel?.Units != null)
            {
                _rclUnits.SetAdapter(new UnitSettingsAdapter(ViewModel.Units));
            }
        }
    }
}
