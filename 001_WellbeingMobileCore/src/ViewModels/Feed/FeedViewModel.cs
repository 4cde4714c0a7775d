/*
 * Loads the user's cloud feed each time the screen is activated and keeps only items whose
 * appliance ID belongs to an appliance known to the appliance state service. It splits those items
 * into a recent section (created within the last three days) and an older section, each sorted
 * newest first, and exposes them through Items keyed by section index. Each item becomes a
 * template view model chosen by its feed data type. Tapping an item sends an analytics event
 * chosen by its template type and then navigates to that template with the item as payload.
 * ProgressIndication is set to Show at the start and ends as Failed or Hide.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Feed;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using Helper = WellbeingMobile.Core.Common.Helpers.Helper;

namespace WellbeingMobile.Core.ViewModels.Feed
{
    public class FeedViewModel : WellbeingBaseViewModel, IFeedViewModel
    {
        /// <summary>
        /// An item is recent only if it was created strictly after now minus three days. For
        /// example, if now is day 10 at 12:00 UTC, an item from day 7 at 12:01 is recent and one
        /// from day 7 at exactly 12:00 is older.
        /// </summary>
        const int RecentThresholdDays = 3;
        const int RecentSectionIndex = 0;
        const int OlderSectionIndex = 1;

        readonly IWellbeingNavigation _navigation;
        readonly ICloudFeedService _cloudFeedService;
        readonly IAppDataService _appDataService;
        readonly IPlatformService _platformService;
        readonly IAnalyticsService _analyticsService;
        readonly IApplianceStateService _applianceStateService;

        /// <summary>
        /// Maps a section index to that section's title key and item list; the Items getter creates
        /// it lazily.
        /// </summary>
        Dictionary<int, (StringKey sectionTitleKey, IMvvmList mvmmList)> _items;

        public FeedViewModel(
            IWellbeingNavigation navigation,
            ICloudFeedService cloudFeedService,
            IAppDataService appDataService,
            IPlatformService platformService,
            IAnalyticsService analyticsService,
            IApplianceStateService applianceStateService)
            : base(navigation)
        {
            _navigation = navigation;
            _cloudFeedService = cloudFeedService;
            _appDataService = appDataService;
            _platformService = platformService;
            _analyticsService = analyticsService;
            _applianceStateService = applianceStateService;

            //Title no langugage for backbutton
            FriendlyName = "Feed";
            ViewItemCommand = new RelayCommand<MvvmListItem>(ViewItem);
        }

      /// <summary>
      /// Each activation rebuilds Items from scratch. With no appliance IDs or a failed request,
      /// Items becomes empty and the indicator is set to Failed without any section being built.
      /// </summary>
      public override async void OnActivated()
      {
        base.OnActivated();
        ProgressIndication = ViewModelProgressIndication.Show;
        // IDs are converted to strings so they can be compared with the string form of each feed
        // item's PncId in HasValidApplianceId.
        var validApplianceIds = _applianceStateService.GetApplianceIDs()?.Select(a => a.ToString());
        if (validApplianceIds == null || validApplianceIds.Count() == 0)
        {
          Items = new Dictionary<int, (StringKey sectionTitleKey, IMvvmList mvmmList)>();
          ProgressIndication = ViewModelProgressIndication.Failed;
          return;
        }

        // Both predicates also require a known appliance ID, so items for other appliances appear
        // in neither section.
        Func<FeedItem, bool> recent = f => f.CreatedAtUTC > DateTime.UtcNow.AddDays(-RecentThresholdDays) && HasValidApplianceId(validApplianceIds, f);
        Func<FeedItem, bool> old = f => f.CreatedAtUTC <= DateTime.UtcNow.AddDays(-RecentThresholdDays) && HasValidApplianceId(validApplianceIds, f);
        var newItems = new Dictionary<int, (StringKey sectionTitleKey, IMvvmList mvmmList)>();

        // If either service is missing, the null-conditional passes null for the country code or
        // language instead of throwing.
        var response = await _cloudFeedService.GetFeed(_appDataService?.UserCountryCode, _platformService?.GetDeviceLanguageSetting());
        if (!response.Success)
        {
          Items = new Dictionary<int, (StringKey sectionTitleKey, IMvvmList mvmmList)>();
          ProgressIndication = ViewModelProgressIndication.Failed;
          return;
        }

        // The query is lazy, so Count() and MapItems each enumerate it again.
        var sortedItemsRecent = response.Data?.FeedItemResponseDetailDTOs?.RemoveNulls()?.Where(recent)?.OrderByDescending(f => f.CreatedAtUTC);
        // A section is added only when it has items. Items can therefore hold only key 1, only key
        // 0, or nothing. A null anywhere in the chain makes the comparison false.
        if (sortedItemsRecent?.Count() > 0)
        {
          newItems.Add(RecentSectionIndex, (StringKey.FeedRecentHeader, MapItems(sortedItemsRecent)));
        }

        var sortedItemsOlder = response.Data?.FeedItemResponseDetailDTOs?.RemoveNulls()?.Where(old)?.OrderByDescending(f => f.CreatedAtUTC);
        if (sortedItemsOlder?.Count() > 0)
        {
          newItems.Add(OlderSectionIndex, (StringKey.FeedOlderHeader, MapItems(sortedItemsOlder)));
        }

        // Assigning through the setter raises one property change for the whole rebuilt
        // dictionary.
        Items = newItems;
        ProgressIndication = ViewModelProgressIndication.Hide;
      }

        public Dictionary<int, (StringKey sectionTitleKey, IMvvmList mvmmList)> Items
        {
            // Never returns null; the first read before any assignment creates and stores an empty
            // dictionary.
            get => _items ?? (_items = new Dictionary<int, (StringKey, IMvvmList)>());
            private set
            {
                _items = value;
                NotifyPropertyChanged(nameof(Items));
            }
        }

        public RelayCommand<MvvmListItem> ViewItemCommand { get; }

        /// <summary>
        /// True only when the string form of the item's PncId appears in the list. A null item, a
        /// null list or an empty list gives false.
        /// </summary>
        bool HasValidApplianceId(IEnumerable<string> validApplianceIds, FeedItem item) =>
            item != null &&
            validApplianceIds != null &&
            validApplianceIds.Count() > 0 &&
            validApplianceIds?.Contains(item?.GetData()?.PncId.ToString()) == true;

        /// <summary>
        /// Each supported feed data type maps to one template interface resolved through Resolver.
        /// Items with other types, and null items, match no case and are dropped, so the list can
        /// be shorter than the input. A null input gives an empty list.
        /// </summary>
        MvvmList MapItems(IEnumerable<FeedItem> items)
        {
            var mvmmList = new MvvmList();
            if (items == null)
            {
                return mvmmList;
            }

            foreach (var item in items)
            {
                switch (item?.FeedDataType)
                {
                    case FeedDataType.HimalayaLastWeekAirJobDone:
                    case FeedDataType.AspenLastWeekAirJobDone:
                        mvmmList.Add(Resolver.Resolve<IFeedTemplatePurifierWeeklyInsightViewModel>(), item);
                        break;
                    case FeedDataType.RVCLastWeekCleanedArea:
                        mvmmList.Add(Resolver.Resolve<IFeedTemplateRobotWeeklyInsightViewModel>(), item);
                        break;
                    case FeedDataType.Push_DustbinStatus_DustbinFull:
                        mvmmList.Add(Resolver.Resolve<IFeedTemplatePushRvcDustBinFullViewModel>(), item);
                        break;
                    case FeedDataType.Push_Filterlife1AspenMsg1:
                    case FeedDataType.Push_Filterlife2AspenMsg1:
                    case FeedDataType.Push_FilterlifeMsg1:
                        mvmmList.Add(Resolver.Resolve<IFeedTemplatePushPurifierFilterLifeLowViewModel>(), item);
                        break;
                    case FeedDataType.Push_Filterlife1AspenMsg2:
                    case FeedDataType.Push_Filterlife2AspenMsg2:
                    case FeedDataType.Push_FilterlifeMsg2:
                        mvmmList.Add(Resolver.Resolve<IFeedTemplatePushPurifierFilterLifeEmptyViewModel>(), item);
                        break;
                }
            }

            return mvmmList;
        }

        /// <summary>
        /// A null item is ignored. Analytics are sent before navigation, using the item's template
        /// type and payload.
        /// </summary>
        void ViewItem(MvvmListItem item)
        {
            if (item == null)
            {
                return;
            }

            SendAnalytics(item);
            _navigation?.NavigateTo(item.ViewModelType, item.Payload, null, false, true, true);
        }

        /// <summary>
        /// Picks the event by exact comparison of the item's template type. The Device property is
        /// the friendly name of the appliance's model type, or of the default model type when the
        /// view model or appliance is null. Template types not listed here send no event.
        /// </summary>
        void SendAnalytics(MvvmListItem item)
        {
            if (item.ViewModelType == typeof(IFeedTemplatePurifierWeeklyInsightViewModel))
            {
                var vm = item?.ViewModel as IFeedTemplatePurifierWeeklyInsightViewModel;
                var appliance = vm?.Appliance?.ModelType ?? default;
                _analyticsService?.TrackEvent(Event.EngagementFeedAirWeeklyInsightReport, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(appliance) } });
                return;
            }

            if (item.ViewModelType == typeof(IFeedTemplateRobotWeeklyInsightViewModel))
            {
                var vm = item?.ViewModel as IFeedTemplateRobotWeeklyInsightViewModel;
                var appliance = vm?.Appliance?.ModelType ?? default;
                _analyticsService?.TrackEvent(Event.EngagementFeedRobotWeeklyInsightReport, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(appliance) } });
                return;
            }

            if (item.ViewModelType == typeof(IFeedTemplatePushRvcDustBinFullViewModel))
            {
                var vm = item?.ViewModel as IFeedTemplatePushRvcDustBinFullViewModel;
                var appliance = vm?.Appliance?.ModelType ?? default;
                _analyticsService?.TrackEvent(Event.EngagementFeedRvcDustbinFull, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(appliance) } });
                return;
            }

            if (item.ViewModelType == typeof(IFeedTemplatePushPurifierFilterLifeLowViewModel))
            {
                var vm = item?.ViewModel as IFeedTemplatePushPurifierFilterLifeLowViewModel;
                var appliance = vm?.Appliance?.ModelType ?? default;
                _analyticsService?.TrackEvent(Event.EngagementFeedPurifierFilterLifeLow, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(appliance) } });
                return;
            }

            if (item.ViewModelType == typeof(IFeedTemplatePushPurifierFilterLifeEmptyViewModel))
            {
                var vm = item?.ViewModel as IFeedTemplatePushPurifierFilterLifeEmptyViewModel;
                var appliance = vm?.Appliance?.ModelType ?? default;
                _analyticsService?.TrackEvent(Event.EngagementFeedPurifierFilterLifeEmpty, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(appliance) } });
                return;
            }
        }
    }
}
