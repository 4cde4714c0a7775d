/*
 * Binds a feed card from an IFeedTemplatePurifierWeeklyInsightViewModel. The constructor looks up
 * the five child views once. Initialize copies the appliance name, the created header, the header
 * and the body into those views, and picks a thumbnail from the appliance's model type. The
 * ViewModel property stores only models of that interface type, and PurifierWeeklyInsightViewModel
 * reads the stored model back typed.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class FeedTemplatePurifierWeeklyInsightViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder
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
                // A value of any other type, or null, is ignored, and the previous model is kept.
                var conversionTypedValue = value as IFeedTemplatePurifierWeeklyInsightViewModel;
                if (conversionTypedValue != null)
                {
                    _viewModel = conversionTypedValue;
                }
            }
        }

        /// <summary>
        /// Selecting this card changes nothing in the holder; the returned task has no work to wait
        /// for.
        /// </summary>
        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        /// <summary>
        /// Fills the views but does not store the model in ViewModel. A model of another type
        /// leaves the views showing whatever the previous card put there.
        /// </summary>
        public void Initialize(IBaseViewModel viewModel)
        {
            var conversionTypedValue = viewModel as IFeedTemplatePurifierWeeklyInsightViewModel;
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
        /// Null until ViewModel has been given a model of the matching type.
        /// </summary>
        public IFeedTemplatePurifierWeeklyInsightViewModel PurifierWeeklyInsightViewModel { get { return ViewModel as IFeedTemplatePurifierWeeklyInsightViewModel; } }

        public FeedTemplatePurifierWeeklyInsightViewHolder(View anItemView)
            : base(anItemView)
        {
            _imgAppliance = anItemView.FindViewById<ImageView>(Resource.Id.img_appliance);
            _lblApplianceName = anItemView.FindViewById<TextView>(Resource.Id.lbl_appliance_name);
            _lblCreatedDate = anItemView.FindViewById<TextView>(Resource.Id.lbl_created_date);
            _lblHeader = anItemView.FindViewById<TextView>(Resource.Id.lbl_header);
            _lblBody = anItemView.FindViewById<TextView>(Resource.Id.lbl_body);
        }

        /// <summary>
        /// A null appliance leaves the image as it was. The three purifier models get a thumbnail
        /// from PurifierHelper, which also receives the model type, and PureI9 gets one from
        /// RobotHelper. Any other model keeps the current image.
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
        private IFeedTemplatePurifierWeeklyInsightViewModel _viewModel;
    }
}
