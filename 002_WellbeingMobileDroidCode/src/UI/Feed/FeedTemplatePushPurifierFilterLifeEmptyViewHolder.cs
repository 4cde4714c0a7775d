/*
 * Binds one feed-list row for a purifier whose filter life is empty. The constructor finds the
 * row's image and four labels once, and Initialize fills them from a matching view model. The
 * ViewModel property accepts only that view-model type, and PushMessageViewModel exposes it
 * already cast. Initialize reads its argument directly and does not store it in ViewModel.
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
    public class FeedTemplatePushPurifierFilterLifeEmptyViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder
    {
        ImageView _imgAppliance;
        
        TextView _lblApplianceName;
        TextView _lblCreatedDate;

        TextView _lblHeader;
        TextView _lblBody;

        IFeedTemplatePushPurifierFilterLifeEmptyViewModel _viewModel;

        public int ViewHolderPosition { get; set; }

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            // Any other type, including null, is ignored, so the previously assigned view model
            // stays in place.
            set
            {
                if (value is IFeedTemplatePushPurifierFilterLifeEmptyViewModel viewModel)
                    _viewModel = viewModel;
            }
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        /// <summary>
        /// The lookups happen once per holder, so a recycled holder can be rebound through
        /// Initialize without searching the view tree again.
        /// </summary>
        public FeedTemplatePushPurifierFilterLifeEmptyViewHolder(View anItemView) : base(anItemView)
        {
            _imgAppliance = anItemView.FindViewById<ImageView>(Resource.Id.imgAppliance);

            _lblApplianceName = anItemView.FindViewById<TextView>(Resource.Id.lblApplianceName);
            _lblCreatedDate = anItemView.FindViewById<TextView>(Resource.Id.lblCreatedDate);

            _lblHeader = anItemView.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblBody = anItemView.FindViewById<TextView>(Resource.Id.lblBody);
        }

        public void Initialize(IBaseViewModel viewModel)
        {
            // If the argument is not this view-model type, nothing is written and the row keeps
            // the text from its previous binding.
            if (viewModel is IFeedTemplatePushPurifierFilterLifeEmptyViewModel model)
            {
                SetApplianceImage(model.Appliance);
                _lblApplianceName.Text = model.ApplianceName;
                _lblCreatedDate.Text = model.CreatedHeader;

                _lblHeader.Text = model.Header;
                _lblBody.Text = model.Body;
            }
        }

        /// <summary>
        /// This is null until a matching view model has been assigned through ViewModel.
        /// </summary>
        public IFeedTemplatePushPurifierFilterLifeEmptyViewModel PushMessageViewModel => ViewModel as IFeedTemplatePushPurifierFilterLifeEmptyViewModel;

        void SetApplianceImage(IApplianceBase appliance)
        {
            // A null appliance keeps the existing thumbnail. Otherwise the resource is picked from
            // both Information and ModelType.
            if (appliance == null)
                return;

            _imgAppliance.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(appliance.Information, appliance.ModelType));
        }
    }
}
