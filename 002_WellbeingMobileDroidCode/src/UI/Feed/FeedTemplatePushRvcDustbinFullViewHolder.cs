/*
 * Binds a feed card from an IFeedTemplatePushRvcDustBinFullViewModel. The five child views are
 * looked up once in the constructor. Initialize then fills in the appliance name, the created
 * header, the header and the body, and chooses a thumbnail by appliance model type. The ViewModel
 * setter keeps only models of that interface type, and PushMessageViewModel returns the stored
 * model typed.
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
    public class FeedTemplatePushRvcDustbinFullViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder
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
                // Null or a model of another type is dropped, and the earlier model stays in
                // place.
                var conversionTypedValue = value as IFeedTemplatePushRvcDustBinFullViewModel;
                if (conversionTypedValue != null)
                {
                    _viewModel = conversionTypedValue;
                }
            }
        }

        /// <summary>
        /// This holder has no selection state to show; the returned task does no work.
        /// </summary>
        public async System.Threading.Tasks.Task SetSelected()
        {
        }

        /// <summary>
        /// Writes the model's text into the views without assigning ViewModel. If the model is of
        /// another type, the labels keep the values from the previous bind.
        /// </summary>
        public void Initialize(IBaseViewModel viewModel)
        {
            var conversionTypedValue = viewModel as IFeedTemplatePushRvcDustBinFullViewModel;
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
        /// Returns null while ViewModel has not been set with a matching model.
        /// </summary>
        public IFeedTemplatePushRvcDustBinFullViewModel PushMessageViewModel { get { return ViewModel as IFeedTemplatePushRvcDustBinFullViewModel; } }

        public FeedTemplatePushRvcDustbinFullViewHolder(View anItemView)
            : base(anItemView)
        {
            _imgAppliance = anItemView.FindViewById<ImageView>(Resource.Id.img_appliance);
            _lblApplianceName = anItemView.FindViewById<TextView>(Resource.Id.lbl_appliance_name);
            _lblCreatedDate = anItemView.FindViewById<TextView>(Resource.Id.lbl_created_date);
            _lblHeader = anItemView.FindViewById<TextView>(Resource.Id.lbl_header);
            _lblBody = anItemView.FindViewById<TextView>(Resource.Id.lbl_body);
        }

        /// <summary>
        /// With a null appliance, the image is left alone. The three purifier models take a
        /// thumbnail from PurifierHelper, keyed by both information and model type, and PureI9
        /// takes one from RobotHelper. Other models leave the image unchanged.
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
        private IFeedTemplatePushRvcDustBinFullViewModel _viewModel;
    }
}
