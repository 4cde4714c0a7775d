/*
 * Shows the detail page for a robot whose dustbin is full. OnCreateView inflates the layout, and
 * OnViewCreated finds the icon and labels through SetupUI. After that, ViewModel_PropertyChanged
 * copies each changed view-model property into its matching widget. The isViewCreated flag is
 * raised only after SetupUI, which stops notifications from reaching widget fields that are still
 * null. The robot thumbnail is chosen by RobotHelper from the appliance's Information alone.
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
    public class FeedRobotDustbinFullFragment :
        WellbeingFragmentBase<IWellbeingBaseViewModel, IFeedTemplatePushRvcDustBinFullViewModel>
    {
        /// <summary>
        /// Stays false until OnViewCreated has finished SetupUI. Notifications that arrive earlier
        /// are dropped, and this class does not re-apply them later.
        /// </summary>
        bool isViewCreated = false;

        ImageView _iconRobot;

        TextView _lblRobotName;
        TextView _lblHeader;

        TextView _lblStep1;
        TextView _lblStep2;
        TextView _lblStep3;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // With a null root, the layout's own root view is returned unattached, so its layout_
            // attributes are not resolved against the container. The result of base.OnCreateView
            // is discarded.
            var view = inflater.Inflate(Resource.Layout.frag_feed_robot_dustbin_full, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();

            // This is set after SetupUI, not before, so a notification can never run while the
            // label fields are still null.
            isViewCreated = true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (!isViewCreated || ViewModel == null)
                return;

            // Each case matches nameof, which is the bare property name. For example, a change
            // raised for EmptyDustbinStep2 has PropertyName "EmptyDustbinStep2" and updates
            // _lblStep2. Unknown names fall to default and change nothing.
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

                case nameof(ViewModel.EmptyDustbinStep1):
                    _lblStep1.Text = ViewModel.EmptyDustbinStep1;
                    break;

                case nameof(ViewModel.EmptyDustbinStep2):
                    _lblStep2.Text = ViewModel.EmptyDustbinStep2;
                    break;

                case nameof(ViewModel.EmptyDustbinStep3):
                    _lblStep3.Text = ViewModel.EmptyDustbinStep3;
                    break;

                default:
                    break;
            }
        }

        void SetupUI()
        {
            InitCommonUIElements();

            _iconRobot = View.FindViewById<ImageView>(Resource.Id.iconRobot);

            _lblRobotName = View.FindViewById<TextView>(Resource.Id.lblRobotName);
            _lblHeader = View.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblStep1 = View.FindViewById<TextView>(Resource.Id.lblStep1);
            _lblStep2 = View.FindViewById<TextView>(Resource.Id.lblStep2);
            _lblStep3 = View.FindViewById<TextView>(Resource.Id.lblStep3);
        }

        void SetApplianceImage(IApplianceBase appliance)
        {
            // A null appliance leaves the icon showing its previous image instead of clearing it.
            if (appliance == null)
                return;

            _iconRobot.SetImageResource(RobotHelper.GetRobotThumbnailResource(appliance.Information));
        }
    }
}
