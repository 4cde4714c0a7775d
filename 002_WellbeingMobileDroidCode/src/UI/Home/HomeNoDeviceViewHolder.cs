/*
 * Binds the list row shown when there is no appliance: a label shows the view model's Title, and a
 * button labelled from the language service runs the view model's AddApplianceCommand. Setting
 * ViewModel stores the model and fills the label in one step. ViewModel_PropertyChanged refreshes
 * the label on the activity's UI thread when Title changes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using Com.Airbnb.Lottie;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.Home;
using Math = System.Math;
using Object = Java.Lang.Object;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Droid.Code.Common.Services;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public class HomeNoDeviceViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder 
    {
        private IHomeNoDeviceViewModel _viewModel;

        private TextView _lblNoDevice;

        public int ViewHolderPosition { get; set; }

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Values that are not an IHomeNoDeviceViewModel, null included, are ignored, so
                // the holder keeps its previous model and label text.
                if (value is IHomeNoDeviceViewModel homeNoDeviceViewModel)
                {
                    _viewModel = homeNoDeviceViewModel;
                    _lblNoDevice.Text = NoDeviceViewModel.Title;
                }
            }
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        public void Initialize(IBaseViewModel viewModel)
        {
        }

        /// <summary>
        /// Null until a matching view model has been assigned.
        /// </summary>
        public IHomeNoDeviceViewModel NoDeviceViewModel => ViewModel as IHomeNoDeviceViewModel;

        /// <summary>
        /// Resolved again on every access; the cast throws InvalidCastException if the registered
        /// ILanguageService is not a LanguageService.
        /// </summary>
        public LanguageService LanguageService =>
            (LanguageService)Resolver.Resolve<ILanguageService>();

        public HomeNoDeviceViewHolder(View anItemView) : base(anItemView)
        {
            _lblNoDevice = anItemView.FindViewById<TextView>(Resource.Id.lbl_noDevice);

            var btnAddAppliance = anItemView.FindViewById<Button>(Resource.Id.btn_AddAppliance);
            // Set once here, so rebinding the holder to another view model does not change the
            // button text.
            btnAddAppliance.Text = LanguageService.GetResourceString(StringKey.AddApplianceButton);

            btnAddAppliance.Click += (sender, e) =>
            {
                // Reads the model current at click time, so a recycled holder runs the command of
                // the item it is bound to now.
                NoDeviceViewModel.AddApplianceCommand.Execute();
            };
        }

        protected void ViewModel_PropertyChanged(object aSender, PropertyChangedEventArgs someArgs)
        {
            var navigation = Resolver.Resolve<INavigation>() as AppNavigation;
            var mainActivity = navigation.GetContext() as AppCompatActivity;

            // Android views may only be changed on the UI thread, so the label update is posted
            // there whatever thread raised the event.
            mainActivity.RunOnUiThread(() =>
            {
                switch (someArgs.PropertyName)
                {
                    // Any other property name leaves the row unchanged.
                    case nameof(IHomeNoDeviceViewModel.Title):
                        _lblNoDevice.Text = NoDeviceViewModel.Title;
                        break;
                }
            });
        }
    }
}
