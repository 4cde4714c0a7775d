/*
 * Shows a settings-style bottom sheet that lists the zone properties of an IMapZoneChangeViewModel
 * as title-and-value rows. NewInstance attaches the fragment to the view model's PropertyChanged.
 * SetupUI sets the header, wires the top-left button to cancel and fills the list. Each Items
 * change rebuilds the list on the UI thread while the view exists. Tapping a row hands the whole
 * item to SelectItemCommand, and OnDestroy detaches the handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    public class MapZoneChangeBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// Set after SetupUI and cleared in OnDestroyView, so an Items notification that arrives
        /// outside that window is ignored.
        /// </summary>
        private bool isViewCreated;
        private RecyclerView _recyclerView;

        private IMapZoneChangeViewModel ViewModel;

        public MapZoneChangeBottomSheet NewInstance(IMapZoneChangeViewModel viewModel)
        {
            var fragment = new MapZoneChangeBottomSheet
            {
                ViewModel = viewModel
            };
            // Removing the handler first keeps it from being added twice.
            viewModel.PropertyChanged -= fragment.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.maps_change_bottom_sheet, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
            isViewCreated = true;
        }

        public override void OnDestroyView()
        {
            isViewCreated = false;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (ViewModel == null)
            { return; }

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Posted to the UI thread because the notification may come from another thread. When
            // there is no Activity, it is dropped.
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel == null ||
                    !isViewCreated)
                { return; }

                if (e.PropertyName == nameof(ViewModel.Items))
                {
                    CreateMenu();
                }
            });
        }

        private void SetupUI()
        {
            if (View == null)
            { return; }

            var languageService = Resolver.Resolve<ILanguageService>();

            var titleTextView = View.FindViewById<TextView>(Resource.Id.header_title_text_view);
            titleTextView.Text = languageService.GetResourceString(StringKey.SettingsHeader);

            // The layout's back_image_button serves as the cancel control here and is never
            // hidden. It runs CancelCommand, not a back command.
            var cancelButton = View.FindViewById<ImageButton>(Resource.Id.back_image_button);
            cancelButton.Click += (s, e) =>
            {
                ViewModel?.CancelCommand?.Execute();
            };

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.recycleView);
            CreateMenu();
        }

        private void CreateMenu()
        {
            if (ViewModel?.Items == null)
            { return; }

            if (_recyclerView == null)
            { return; }

            // Each item becomes a row with Title on top and Value as the subtitle. The list is
            // replaced as a whole, so a changed value appears only after Items is raised.
            _recyclerView.CreateMenu(Activity, ViewModel.Items.Select(i => new MenuItem
            {
                IsMenuInPanel = true,
                Type = MenuItemType.SubTitleWithSmallTitle,
                Title = i.Title,
                SubTitle = i.Value,
                SelectedListener = new Action<MenuItem>((menuItem) =>
                {
                    // The captured item itself is passed, so the view model gets the exact object
                    // behind the tapped row.
                    ViewModel?.SelectItemCommand?.Execute(i);
                })
            }).ToArray());
        }
    }
}
