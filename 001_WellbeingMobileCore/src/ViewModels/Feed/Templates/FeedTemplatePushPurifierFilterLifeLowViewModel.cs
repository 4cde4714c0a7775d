/*
 * Builds the feed card for a purifier push warning that a filter is running low, plus a buy-filter
 * action. InitWithPayload routes three push FeedDataTypes into one Init, passing flags that select
 * the filter image and the name lookup. Init stores the appliance before setting Header, and the
 * Header setter also notifies WebShopEnabled, so bindings see web-shop availability for that
 * appliance. The buy command asks the shared web-shop command with FilterLow as the URL type.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using System;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Feed;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using static WellbeingMobile.Core.Services.WebShopService;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public class FeedTemplatePushPurifierFilterLifeLowViewModel : FeedTemplateBaseViewModel, IFeedTemplatePushPurifierFilterLifeLowViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        private readonly ISharedServices _sharedServices;
        private string _header;
        private string _body;
        private string _filterImage;
        private int _filterLife;
        private string _detailsBody;
        
        public RelayCommand BuyFilterCommand { get; }

        public FeedTemplatePushPurifierFilterLifeLowViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IApplianceStateService applianceStateService, ISharedServices sharedServices) : base(navigation, languageService)
        {
            _languageService = languageService;
            _applianceStateService = applianceStateService;
            _sharedServices = sharedServices;
            
            BuyFilterCommand = new RelayCommand(ExecuteBuyFilterCommand);
        }

        /// <summary>
        /// The three cases mirror the empty-filter card but use the Msg1 push types and the
        /// low-filter payload subtypes. A cast that does not match gives null data, and Init
        /// ignores it.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            FeedItem payload = LoadPayload<FeedItem>(payloadId);
            if (payload == null)
                return;
            Initialize(payload);
            switch (payload.FeedDataType)
            {
                case FeedDataType.Push_Filterlife1AspenMsg1:
                    Init((payload as FeedItemPushAspenParticleLowFilterLife)?.Data, false, true);
                    break;
                case FeedDataType.Push_Filterlife2AspenMsg1:
                    Init((payload as FeedItemPushAspenOdorLowFilterLife)?.Data, false, false);
                    break;
                case FeedDataType.Push_FilterlifeMsg1:
                    Init((payload as FeedItemPushHimalayaLowFilterLife)?.Data, true, true);
                    break;
            }
        }

        #region Public Properties

        public string Header
        {
            get => _header;
            private set
            {
                _header = value;
                NotifyPropertyChanged();
                // Raised here because Appliance, which WebShopEnabled reads, is set just before
                // Header in Init.
                NotifyPropertyChanged(nameof(WebShopEnabled));
            }
        }

        public string Body
        {
            get => _body;
            private set
            {
                _body = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Evaluated on every read. It is false when the shared services or the command are null,
        /// and it passes a null PncId when there is no appliance.
        /// </summary>
        public bool WebShopEnabled => _sharedServices?.WebShopCommand?.CanExecute(new WebShopParameter
        {
            UrlType = WebShopUrlType.FilterLow,
            PncId = Appliance?.ItemId.ToString()
        }) ?? default;

        public string FilterImage
        {
            get => _filterImage;
            set
            {
                _filterImage = value;
                NotifyPropertyChanged();
            }
        }
        
        public int FilterLife
        {
            get => _filterLife;
            private set
            {
                _filterLife = value;
                NotifyPropertyChanged();
            }
        }

        public string DetailsBody
        {
            get => _detailsBody;
            private set
            {
                _detailsBody = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Private Methods

        
        /// <summary>
        /// Null data returns at once. Unlike the empty-filter card, there are no change-filter
        /// steps here, only a body and a details text, and both reuse the same filter name.
        /// </summary>
        private void Init(PushPurifierLowFilterLife data, bool isHimalaya, bool isParticleFilter)
        {
            if (data == null)
                return;
            ItemId = data?.PncId ?? default;
            // A default PncId skips the appliance lookup, leaving any previous Appliance in place.
            if (ItemId != default)
            {
                Appliance = _applianceStateService.GetAppliance(ItemId);
            }
            ApplianceName = data?.ApplianceName;

            Header = _languageService.GetResourceString(StringKey.InterstitialLowFilterHeader);
            
            // If the payload or its filter life is missing, the card shows 5 rather than 0.
            FilterLife = data?.Payload?.FilterLife ?? 5;
            int filterType = data?.Payload?.FilterType ?? default;

            string filterName;
            // The flags choose the image and the name map: Himalaya uses the A9 map, and Aspen
            // uses the particle or carbon A5 map. Each name is upper-cased only when it is not
            // null.
            if (isHimalaya)
            {
                FilterImage = "filter_multi_layer";
                filterName = Helper.MapPureA9FilterTypeToName(filterType)?.ToUpper();
            }
            else
            {
                if (isParticleFilter)
                {
                    FilterImage = "filter_particle";
                    filterName = Helper.MapPureA5ParticleFilterTypeToName(filterType)?.ToUpper();
                }
                else
                {
                    FilterImage = "filter_voc";
                    filterName = Helper.MapPureA5CarbonFilterTypeToName(filterType)?.ToUpper();
                }
            }

            // Both texts are built after the branch because they need filterName. A null name is
            // passed through to the formatter unchanged.
            Body = _languageService.GetResourceString(StringKey.FeedLowFilter, filterName);
            DetailsBody = _languageService.GetResourceString(StringKey.InterstitialLowFilterBody, filterName);
        }

        /// <summary>
        /// Does nothing unless WebShopEnabled is true. It then sends the same FilterLow parameter
        /// used by that check.
        /// </summary>
        private void ExecuteBuyFilterCommand()
        {
            if (!WebShopEnabled) return;

            _sharedServices?.WebShopCommand?.Execute(new WebShopParameter
            {
                UrlType = WebShopUrlType.FilterLow,
                PncId = Appliance?.ItemId.ToString()
            });
        }
        #endregion
    }
}
