/*
 * Builds the read-only content of a screen that explains one purifier filter and offers a link to
 * buy a replacement. Everything is computed once in InitWithPayload from a
 * MyApplianceFilterInfoPayload. The filter, appliance ID and model type drive the title, the image
 * name, the description texts and the replacement-step texts, all resolved through the language
 * service. Whether the buy link is shown is decided at the same moment, by asking the shared web
 * shop command whether it can run for this appliance. BuyFilterCommand later runs that command
 * with the same parameters, and OnActivated reports a screen view to analytics using the filter
 * loaded during initialization.
 */
using System;
using System.Collections.Generic;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using static WellbeingMobile.Core.Services.WebShopService;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyApplianceFilterInfoViewModel : WellbeingBaseViewModel, IMyApplianceFilterInfoViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISharedServices _sharedServices;

        /// <summary>
        /// Kept from the payload so that the web shop parameter built in InitWithPayload and the
        /// one built in ExecuteBuyFilterCommand carry the same PncId string.
        /// </summary>
        private ApplianceID _applianceID;
        private PurifierFilter _filter;
        private bool _webShopLinkEnabled;

        public MyApplianceFilterInfoViewModel(IWellbeingNavigation navigation,
            ILanguageService languageService, IAnalyticsService analyticsService, ISharedServices sharedServices) :
            base(navigation)
        {
            // Used as the screen name passed to analytics when the screen is activated.
            FriendlyName = "Device Filter Information Menu";

            _languageService = languageService;
            _analyticsService = analyticsService;
            _sharedServices = sharedServices;
            BuyFilterCommand = new RelayCommand(ExecuteBuyFilterCommand);
        }

        /// <summary>
        /// These text properties are set only in InitWithPayload and raise no change notification,
        /// so views must read them after initialization has run.
        /// </summary>
        public string Title { get; private set; }

        public string FilterImage { get; private set; }
        public string FilterTypeName { get; private set; }

        public string FilterDescriptionHeader { get; private set; }
        public string FilterDescriptionBody { get; private set; }

        public string FilterChangeText_1 { get; private set; }
        public string FilterChangeText_2 { get; private set; }
        public string FilterChangeText_3 { get; private set; }

        public PurifierFilter Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the plain text properties, this raises change notification, so a bound buy button
        /// can react to it. It stays false until InitWithPayload computes it.
        /// </summary>
        public bool WebShopLinkEnabled
        {
            get => _webShopLinkEnabled;
            private set
            {
                _webShopLinkEnabled = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Set to true only in the A9 NotSet case and in the NotSet case of either carbon filter
        /// type. Nothing in this class sets it back to false.
        /// </summary>
        public bool IsFilterNotSet { get; private set; } = false;

        public RelayCommand BuyFilterCommand { get; }

        /// <summary>
        /// Expects a payload stored under payloadId. When none is found, the method returns right
        /// after the base call and every display property keeps its default.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<MyApplianceFilterInfoPayload>(payloadId);
            if (payload == null)
                return;

            _applianceID = payload.ApplianceID;

            // Availability of the buy link comes from the web shop command's CanExecute for the
            // filter extended view of this appliance. A missing shared services object or a
            // missing command yields false.
            WebShopLinkEnabled = _sharedServices?.WebShopCommand?.CanExecute(new WebShopParameter { UrlType = WebShopUrlType.FilterExtendedView, PncId = _applianceID.ToString() }) ?? false;

            // Filter is assigned before any other lookup because the title, image, texts and later
            // analytics all read from it.
            Filter = payload.Filter;
            Title = _languageService.GetResourceString(Filter.FilterTitle);

            // Falls back to ApplianceModel.Unknown when the payload carries no model type.
            DeviceModel = payload?.ModelType ?? ApplianceModel.Unknown;

            // The image name depends only on the filter type class. An A9 type gives the
            // multi-layer image, either carbon type gives the VOC image and either particle type
            // gives the particle image. Any other class leaves FilterImage null.
            if (Filter.FilterTypeClass is PureA9FilterType)
            {
                FilterImage = "filter_multi_layer";
            }
            else if (Filter.FilterTypeClass is PureA5CarbonFilterType || Filter.FilterTypeClass is PureA7CarbonFilterType)
            {
                FilterImage = "filter_voc";
            }
            else if (Filter.FilterTypeClass is PureA5ParticleFilterType || Filter.FilterTypeClass is PureA7ParticleFilterType)
            {
                FilterImage = "filter_particle";
            }

            // Pattern matching on the runtime type picks the appliance family, then the inner
            // switch picks the description keys for the concrete filter value. A value not listed
            // in an inner switch, or a type class that matches no case, leaves both description
            // texts unset.
            switch (Filter?.FilterTypeClass)
            {
                case PureA9FilterType filter:
                    switch (filter)
                    {
                        case PureA9FilterType.Breathe360:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterBreatheDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterBreathe360DescriptionBody);
                            break;
                        case PureA9FilterType.Breeze360:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterBreezeDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterBreeze360DescriptionBody);
                            break;
                        case PureA9FilterType.Care360:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterCareDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterCare360DescriptionBody);
                            break;
                        case PureA9FilterType.Clean360:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterCleanDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterClean360DescriptionBody);
                            break;
                        // Fresh360 pairs the VOC fresh header with the Fresh360 body key.
                        case PureA9FilterType.Fresh360:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterFresh360DescriptionBody);
                            break;
                        // With no filter set, both texts are emptied and IsFilterNotSet flags this
                        // state for the view.
                        case PureA9FilterType.NotSet:
                            FilterDescriptionHeader = string.Empty;
                            FilterDescriptionBody = string.Empty;
                            IsFilterNotSet = true;
                            break;
                    }
                    break;
                case PureA7ParticleFilterType filter:
                    switch (filter)
                    {
                        case PureA7ParticleFilterType.Breathe:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterBreatheDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterBreatheDescriptionBody);
                            break;
                        case PureA7ParticleFilterType.Breeze:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterBreezeDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterBreezeDescriptionBody);
                            break;
                        case PureA7ParticleFilterType.Care:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterCareDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterCareDescriptionBody);
                            break;
                        case PureA7ParticleFilterType.Clean:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterCleanDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterCleanDescriptionBody);
                            break;
                        // The A7 and A5 particle NotSet cases blank the texts but leave
                        // IsFilterNotSet unchanged.
                        case PureA7ParticleFilterType.NotSet:
                            FilterDescriptionHeader = string.Empty;
                            FilterDescriptionBody = string.Empty;
                            break;
                    }
                    break;
                case PureA5ParticleFilterType filter:
                    switch (filter)
                    {
                        case PureA5ParticleFilterType.Breathe:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterBreatheDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterBreatheDescriptionBody);
                            break;
                        case PureA5ParticleFilterType.Breeze:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterBreezeDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterBreezeDescriptionBody);
                            break;
                        case PureA5ParticleFilterType.Care:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterCareDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterCareDescriptionBody);
                            break;
                        case PureA5ParticleFilterType.Clean:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.ParticleFilterCleanDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.ParticleFilterCleanDescriptionBody);
                            break;
                        case PureA5ParticleFilterType.NotSet:
                            FilterDescriptionHeader = string.Empty;
                            FilterDescriptionBody = string.Empty;
                            break;
                    }
                    break;
                case PureA7CarbonFilterType filter:
                    switch (filter)
                    {
                        case PureA7CarbonFilterType.Fresh:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionBody);
                            break;
                        // For carbon filters, NotSet shows the same Fresh header and body as the
                        // Fresh case and also raises IsFilterNotSet.
                        case PureA7CarbonFilterType.NotSet:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionBody);
                            IsFilterNotSet = true;
                            break;
                    }
                    break;
                case PureA5CarbonFilterType filter:
                    switch (filter)
                    {
                        case PureA5CarbonFilterType.Fresh:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionBody);
                            break;
                        case PureA5CarbonFilterType.NotSet:
                            FilterDescriptionHeader = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionHeader);
                            FilterDescriptionBody = _languageService.GetResourceString(StringKey.VOCFilterFreshDescriptionBody);
                            IsFilterNotSet = true;
                            break;
                    }
                    break;
            }

            // Replacement steps come in two sets. A9 filters use the A9 texts, and every other
            // filter type, A5 included, uses the A7 texts.
            FilterChangeText_1 = Filter.FilterTypeClass is PureA9FilterType ? _languageService.GetResourceString(StringKey.ChangeFilterA9Body1) : _languageService.GetResourceString(StringKey.ChangeFilterA7Body1);
            FilterChangeText_2 = Filter.FilterTypeClass is PureA9FilterType ? _languageService.GetResourceString(StringKey.ChangeFilterA9Body2) : _languageService.GetResourceString(StringKey.ChangeFilterA7Body2);
            FilterChangeText_3 = Filter.FilterTypeClass is PureA9FilterType ? _languageService.GetResourceString(StringKey.ChangeFilterA9Body3) : _languageService.GetResourceString(StringKey.ChangeFilterA7Body3);
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Analytics is sent only when the filter has a non-empty name, and the event is tagged
            // with the device's friendly model name and the filter name. This reads Filter, which
            // InitWithPayload sets.
            if (!string.IsNullOrEmpty(Filter.FilterName))
            {
                _analyticsService?.TrackScreenActivation(FriendlyName, new Dictionary<string, string>
                {
                    { EventProperty.Device, DeviceModel.GetApplianceFriendlyName() },
                    { EventProperty.FilterType, Filter.FilterName }
                });
            }
        }

        private void ExecuteBuyFilterCommand()
        {
            // The flag computed at initialization gates the purchase, so the command does nothing
            // when CanExecute returned false or the command was unavailable.
            if (!WebShopLinkEnabled)
                return;

            _sharedServices?.WebShopCommand?.Execute(new WebShopParameter { UrlType = WebShopUrlType.FilterExtendedView, PncId = _applianceID.ToString() });
        }
    }

    /// <summary>
    /// Payload for this screen. It adds the filter to the ApplianceID and ModelType inherited from
    /// ApplianceIdPayload, which InitWithPayload reads.
    /// </summary>
    public class MyApplianceFilterInfoPayload : ApplianceIdPayload
    {
        public PurifierFilter Filter { get; set; }
    }
}
