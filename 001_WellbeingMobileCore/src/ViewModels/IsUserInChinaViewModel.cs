/*
 * Lets the user choose between the China cloud and the rest-of-world cloud. The constructor
 * preselects a region from the device country setting. Confirming is refused while no region is
 * chosen. Once confirmed, the choice is stored as a yes/no flag in app data, and navigation
 * returns to the landing screen with a payload marking the arrival from cloud selection. A second
 * command opens an explanation of the cloud choice.
 */
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.Account;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels
{
	public class
		IsUserInChinaViewModel : WellbeingBaseViewModel, IIsUserInChinaViewModel
	{
		public enum Region
		{
			/// <summary>
			/// Means nothing is chosen yet, and it is the only value that disables the confirm
			/// command.
			/// </summary>
			None,
			China,
			RestOfWorld
		}

        #region Private Members
        private readonly IWellbeingNavigation _navigationService;
		private readonly IAppDataService _appDataService;
        private readonly IPlatformService _platformService;
        #endregion

        #region Members

        public Region _selectedCountry;
		#endregion

		#region Constructor

		public IsUserInChinaViewModel(IWellbeingNavigation navigation,
			IAppDataService appDataService,
            IPlatformService platformService)
            : base(navigation)
		{
			FriendlyName = "Change Cloud";

			_navigationService = navigation;
			_appDataService = appDataService;
            _platformService = platformService;

            ConfirmCountryCommand = new RelayCommand(ExecuteConfirmRegionCommand, CanExecuteConfirmRegionCommand);
			GoToCloudExplanationCommand = new RelayCommand(ExecuteCloudExplanationCommand);

			SelectDefaultRegion();
		}
		#endregion

		public Region SelectedRegion
		{
			get => _selectedCountry;
			set
			{
				_selectedCountry = value;
				NotifyPropertyChanged(nameof(SelectedRegion));
			}
		}

		public RelayCommand ConfirmCountryCommand { get; }

		public RelayCommand GoToCloudExplanationCommand { get; }

        #region Private Methods

        private void SelectDefaultRegion()
        {
            var deviceCountrySetting = _platformService.GetDeviceCountrySetting();

            // The string match is exact and case-sensitive. "cn" gives China, an empty string
            // gives None so the user must pick, and any other value, such as "CN" or null, falls
            // to RestOfWorld.
            switch(deviceCountrySetting)
            {
                case "cn":
                    SelectedRegion = Region.China;
                    break;

                case "":
                    SelectedRegion = Region.None;
                    break;

                default:
                    SelectedRegion = Region.RestOfWorld;
                    break;
            }
        }
        private void ExecuteConfirmRegionCommand(object obj)
		{
			// Only a flag is stored, so RestOfWorld and None both become false.
			_appDataService.IsUserInChina = SelectedRegion == Region.China;
      // This flag makes the landing screen treat the user as not authenticated on its next check.
      _navigationService.NavigateTo<ILandingViewModel>(new LandingViewModel.LandingPayload()
      {
        IsComingFromCloudSelection = true
      });
		}

		private bool CanExecuteConfirmRegionCommand(object obj)
		{
			return SelectedRegion != Region.None;
		}

		private void ExecuteCloudExplanationCommand()
		{
			_navigationService.NavigateTo<ICloudExplanationViewModel>();
		}
    #endregion
  }
}
