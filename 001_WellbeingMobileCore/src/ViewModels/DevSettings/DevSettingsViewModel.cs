/*
 * Lets a developer pick the cloud environment from one entry per CloudId enum value, each labelled
 * with its enum name, and writes the choice to the app data service. The command sets the
 * selection and then navigates back.
 */
namespace WellbeingMobile.Core.ViewModels.DevSettings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Common.Helpers;
	using MvvmMobile.Core.Common;
	using MvvmMobile.Core.Navigation;
	using MvvmMobile.Core.ViewModel;

	using Navigation;

	using Services;

	public class DevSettingsViewModel : WellbeingBaseViewModel, IDevSettingsViewModel
	{
		private readonly IAppDataService _appDataService;

		public List<KeyValuePair<string, CloudId>> CloudUrls { get; }

		public List<string> CloudLabels => CloudUrls.Select (x => x.Key).ToList();

		public int SelectedCloud
		{
			get
			{
				var currentCloud = _appDataService.CurrentCloud;
				// Returns -1 if the current cloud is not in the list.
				return CloudUrls.FindIndex (x => x.Value == currentCloud);
			}
			set
			{
				// When cloud selection is disabled, the write is dropped silently and no
				// notification is raised.
				if (_appDataService.EnvironmentSettings.EnableCloudSelection)
				{
					_appDataService.CurrentCloud = CloudUrls[value].Value;
					NotifyPropertyChanged (nameof (SelectedCloud));
				}
			}
		}

		public RelayCommand<int> SetSelectedCloudCommand { get; }

		public DevSettingsViewModel(IWellbeingNavigation aNavigation, IAppDataService anAppDataService) : base(aNavigation)
		{
			_appDataService = anAppDataService;

			SetSelectedCloudCommand = new RelayCommand<int>(
				(selectedCloudPosition) =>
				{
					SelectedCloud = selectedCloudPosition;
					NavigateBack();
				});

			CloudUrls = new List<KeyValuePair<string, CloudId>>();

			// Entries follow enum value order, so a list position maps directly to one cloud.
			foreach (CloudId cloud in Enum.GetValues(typeof(CloudId)).Cast<CloudId>())
			{
				CloudUrls.Add(new KeyValuePair<string, CloudId>(cloud.ToString(), cloud));
			}
		}
	}
}
