/*
 * Builds the feed card for a purifier push saying a filter must be replaced, together with its
 * filter-change instructions and a buy-filter action. InitWithPayload maps three push
 * FeedDataTypes onto one Init, passing two flags that choose the filter image, the name lookup and
 * the step texts. Init sets Appliance before Header. The Header setter also raises a change for
 * WebShopEnabled, so bindings re-query web-shop availability once the appliance is known.
 * BuyFilterCommand checks that same availability again before it opens the web shop.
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
    public class FeedTemplatePushPurifierFilterLifeEmptyViewModel : FeedTemplateBaseViewModel,
        IFeedTemplatePushPurifierFilterLifeEmptyViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        private readonly ISharedServices _sharedServices;
        private string _header;
        private string _body;
        private string _filterImage;
        private int _filterLife;
        private string _detailsHeader;
        private string _changeFilterStep1;
        private string _changeFilterStep2;
        private string _changeFilterStep3;
        private string _detailsFooter;

        /// <summary>
        /// Created once in the constructor and bound by the view. It runs ExecuteBuyFilterCommand.
        /// </summary>
        public RelayCommand BuyFilterCommand { get; }

        public FeedTemplatePushPurifierFilterLifeEmptyViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IApplianceStateService applianceStateService, ISharedServices sharedServices) : base(navigation, languageService)
        {
            _languageService = languageService;
            _applianceStateService = applianceStateService;
            _sharedServices = sharedServices;

            BuyFilterCommand = new RelayCommand(ExecuteBuyFilterCommand);
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            FeedItem payload = LoadPayload<FeedItem>(payloadId);
            if (payload == null)
                return;
            Initialize(payload);
            // Each case casts to its own payload subtype and passes its flags as (isHimalaya,
            // isParticleFilter). Aspen particle pushes pass (false, true), Aspen odor pushes pass
            // (false, false), and the plain filter-life push passes (true, true). Any other type
            // leaves the card empty.
            switch (payload.FeedDataType)
            {
                case FeedDataType.Push_Filterlife1AspenMsg2:
                    Init((payload as FeedItemPushAspenParticleEmptyFilterLife)?.Data, false, true);
                    break;
                case FeedDataType.Push_Filterlife2AspenMsg2:
                    Init((payload as FeedItemPushAspenOdorEmptyFilterLife)?.Data, false, false);
                    break;
                case FeedDataType.Push_FilterlifeMsg2:
                    Init((payload as FeedItemPushHimalayaEmptyFilterLife)?.Data, true, true);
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
                // WebShopEnabled has no backing field. Header is assigned in Init after Appliance,
                // so this extra notification makes views read it again with the loaded appliance's
                // id.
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
        /// Recomputed on every read by asking the shared web-shop command whether it can run for
        /// FilterEmpty with the appliance's id. If the shared services or the command are null, the
        /// result is false. A null Appliance passes a null PncId.
        /// </summary>
        public bool WebShopEnabled => _sharedServices?.WebShopCommand?.CanExecute(new WebShopParameter
        {
            UrlType = WebShopUrlType.FilterEmpty,
            PncId = Appliance?.ItemId.ToString()
        }) ?? default;

        /// <summary>
        /// Unlike the other properties, this setter is public. Init assigns one of three fixed
        /// names here, depending on its flags.
        /// </summary>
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

        public string DetailsHeader
        {
            get => _detailsHeader;
            private set
            {
                _detailsHeader = value;
                NotifyPropertyChanged();
            }
        }

        public string ChangeFilterStep1
        {
            get => _changeFilterStep1;
            private set
            {
                _changeFilterStep1 = value;
                NotifyPropertyChanged();
            }
        }

        public string ChangeFilterStep2
        {
            get => _changeFilterStep2;
            private set
            {
                _changeFilterStep2 = value;
                NotifyPropertyChanged();
            }
        }

        public string ChangeFilterStep3
        {
            get => _changeFilterStep3;
            private set
            {
                _changeFilterStep3 = value;
                NotifyPropertyChanged();
            }
        }

        public string DetailsFooter
        {
            get => _detailsFooter;
            private set
            {
                _detailsFooter = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Private Methods

        
        /// <summary>
        /// Returns early on null data, so a mismatched cast in InitWithPayload sets nothing. The
        /// static texts come first, then the flags pick the filter-specific parts. Body is built
        /// last because it needs the filter name.
        /// </summary>
        private void Init(PushPurifierLowFilterLife data, bool isHimalaya, bool isParticleFilter)
        {
            if (data == null)
                return;
            ItemId = data?.PncId ?? default;
            // A default PncId skips the lookup, so Appliance keeps whatever value it had before.
            // This also affects the PncId that WebShopEnabled sends.
            if (ItemId != default)
            {
                Appliance = _applianceStateService.GetAppliance(ItemId);
            }
            ApplianceName = data?.ApplianceName;

            Header = _languageService.GetResourceString(StringKey.InterstitialReplaceFilterHeader);
            
            DetailsHeader = _languageService.GetResourceString(StringKey.ChangeFilterHeader);
            DetailsFooter = _languageService.GetResourceString(StringKey.FeedReplacementFilterBody);
            // A missing payload or missing filter life shows 0 here. The low-filter card falls
            // back to 5 instead.
            FilterLife = data?.Payload?.FilterLife ?? default;
            
            int filterType = data?.Payload?.FilterType ?? default;

            string filterName;
            // The Himalaya path uses the A9 name map and the A9 change steps. The other paths
            // choose between the A5 particle map and the A5 carbon map, and both share the A7
            // steps.
            if (isHimalaya)
            {
                FilterImage = "filter_multi_layer";
                // The name is upper-cased only when the map returns a value, and a null name
                // passes through as null into Body.
                filterName = Helper.MapPureA9FilterTypeToName(filterType)?.ToUpper();
                ChangeFilterStep1 = _languageService.GetResourceString(StringKey.ChangeFilterA9Body1);
                ChangeFilterStep2 = _languageService.GetResourceString(StringKey.ChangeFilterA9Body2);
                ChangeFilterStep3 = _languageService.GetResourceString(StringKey.ChangeFilterA9Body3);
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
                ChangeFilterStep1 = _languageService.GetResourceString(StringKey.ChangeFilterA7Body1);
                ChangeFilterStep2 = _languageService.GetResourceString(StringKey.ChangeFilterA7Body2);
                ChangeFilterStep3 = _languageService.GetResourceString(StringKey.ChangeFilterA7Body3);
            }

            Body = _languageService.GetResourceString(StringKey.FeedReplaceFilterBody, filterName);
        }

        /// <summary>
        /// Re-checks WebShopEnabled so the command does nothing when the shop is unavailable. It
        /// then sends the same FilterEmpty parameter that the check used.
        /// </summary>
        private void ExecuteBuyFilterCommand()
        {
            if (!WebShopEnabled) return;

            _sharedServices?.WebShopCommand?.Execute(new WebShopParameter
            {
                UrlType = WebShopUrlType.FilterEmpty,
                PncId = Appliance?.ItemId.ToString()
            });
        }
        #endregion
    }
}
