/*
 * Shows the detail page of a purifier's weekly insight. OnCreateView inflates the layout, and
 * OnViewCreated locates the purifier icon and seven labels through SetupUI before setting
 * isViewCreated. From then on, ViewModel_PropertyChanged routes each property-change notification
 * to one widget: the name, header and body texts, the air-cleaned, hot-air-balloon and
 * particles-removed statistics, and the footer. Appliance changes pick a thumbnail through
 * PurifierHelper, using the appliance's Information and ModelType.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AppCenterHelpers;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class PurifierWeeklyInsightDetailFragment :
        WellbeingFragmentBase<IWellbeingBaseViewModel, IFeedTemplatePurifierWeeklyInsightViewModel>
    {
        /// <summary>
        /// Gates ViewModel_PropertyChanged. Until it is true, the label fields are unassigned and
        /// notifications are ignored rather than applied later by this class.
        /// </summary>
        bool isViewCreated = false;

        ImageView _iconPurifier;

        TextView _lblPurifierName;
        TextView _lblHeader;
        TextView _lblBody;
        TextView _lblAirCleaned;
        TextView _lblBalloons;
        TextView _lblParticles;
        TextView _lblFooter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // A null root means the inflated layout is not attached here and its root layout_
            // parameters are not resolved against the container.
            var view = inflater.Inflate(Resource.Layout.frag_feed_purifier_weekly_insight_detail, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI();

            // Raising the flag only after the lookups guarantees that every case in the switch
            // finds its widget assigned.
            isViewCreated = true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (!isViewCreated || ViewModel == null)
                return;

            // The cases are keyed by nameof, so a property rename in the view model updates the
            // matching string too. For example, a change named "HotAirBalloonText" fills
            // _lblBalloons, while any property not listed reaches default and is ignored.
            switch (e.PropertyName)
            {
                case nameof(ViewModel.Appliance):
                    SetApplianceImage(ViewModel.Appliance);
                    break;

                case nameof(ViewModel.ApplianceName):
                    _lblPurifierName.Text = ViewModel.ApplianceName;
                    break;

                case nameof(ViewModel.Header):
                    _lblHeader.Text = ViewModel.Header;
                    break;

                case nameof(ViewModel.Body):
                    _lblBody.Text = ViewModel.Body;
                    break;

                case nameof(ViewModel.AirCleanedText):
                    _lblAirCleaned.Text = ViewModel.AirCleanedText;
                    break;

                case nameof(ViewModel.HotAirBalloonText):
                    _lblBalloons.Text = ViewModel.HotAirBalloonText;
                    break;

                case nameof(ViewModel.ParticlesRemovedText):
                    _lblParticles.Text = ViewModel.ParticlesRemovedText;
                    break;

                case nameof(ViewModel.Footer):
                    _lblFooter.Text = ViewModel.Footer;
                    break;

                default:
                    break;
            }
        }

        void SetupUI()
        {
            // The shared elements from the base class are initialised before this fragment's own
            // widgets are looked up.
            InitCommonUIElements();

            _iconPurifier = View.FindViewById<ImageView>(Resource.Id.iconPurifier);

            _lblPurifierName = View.FindViewById<TextView>(Resource.Id.lblPurifierName);
            _lblHeader = View.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblBody = View.FindViewById<TextView>(Resource.Id.lblBody);
            _lblAirCleaned = View.FindViewById<TextView>(Resource.Id.lblAirCleaned);
            _lblBalloons = View.FindViewById<TextView>(Resource.Id.lblBalloons);
            _lblParticles = View.FindViewById<TextView>(Resource.Id.lblParticles);
            _lblFooter = View.FindViewById<TextView>(Resource.Id.lblFooter);
        }

        void SetApplianceImage(IApplianceBase appliance)
        {
            // A null appliance leaves the current icon untouched.
            if (appliance == null)
                return;

            _iconPurifier.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(appliance.Information, appliance.ModelType));
        }
    }
}
