/*
 * Shows a filter's image, its remaining life as text and progress bar, its type, descriptive and
 * change-step texts, and an optional web shop button. SetUpUI fills all views from the view model
 * once the view exists. Afterwards ViewModel_PropertyChanged refreshes only the image, the life
 * and type values and the button's visibility, while the texts stay as first set. The buy button
 * forwards to the view model's command.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class MyApplianceFilterInfoFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMyApplianceFilterInfoViewModel>
    {
        #region -- Private members --

        private ImageView _imgFilter;
        private TextView _txtFilterLife;
        private ProgressBar _progressFilterLife;
        private TextView _txtFilterType;
        private Button _btnBuyFilter;

        #endregion

        #region -- Overrides --

        /// <summary>
        /// Inflates with a null root; the view returned by the base call is discarded.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.MyApplianceFilterInfo, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetUpUI();
        }

        /// <summary>
        /// Hides the bottom navigation each time the fragment resumes; under any other activity
        /// type the cast gives null and nothing happens.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
        }

        #endregion

        #region -- Overrides --

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(IMyApplianceFilterInfoViewModel.FilterImage):
                    {
                        // ?. skips the update if the image view has not been looked up yet.
                        _imgFilter?.SetImageByName(ViewModel.FilterImage);
                        break;
                    }

                // Both properties feed the same three views, so a change to either one recomputes
                // all of them.
                case nameof(IMyApplianceFilterInfoViewModel.IsFilterNotSet):
                case nameof(IMyApplianceFilterInfoViewModel.Filter):
                    {
                        // These views are assigned only in SetUpUI, so changes raised before it
                        // leave the method here.
                        if (_progressFilterLife == null || _txtFilterLife == null || _txtFilterType == null)
                            return;

                        // Life is shown only when a filter is set and FilterLife is 0 or more;
                        // otherwise the bar is 0 and the text "-". For example, 42 gives progress
                        // 42 and "42 %", and -1 gives 0 and "-". A null Filter makes the
                        // comparison false and also gives "-".
                        _progressFilterLife.Progress = !ViewModel.IsFilterNotSet && ViewModel.Filter?.FilterLife >= 0 ? ViewModel.Filter?.FilterLife ?? 0 : 0;
                        _txtFilterLife.Text = !ViewModel.IsFilterNotSet && ViewModel.Filter?.FilterLife >= 0 ? $"{ViewModel.Filter?.FilterLife} %" : "-";
                        // The type name is upper-cased; with a filter set but a null Filter or
                        // name, the text is null.
                        _txtFilterType.Text = ViewModel.IsFilterNotSet ? "-" : ViewModel.Filter?.FilterName?.ToUpper();

                        break;
                    }

                case nameof(IMyApplianceFilterInfoViewModel.WebShopLinkEnabled):
                    {
                        // Gone removes the button from layout rather than leaving a gap.
                        _btnBuyFilter.Visibility = ViewModel.WebShopLinkEnabled ? ViewStates.Visible : ViewStates.Gone;
                        break;
                    }
            }
        }

        #endregion

        #region -- Private methods --

        private void SetUpUI()
        {
            InitCommonUIElements(ViewModel.Title);

            //Filter
            _imgFilter = View.FindViewById<ImageView>(Resource.Id.imgFilter);
            _imgFilter?.SetImageByName(ViewModel.FilterImage);

            var txtLabelFilterRemaining = View.FindViewById<TextView>(Resource.Id.txtLabelFilterRemaining);
            txtLabelFilterRemaining.Text = LanguageService.GetResourceString(StringKey.AirDimensionFilterRemaining);

            _txtFilterLife = View.FindViewById<TextView>(Resource.Id.txtFilterLife);
            // The initial values check only IsFilterNotSet; the 0-or-more check on FilterLife is
            // applied when Filter or IsFilterNotSet change.
            _txtFilterLife.Text = !ViewModel.IsFilterNotSet ? $"{ViewModel.Filter?.FilterLife} %" : "-";

            _progressFilterLife = View.FindViewById<ProgressBar>(Resource.Id.progressFilterLife);
            _progressFilterLife.Progress = !ViewModel.IsFilterNotSet ? (ViewModel.Filter?.FilterLife ?? 0) : 0;

            var textFilterType = View.FindViewById<TextView>(Resource.Id.txtLabelFilterType);
            textFilterType.Text = LanguageService.GetResourceString(StringKey.MenuItemFilerType);

            _txtFilterType = View.FindViewById<TextView>(Resource.Id.txtFilterType);
            _txtFilterType.Text = ViewModel.IsFilterNotSet ? "-" : ViewModel.Filter?.FilterName?.ToUpper();

            //Information
            var txtDescriptionHeader = View.FindViewById<TextView>(Resource.Id.txtDescriptionHeader);
            // The description and change-step texts are read from the view model once here and are
            // not refreshed on later changes.
            txtDescriptionHeader.Text = ViewModel.FilterDescriptionHeader;

            var txtDescriptionBody = View.FindViewById<TextView>(Resource.Id.txtDescriptionBody);
            txtDescriptionBody.Text = ViewModel.FilterDescriptionBody;

            var txtChangeTitla = View.FindViewById<TextView>(Resource.Id.txtChangeTitla);
            txtChangeTitla.Text = LanguageService.GetResourceString(StringKey.ChangeFilterHeader);

            var txtChange1 = View.FindViewById<TextView>(Resource.Id.txtChange1);
            txtChange1.Text = ViewModel.FilterChangeText_1;

            var txtChange2 = View.FindViewById<TextView>(Resource.Id.txtChange2);
            txtChange2.Text = ViewModel.FilterChangeText_2;

            var txtChange3 = View.FindViewById<TextView>(Resource.Id.txtChange3);
            txtChange3.Text = ViewModel.FilterChangeText_3;

            //Button
            _btnBuyFilter = View.FindViewById<Button>(Resource.Id.btnBuyFilter);
            // Compared with true because ViewModel?. makes the result nullable; a missing view
            // model hides the button.
            _btnBuyFilter.Visibility = ViewModel?.WebShopLinkEnabled == true ? ViewStates.Visible : ViewStates.Gone;
            _btnBuyFilter.Text = LanguageService.GetResourceString(StringKey.ButtonWebshop);
            // The handler does nothing when the view model or its command is null.
            _btnBuyFilter.Click += (sender, e) =>
            {
                ViewModel?.BuyFilterCommand?.Execute();
            };
        }

        #endregion
    }
}
