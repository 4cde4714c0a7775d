/*
 * Builds a feed card that summarises a robot's last week of cleaning from a feed item payload.
 * InitWithPayload accepts only the cleaned-area item type. It looks up the appliance by id for its
 * name, copies and rounds the figures, and then fills the localized header, body, stat lines and
 * footer. All displayed values have private setters that raise change notifications.
 */
namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
	using System;

	using MvvmMobile.Core.ViewModel;

	using WellbeingMobile.Core.Models;
	using WellbeingMobile.Core.Models.Common;
	using WellbeingMobile.Core.Models.Cloud.Feed;
	using WellbeingMobile.Core.Navigation;
	using WellbeingMobile.Core.Services;

	public class FeedTemplateRobotWeeklyInsightViewModel : FeedTemplateBaseViewModel, IFeedTemplateRobotWeeklyInsightViewModel
	{
		#region Constructor

		readonly ILanguageService _languageService;
		readonly IApplianceStateService _applianceStateService;

		public FeedTemplateRobotWeeklyInsightViewModel (IWellbeingNavigation navigation, ILanguageService languageService, IApplianceStateService applianceStateService) : base(navigation, languageService)
		{
			this._languageService = languageService;
			this._applianceStateService = applianceStateService;
		}

		#endregion

		#region Core

		public override void InitWithPayload (Guid payloadId)
		{
			base.InitWithPayload(payloadId);

			// For a null payload or any other feed item type, the method returns after base
			// initialization and every property keeps its default.
			if (!(LoadPayload<FeedItem>(payloadId) is FeedItemRVCLastWeekCleanedArea item))
			{
				return;
			}

			Initialize(item);

			// Missing Data gives a default ApplianceID. ApplianceName becomes null if no appliance
			// is returned.
			ItemId = item.Data?.PncId ?? new ApplianceID();
			Appliance = _applianceStateService.GetAppliance(ItemId);
			ApplianceName = Appliance?.ApplianceName;

			var cleanedAreaSquareMeter = item.Data?.CleanedAreaSquareMeter ?? 0f;
			// Rounds to one decimal, e.g. 42.36 becomes 42.4 and is shown as "42.4". MathF.Round
			// rounds exact midpoints to even.
			CleanedAreaSquareMeter = MathF.Round(cleanedAreaSquareMeter, 1);
			SessionCount = item.Data?.SessionCount ?? 0;
			PitstopCount = item.Data?.PitstopCount ?? 0;
			// The value is read as TimeSpan ticks of 100 ns, e.g. 126,000,000,000 ticks is 3.5
			// hours.
			CleaningDuration = new TimeSpan(item.Data?.CleaningDurationTicks ?? 0);

			Header = _languageService.GetResourceString(StringKey.FeedWeeklyInsightHeader);
			// The body shows the total hours rounded to a whole number: 3.6 hours gives "4", and
			// 2.5 hours gives "2" because Math.Round rounds midpoints to even.
			Body = _languageService.GetResourceString(StringKey.FeedWeeklyInsightBody, ApplianceName, ((int)Math.Round(CleaningDuration.TotalHours)).ToString(customNumericFormat));
			AreaCleanedText = _languageService.GetResourceString(StringKey.FeedAreaCleaned, CleanedAreaSquareMeter.ToString(customNumericFormat));
			CleaningSessionsText = _languageService.GetResourceString(StringKey.FeedCleaningSessions, SessionCount.ToString(customNumericFormat));
			TimesChargedText = _languageService.GetResourceString(StringKey.FeedTimesCharged, PitstopCount.ToString(customNumericFormat));
			// The footer text is fixed and does not depend on the item data.
			Footer = _languageService.GetResourceString(StringKey.FeedRobotOnline);
		}

		#endregion

		#region ViewModel Properties

		string _header;
		public string Header
		{
			get => _header;
			private set
			{
				_header = value;
				NotifyPropertyChanged(nameof(Header));
			}
		}

		string _body;
		public string Body
		{
			get => _body;
			private set
			{
				_body = value;
				NotifyPropertyChanged(nameof(Body));
			}
		}

		string _areaCleanedText;
		public string AreaCleanedText
		{
			get => _areaCleanedText;
			private set
			{
				_areaCleanedText = value;
				NotifyPropertyChanged(nameof(AreaCleanedText));
			}
		}

		string _cleaningSessionsText;
		public string CleaningSessionsText
		{
			get => _cleaningSessionsText;
			private set
			{
				_cleaningSessionsText = value;
				NotifyPropertyChanged(nameof(CleaningSessionsText));
			}
		}

		string _timesChargedText;
		public string TimesChargedText
		{
			get => _timesChargedText;
			private set
			{
				_timesChargedText = value;
				NotifyPropertyChanged(nameof(TimesChargedText));
			}
		}

		string _footer;
		public string Footer
		{
			get => _footer;
			private set
			{
				_footer = value;
				NotifyPropertyChanged(nameof(Footer));
			}
		}

		float _cleanedAreaSquareMeter;
		public float CleanedAreaSquareMeter
		{
			get => _cleanedAreaSquareMeter;
			private set
			{
				_cleanedAreaSquareMeter = value;
				NotifyPropertyChanged(nameof(CleanedAreaSquareMeter));
			}
		}			

		int _sessionCount;
		public int SessionCount
		{
			get => _sessionCount;
			private set
			{
				_sessionCount = value;
				NotifyPropertyChanged(nameof(SessionCount));
			}
		}

		int _pitstopCount;
		public int PitstopCount
		{
			get => _pitstopCount;
			private set
			{
				_pitstopCount = value;
				NotifyPropertyChanged(nameof(PitstopCount));
			}
		}

		TimeSpan _cleaningDuration;
		public TimeSpan CleaningDuration
		{
			get => _cleaningDuration;
			private set
			{
				_cleaningDuration = value;
				NotifyPropertyChanged(nameof(CleaningDuration));
			}
		}

		/// <summary>
		/// Adds group separators, keeps at least one integer digit and at most one decimal digit,
		/// using the current culture's symbols: 1234.56 becomes "1,234.6", 12 becomes "12", and 0
		/// becomes "0".
		/// </summary>
		readonly string customNumericFormat = "#,##0.#";

		#endregion
    }
}
