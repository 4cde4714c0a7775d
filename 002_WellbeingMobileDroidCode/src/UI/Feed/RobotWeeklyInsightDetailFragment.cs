/*
 * Shows the detail page of a robot's weekly insight. The layout is inflated in OnCreateView, and
 * SetupUI finds the robot icon and seven labels during OnViewCreated, after which isViewCreated is
 * set. ViewModel_PropertyChanged then maps each notified property to its widget: name, header,
 * body, area cleaned, cleaning sessions, times charged and footer. The robot thumbnail comes from
 * RobotHelper and depends only on the appliance's Information.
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
    public class RobotWeeklyInsightDetailFragment :
        WellbeingFragmentBase<IWellbeingBaseViewModel, IFeedTemplateRobotWeeklyInsightViewModel>
    {
        /// <summary>
        /// While false, property notifications are discarded, because the widget fields have not
        /// been looked up yet. Dropped values are not replayed by this class.
        /// </summary>
        bool isViewCreated = false;

        ImageView _iconRobot;

        TextView _lblRobotName;
        TextView _lblHeader;
        TextView _lblBody;
        TextView _lblAreaCleaned;
        TextView _lblCleaningSessions;
        TextView _lblCharge;
        TextView _lblFooter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Passing a null root inflates the layout without a parent, so its root layout_
            // parameters are not applied against the container.
            var view = inflater.Inflate(Resource.Layout.frag_feed_robot_weekly_insight_detail, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI();

            // Set only after SetupUI, so the switch below never writes to an unassigned label.
            isViewCreated = true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (!isViewCreated || ViewModel == null)
                return;

            // The property names come from nameof, so they match exactly what the view model
            // raises. For example, "TimesChargedText" updates _lblCharge. Unmatched names hit
            // default and leave every widget as it was.
            switch (e.PropertyName)
            {
                case nameof(ViewModel.Appliance):
                    SetApplianceImage(ViewModel.Appliance);
                    break;

                case nameof(ViewModel.ApplianceName):
                    _lblRobotName.Text = ViewModel.ApplianceName;
                    break;

                case nameof(ViewModel.Header):
                    _lblHeader.Text = ViewModel.Header;
                    break;

                case nameof(ViewModel.Body):
                    _lblBody.Text = ViewModel.Body;
                    break;

                case nameof(ViewModel.AreaCleanedText):
                    _lblAreaCleaned.Text = ViewModel.AreaCleanedText;
                    break;

                case nameof(ViewModel.CleaningSessionsText):
                    _lblCleaningSessions.Text = ViewModel.CleaningSessionsText;
                    break;

                case nameof(ViewModel.TimesChargedText):
                    _lblCharge.Text = ViewModel.TimesChargedText;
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
            // Common elements from the base class are set up first, then the fragment's own
            // widgets.
            InitCommonUIElements();

            _iconRobot = View.FindViewById<ImageView>(Resource.Id.iconRobot);

            _lblRobotName = View.FindViewById<TextView>(Resource.Id.lblRobotName);
            _lblHeader = View.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblBody = View.FindViewById<TextView>(Resource.Id.lblBody);
            _lblAreaCleaned = View.FindViewById<TextView>(Resource.Id.lblAreaCleaned);
            _lblCleaningSessions = View.FindViewById<TextView>(Resource.Id.lblCleaningSessions);
            _lblCharge = View.FindViewById<TextView>(Resource.Id.lblCharge);
            _lblFooter = View.FindViewById<TextView>(Resource.Id.lblFooter);
        }

        void SetApplianceImage(IApplianceBase appliance)
        {
            // With a null appliance, the icon keeps its earlier image.
            if (appliance == null)
                return;

            _iconRobot.SetImageResource(RobotHelper.GetRobotThumbnailResource(appliance.Information));
        }
    }
}
