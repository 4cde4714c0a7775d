/*
 * Binds a feed card from an IFeedTemplateRobotWeeklyInsightViewModel. The constructor finds the
 * image and four labels once. Initialize sets the appliance name, the created header, the header
 * and the body, and chooses a thumbnail from the appliance's model type. ViewModel accepts only
 * models of that interface type, and RobotWeeklyInsightViewModel hands the stored one back typed.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.ViewModel;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class FeedTemplateRobotWeeklyInsightViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder
    {
        public int ViewHolderPosition { get; set; }

        public IBaseViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                // Any value that is not of the matching type, including null, is ignored, and the
                // earlier model remains.
                var conversionTypedValue = value as IFeedTemplateRobotWeeklyInsightViewModel;
                if (conversionTypedValue != null)
                {
                    _viewModel = conversionTypedValue;
                }
            }
        }

        /// <summary>
        /// Selecting the card has no effect on this holder; the task returned completes without
        /// doing anything.
        /// </summary>
        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        /// <summary>
        /// Only fills the views, leaving ViewModel unchanged. A model of a different type leaves
        /// the labels with the values from the previous card.
        /// </summary>
        public void Initialize(IBaseViewModel viewModel)
        {
            var conversionTypedValue = viewModel as IFeedTemplateRobotWeeklyInsightViewModel;
            if (conversionTypedValue != null)
            {
                SetApplianceImage(conversionTypedValue.Appliance);
                _lblApplianceName.Text = conversionTypedValue.ApplianceName;
                _lblCreatedDate.Text = conversionTypedValue.CreatedHeader;
                _lblHeader.Text = conversionTypedValue.Header;
                _lblBody.Text = conversionTypedValue.Body;
            }
        }

        /// <summary>
        /// Gives null until ViewModel holds a model of the matching type.
        /// </summary>
        public IFeedTemplateRobotWeeklyInsightViewModel RobotWeeklyInsightViewModel { get { return ViewModel as IFeedTemplateRobotWeeklyInsightViewModel; } }

        public FeedTemplateRobotWeeklyInsightViewHolder(View anItemView)
            : base(anItemView)
        {
            _imgAppliance = anItemView.FindViewById<ImageView>(Resource.Id.img_appliance);
            _lblApplianceName = anItemView.FindViewById<TextView>(Resource.Id.lbl_appliance_name);
            _lblCreatedDate = anItemView.FindViewById<TextView>(Resource.Id.lbl_created_date);
            _lblHeader = anItemView.FindViewById<TextView>(Resource.Id.lbl_header);
            _lblBody = anItemView.FindViewById<TextView>(Resource.Id.lbl_body);
        }

        /// <summary>
        /// Nothing changes for a null appliance. The three purifier models use PurifierHelper with
        /// the model type passed along, and PureI9 uses RobotHelper. Any other model keeps the
        /// image already shown.
        /// </summary>
        private void SetApplianceImage(IApplianceBase appliance)
        {
            if (appliance == null)
                return;

            switch (appliance.ModelType)
            {
                case ApplianceModel.PM2552:
                case ApplianceModel.END5:
                case ApplianceModel.PEND51:
                    _imgAppliance.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(appliance.Information, appliance.ModelType));
                    break;
                case ApplianceModel.PureI9:
                    _imgAppliance.SetImageResource(RobotHelper.GetRobotThumbnailResource(appliance.Information));
                    break;
                default:
                    break;
            }
        }

        private ImageView _imgAppliance;
        private TextView _lblApplianceName;
        private TextView _lblCreatedDate;
        private TextView _lblHeader;
        private TextView _lblBody;
        private IFeedTemplateRobotWeeklyInsightViewModel _viewModel;
    }
}
