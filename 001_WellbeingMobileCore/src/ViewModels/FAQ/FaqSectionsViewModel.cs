/*
 * Loads the FAQ categories for the user's country and device language when the view loads, with a
 * progress indicator. Choosing a category navigates to the list view with that category as its
 * payload. During batch navigation, a section-id payload is resolved to a category once loading
 * has finished. _loadFinished is the state the loader and the resolver share.
 */
namespace WellbeingMobile.Core.ViewModels.FAQ
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
    using Models.Cloud.FAQ;
	using MvvmMobile.Core.Common;
	using MvvmMobile.Core.Mvvm.Api;
	using MvvmMobile.Core.ViewModel;
	using Navigation;
    using Services;
	using Services.Cloud;

	public class FaqSectionsViewModel : WellbeingBaseViewModel, IFaqSectionsViewModel
    {
        #region ctr

        private readonly ICloudFaqService _cloudFaqService;
        private readonly IAppDataService _appDataService;
        private readonly IPlatformService _platformService;
        /// <summary>
        /// Set once the load has ended, whether it succeeded or failed.
        /// </summary>
        private bool _loadFinished;

		public FaqSectionsViewModel (IWellbeingNavigation navigation,
			ICloudFaqService cloudFaqService,
			IAppDataService appDataService,
            IPlatformService platformService) :
			base (navigation)
		{
			_cloudFaqService = cloudFaqService;
			_appDataService = appDataService;
            _platformService = platformService;

            FriendlyName = "FAQ Landing";

			ShowFaqCommand = new RelayCommand<FaqType> (faq =>
			{
				navigation?.NavigateTo<IFaqListViewModel>(faq, null, false, true, true);
			});
		}

		public override async void OnLoaded ()
		{
			base.OnLoaded ();

			ProgressIndication = ViewModelProgressIndication.Show;

			// The progress indicator shows Show, and then either Failed or Hide.
			var response = await _cloudFaqService.GetFaq (_appDataService?.UserCountryCode, _platformService?.GetDeviceLanguageSetting());

			if (!response.Success)
			{
				Items = new List<FaqType> ();
				ProgressIndication = ViewModelProgressIndication.Failed;
				_loadFinished = true;
				return;
			}

			// A null Data or Types leaves _items null, and the getter then returns an empty list.
			Items = response.Data?.Types;
			ProgressIndication = ViewModelProgressIndication.Hide;
			_loadFinished = true;
		}

		protected override async Task<IPayload> GetBatchNavigationStepPayload (IPayload payload)
		{
			// Any other payload type yields no step payload.
			if (!(payload is FaqSectionsViewModelSectionPayload sectionPayload))
			{
				return null;
			}

			// Polls every 100 ms until OnLoaded has finished loading. A failed or empty load leaves
			// Items empty, so no section is found.
			while (!_loadFinished)
			{
				await Task.Delay (100);
			}

			// Yields the first category whose Id matches, or null if none does.
			return Items?.FirstOrDefault (i => i.Id == sectionPayload.SectionId);
		}


		#endregion ctr

		#region ViewModel properties

		List<FaqType> _items;

		public List<FaqType> Items
		{
			// A fresh empty list is returned on each read while _items is null, so anything added
			// to it is lost.
			get => _items ?? new List<FaqType> ();
			private set
			{
				_items = value;
				NotifyPropertyChanged(nameof(Items));
			}
		}

		#endregion ViewModel properties

		public RelayCommand<FaqType> ShowFaqCommand { get; }
	}
}
