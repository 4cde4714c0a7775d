/*
 * Shows a purifier's low-filter notice from its feed view model. SetupUI runs once the view
 * exists: it finds the views, wires the webshop button to BuyFilterCommand and fills every field
 * from the current values. After that, ViewModel_PropertyChanged updates only the view whose
 * property changed. Both paths write the same values, so a change to how one field is shown must
 * be made in both. The filter-life line and the appliance icon come from helpers that both paths
 * share.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    /// <summary>
    /// Detail screen for a purifier filter that is running low: filter image, remaining filter
    /// life, the details text, and a webshop section that can be hidden.
    /// </summary>
    public class PushPurifierFilterLifeLowFragment :
        WellbeingFragmentBase<IWellbeingBaseViewModel, IFeedTemplatePushPurifierFilterLifeLowViewModel>
    {
        /// <summary>
        /// Set by name from FilterImage. SetupUI skips it while FilterImage is null or empty, but a
        /// property change sets it whatever the value.
        /// </summary>
        ImageView _imgPurifier;

        /// <summary>
        /// Small appliance icon, chosen from the appliance's information and model type in
        /// SetApplianceImage.
        /// </summary>
        ImageView _iconPurifier;

        TextView _lblPurifierName;
        TextView _lblHeader;
        TextView _lblFilterLife;
        TextView _lblBody;

        View _layoutWebshop;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call's result is not used; this fragment's own layout is inflated and
            // returned instead.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.frag_purifier_filter_life_low, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // SetupUI reads View, which is set by the time this runs.
            SetupUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // The payload may be read before the view exists; SetupUI then shows the values.
            if (ViewModel == null || _lblHeader == null)
                return;

            // Only the view bound to the changed property is updated; any other property name
            // falls to default and changes nothing.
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

                case nameof(ViewModel.Header):

                    _lblHeader.Text = ViewModel.Header;

                    break;

                case nameof(ViewModel.FilterLife):

                    _lblFilterLife.Text = FilterLifeText();

                    break;

                case nameof(ViewModel.DetailsBody):

                    _lblBody.Text = ViewModel.DetailsBody;

                    break;

                case nameof(ViewModel.WebShopEnabled):

                    // Gone rather than Invisible, so a hidden webshop section takes no space in
                    // the layout.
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
            _lblFilterLife = View.FindViewById<TextView>(Resource.Id.lblFilterLife);
            _lblBody = View.FindViewById<TextView>(Resource.Id.lblBody);

            _layoutWebshop = View.FindViewById<View>(Resource.Id.layoutWebshop);

            var btnWebshop = View.FindViewById<Button>(Resource.Id.btnWebshop);
            // The caption comes from the language service, not from the layout.
            btnWebshop.Text = LanguageService.GetResourceString(StringKey.ButtonWebshop);

            // The null-conditional calls make a tap do nothing while no view model or command is
            // set.
            btnWebshop.Click += (sender, e) =>
            {
                ViewModel?.BuyFilterCommand?.Execute();
            };

            // Without a view model the views keep their layout defaults. The button is wired
            // either way, because its handler reads ViewModel at tap time.
            if (ViewModel == null)
                return;

            if (!string.IsNullOrEmpty(ViewModel.FilterImage))
            {
                _imgPurifier.SetImageByName(ViewModel.FilterImage);
            }
            SetApplianceImage(ViewModel.Appliance);
            _lblPurifierName.Text = ViewModel.ApplianceName;
            _lblHeader.Text = ViewModel.Header;
            _lblFilterLife.Text = FilterLifeText();
            _lblBody.Text = ViewModel.DetailsBody;
            _layoutWebshop.Visibility = ViewModel.WebShopEnabled ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// For example "Filter life: 5 %", with the caption taken from the language service.
        /// </summary>
        string FilterLifeText()
        {
            // Reads ViewModel without a null check; both callers check it before calling.
            return $"{LanguageService.GetResourceString(StringKey.FilterLife)}: {ViewModel.FilterLife} %";
        }

        /// <summary>
        /// A null appliance leaves the current icon in place; the thumbnail depends on information
        /// and model type.
        /// </summary>
        void SetApplianceImage(IApplianceBase appliance)
        {
            if (appliance == null)
                return;

            _iconPurifier.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(appliance.Information, appliance.ModelType));
        }
    }
}
