/*
 * Shows the details page for a purifier whose filter life is empty: the filter image, the purifier
 * icon and name, a header, three filter-change steps and an optional webshop section.
 * OnViewCreated runs SetupUI, which finds the widgets and wires the webshop button to the view
 * model's BuyFilterCommand. ViewModel_PropertyChanged then writes each changed property into its
 * widget. Readiness is not tracked with a flag. Instead, notifications are ignored until
 * _lblWebShop has been assigned.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AppCenterHelpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class PushPurifierFilterLifeEmptyFragment :
        WellbeingFragmentBase<IWellbeingBaseViewModel, IFeedTemplatePushPurifierFilterLifeEmptyViewModel>
    {
        /// <summary>
        /// This shows the image named by FilterImage. It is separate from _iconPurifier, which
        /// shows the appliance thumbnail.
        /// </summary>
        ImageView _imgPurifier;

        ImageView _iconPurifier;

        TextView _lblPurifierName;
        TextView _lblHeader;

        TextView _lblStep1;
        TextView _lblStep2;
        TextView _lblStep3;

        /// <summary>
        /// The container is shown or removed according to WebShopEnabled, and its label shows
        /// DetailsFooter.
        /// </summary>
        View _layoutWebshop;
        TextView _lblWebShop;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.frag_purifier_filter_life_empty, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // No readiness flag is set. ViewModel_PropertyChanged treats a non-null _lblWebShop as
            // the sign that SetupUI has run.
            SetupUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // Notifications before SetupUI has run, or without a view model, are ignored.
            if (ViewModel == null || _lblWebShop == null)
                return;

            switch (e.PropertyName)
            {
                case nameof(ViewModel.FilterImage):

                    _imgPurifier.SetImageByName(ViewModel.FilterImage);

                    break;

                case nameof(ViewModel.Appliance):

                    SetApplianceImage(ViewModel.Appliance);

                    break;

                case nameof(ViewModel.ApplianceName):

                    _lblPurifierName.Text = ViewModel.ApplianceName;

                    break;

                case nameof(ViewModel.DetailsHeader):

                    _lblHeader.Text = ViewModel.DetailsHeader;

                    break;

                case nameof(ViewModel.ChangeFilterStep1):

                    _lblStep1.Text = ViewModel.ChangeFilterStep1;

                    break;

                case nameof(ViewModel.ChangeFilterStep2):

                    _lblStep2.Text = ViewModel.ChangeFilterStep2;

                    break;

                case nameof(ViewModel.ChangeFilterStep3):

                    _lblStep3.Text = ViewModel.ChangeFilterStep3;

                    break;

                case nameof(ViewModel.DetailsFooter):

                    // The footer text goes into the webshop label rather than a separate footer
                    // view.
                    _lblWebShop.Text = ViewModel.DetailsFooter;

                    break;
                
                case nameof(ViewModel.WebShopEnabled):

                    // Gone, unlike Invisible, also frees the section's space in the layout.
                    _layoutWebshop.Visibility = ViewModel.WebShopEnabled ? ViewStates.Visible : ViewStates.Gone;

                    break;

                default:
                    break;
            }
        }

        void SetupUI()
        {
            InitCommonUIElements();

            _imgPurifier = View.FindViewById<ImageView>(Resource.Id.imgPurifier);
            _iconPurifier = View.FindViewById<ImageView>(Resource.Id.iconPurifier);

            _lblPurifierName = View.FindViewById<TextView>(Resource.Id.lblPurifierName);
            _lblHeader = View.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblStep1 = View.FindViewById<TextView>(Resource.Id.lblStep1);
            _lblStep2 = View.FindViewById<TextView>(Resource.Id.lblStep2);
            _lblStep3 = View.FindViewById<TextView>(Resource.Id.lblStep3);

            _layoutWebshop = View.FindViewById<View>(Resource.Id.layoutWebshop);
            // This is assigned after every other field the switch writes, so a non-null value
            // implies the rest were looked up. Fields added later should be assigned before it.
            _lblWebShop = View.FindViewById<TextView>(Resource.Id.lblWebShop);

            var btnWebshop = View.FindViewById<Button>(Resource.Id.btnWebshop);
            btnWebshop.Text = LanguageService.GetResourceString(StringKey.ButtonWebshop);

            // The handler reads ViewModel at click time, so a view model set after SetupUI is
            // still used. With no view model or no command, the click does nothing.
            btnWebshop.Click += (sender, e) =>
            {
                ViewModel?.BuyFilterCommand?.Execute();
            };
        }

        void SetApplianceImage(IApplianceBase appliance)
        {
            if (appliance == null)
                return;

            // A null appliance leaves the icon unchanged. The thumbnail is chosen from Information
            // and ModelType.
            _iconPurifier.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(appliance.Information, appliance.ModelType));
        }
    }
}
