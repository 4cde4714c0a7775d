/*
 * Keeps push messages flowing into the screen with the bottom navigation. The push service gets a
 * callback that replays its last stored message unless the app is in the background. Each
 * activation of this screen replays it again, so a message held back while the app was away is
 * handled on return.
 */
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics;
using WellbeingMobile.Core.Services.Analytics.Abstractions;

namespace WellbeingMobile.Core.ViewModels
{
	public class BottomNavigationViewModel : WellbeingBaseViewModel, IBottomNavigationViewModel
	{
		#region Members
		private readonly Services.IPushMessageService _pushMessageService;
		#endregion

		#region Constructor
		public BottomNavigationViewModel(IWellbeingNavigation navigation, Services.IPushMessageService pushMessageService, IAppDataService appDataService) : base(navigation)
		{
			_pushMessageService = pushMessageService;
			// The callback captures appDataService, so the app state is read each time the push
			// service invokes it.
			_pushMessageService.ShouldProcessMessage = () =>
			{
				if(appDataService.AppState == AppStates.Background)
					return;

				_pushMessageService?.ProcessLastMessage();
			};
		}
		#endregion

		#region WellbeingBaseViewModel
		public override void OnActivated()
		{
			base.OnActivated();

			_pushMessageService?.ProcessLastMessage();
		}
		#endregion
	}
}
