/*
 * Binds one feed-list row for a purifier whose filter life is low, in the same way as the
 * empty-filter row. The constructor caches the image and four label views, and Initialize writes
 * the appliance thumbnail, name, created header, header and body from the view model it is given.
 * The ViewModel property separately stores a view model of the matching type for later reads
 * through PushMessageViewModel.
 */
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AppCenterHelpers;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class FeedTemplatePushPurifierFilterLifeLowViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder
    {
        ImageView _imgAppliance;
        
        TextView _lblApplianceName;
        TextView _lblCreatedDate;

        TextView _lblHeader;
        TextView _lblBody;

        IFeedTemplatePushPurifierFilterLifeLowViewModel _viewModel;

        public int ViewHolderPosition { get; set; }

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            // A value of another type, or null, does not replace the stored view model.
            set
            {
                if (value is IFeedTemplatePushPurifierFilterLifeLowViewModel viewModel)
                    _viewModel = viewModel;
            }
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        /// <summary>
        /// The views are looked up once here and reused on every later call to Initialize for this
        /// holder.
        /// </summary>
        public FeedTemplatePushPurifierFilterLifeLowViewHolder(View anItemView) : base(anItemView)
        {
            _imgAppliance = anItemView.FindViewById<ImageView>(Resource.Id.imgAppliance);

            _lblApplianceName = anItemView.FindViewById<TextView>(Resource.Id.lblApplianceName);
            _lblCreatedDate = anItemView.FindViewById<TextView>(Resource.Id.lblCreatedDate);

            _lblHeader = anItemView.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblBody = anItemView.FindViewById<TextView>(Resource.Id.lblBody);
        }

        public void Initialize(IBaseViewModel viewModel)
        {
            // A mismatched view model is skipped entirely, leaving all five views as they were.
            if (viewModel is IFeedTemplatePushPurifierFilterLifeLowViewModel model)
            {
                SetApplianceImage(model.Appliance);
                _lblApplianceName.Text = model.ApplianceName;
                _lblCreatedDate.Text = model.CreatedHeader;

                _lblHeader.Text = model.Header;
                _lblBody.Text = model.Body;
            }
        }

        /// <summary>
        /// This casts the stored view model and yields null when none was accepted.
        /// </summary>
        public IFeedTemplatePushPurifierFilterLifeLowViewModel PushMessageViewModel => ViewModel as IFeedTemplatePushPurifierFilterLifeLowViewModel;

        void SetApplianceImage(IApplianceBase appliance)
        {
            // When the appliance is null, the image view keeps whatever it showed before. The
            // thumbnail depends on both Information and ModelType.
            if (appliance == null)
                return;

            _imgAppliance.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(appliance.Information, appliance.ModelType));
        }
    }
}
