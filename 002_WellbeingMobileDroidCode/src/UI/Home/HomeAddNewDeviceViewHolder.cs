/*
 * A list cell for adding an appliance. The constructor sizes the cell from the screen width and
 * sets its localized caption. It also wires a tap to the add-appliance command of the model
 * assigned to the cell. SetSelected and Initialize do nothing here.
 */
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using System.Threading.Tasks;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using WellbeingMobile.Core.ViewModels.Home;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public class HomeAddNewDeviceViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder
    {
        private IHomeAddDeviceViewModel _viewModel;

        public int ViewHolderPosition { get; set; }

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // A value of any other type is ignored, and the previously held model stays in
                // place.
                if (value is IHomeAddDeviceViewModel viewModel)
                {
                    _viewModel = viewModel;
                }
            }
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        public void Initialize(IBaseViewModel viewModel)
        {
        }

        public IHomeAddDeviceViewModel AddNewDeviceViewModel => ViewModel as IHomeAddDeviceViewModel;

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();

        public HomeAddNewDeviceViewHolder(View anItemView) : base(anItemView)
        {
            var deviceWidth = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            var screenSpacing = (int)anItemView.Context.Resources.GetDimension(Resource.Dimension.space_layout_m);
            var shareSpacing = (int)anItemView.Context.Resources.GetDimension(Resource.Dimension.space_layout_small);
            // The width leaves room for two medium spacings plus one small gap. For example, a
            // 1080-pixel screen with 32- and 16-pixel spacings gives 1080 - (64 + 16) = 1000.
            anItemView.LayoutParameters.Width = deviceWidth - (2 * screenSpacing + shareSpacing);

            anItemView.FindViewById<TextView>(Resource.Id.lblAddAppliance).Text = LanguageService.GetResourceString(StringKey.AddApplianceButton);

            anItemView.Click += (sender, e) =>
            {
                // The model is read at tap time, so the command of the latest assigned model runs.
                AddNewDeviceViewModel.AddApplianceCommand.Execute();
            };
        }
    }
}
