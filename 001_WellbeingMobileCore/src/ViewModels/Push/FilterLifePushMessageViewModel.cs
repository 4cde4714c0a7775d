/*
 * Shows the filter-life push message screen. InitWithPayload loads the push message from the
 * navigation payload and looks up the purifier it names. It then fills the title, body, filter
 * image and analytics name from the message's type, filter type and remaining filter life. The web
 * shop command and WebShopEnabled both send the purifier's item ID with the push view URL type to
 * the shared web shop command. The cancel command returns to the previous page.
 */
using MvvmMobile.Core.Common;
using Autofac;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.Common.Helpers;
using MvvmMobile.Core.ViewModel;
using System;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.Push
{
    public class FilterLifePushMessageViewModel : WellbeingBaseViewModel, IFilterLifePushMessageViewModel
    {
        #region Properties

        /// <summary>
        /// Filter type value that selects the odor filter branch, but only when the message is not
        /// of the FilterLife type.
        /// </summary>
        private const int CarbonFilterType = 192;

        private readonly ISharedServices _sharedServices;
        private readonly IApplianceStateService _applianceStateService;
        private readonly ILanguageService _languageService;

        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged("Title"); }
        }

        private string _body;
        public string Body
        {
            get { return _body; }
            set { _body = value; NotifyPropertyChanged("Body"); }
        }

        private string _filterImage;
        public string FilterImage
        {
            get { return _filterImage; }
            set { _filterImage = value; NotifyPropertyChanged("FilterImage"); }
        }

        private Models.Push.PushMessage _message;
        public Models.Push.PushMessage Message
        {
            get { return _message; }
            set { _message = value; NotifyPropertyChanged("Message"); }
        }

        /// <summary>
        /// Set once in InitWithPayload; it is null when the appliance lookup finds nothing or the
        /// appliance is not a purifier, and then the PncId sent to the web shop is null.
        /// </summary>
        private IPurifierBase _appliance;
        public IPurifierBase Appliance
        {
            get
            {
                return _appliance;
            }
            private set
            {
                _appliance = value;
                NotifyPropertyChanged("Appliance");
            }
        }

        /// <summary>
        /// Computed per access from Appliance, so it reflects the appliance only after
        /// InitWithPayload has set it.
        /// </summary>
        public bool WebShopEnabled
        {
            get
            {
                return _sharedServices?.WebShopCommand?.CanExecute(new WebShopService.WebShopParameter
                {                   
                    UrlType = WebShopUrlType.PushView,
                    PncId = Appliance?.ItemId.ToString()
                }) == true;
            }
        }

        public RelayCommand WebShopCommand { get; }
        public RelayCommand CancelCommand { get; }

        #endregion

        public FilterLifePushMessageViewModel(IWellbeingNavigation navigation, 
            ISharedServices sharedServices, IApplianceStateService applianceStateService, ILanguageService languageService) : base(navigation)
        {
            _sharedServices = sharedServices;
            _applianceStateService = applianceStateService;
            _languageService = languageService;

            WebShopCommand = new RelayCommand(() => {
                _sharedServices?.WebShopCommand?.Execute(new WebShopService.WebShopParameter() 
                { 
                    UrlType = WebShopUrlType.PushView,
                    PncId = Appliance?.ItemId.ToString()
                });
            });

            CancelCommand = new RelayCommand(() => {
                navigation?.NavigateBack(null, MvvmMobile.Core.Navigation.BackBehaviour.GoToPagePrevious, true);
            });
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<FilterLifePayload>(payloadId);
            // Without a payload or message nothing is set and the screen keeps its empty defaults.
            if (payload?.Message == null)
            {
                return;
            }

            Message = payload.Message;

            var applianceId = ApplianceID.FromString(Message.ApplianceID);
            Appliance = _applianceStateService.GetAppliance(applianceId) as IPurifierBase;

            var applianceModel = Appliance as IApplianceBase;
            // Falls back to the default ApplianceModel when no appliance was found.
            DeviceModel = applianceModel != null ? applianceModel.ModelType : default(ApplianceModel);

            // Zero or negative filter life picks the replace header and anything above picks the
            // low header; for example, 0 gives replace and 12 gives low.
            Title = Message.FilterLife <= 0 ? _languageService.GetResourceString(StringKey.InterstitialReplaceFilterHeader) : _languageService.GetResourceString(StringKey.InterstitialLowFilterHeader);
            string filterName;

            // Branch order matters: a FilterLife type message always uses the multi-layer filter
            // name mapping, even if its filter type equals CarbonFilterType; only other types are
            // split into odor and particle filters.
            if (Message.Type == Models.Push.PushMessageTypes.FilterLife)
            {
                FriendlyName = "Filter life push message";
                FilterImage = "filter_multi_layer";
                filterName = Helper.MapPureA9FilterTypeToName(Message?.FilterType ?? 0)?.ToUpper();
            }
            else if (Message?.FilterType == CarbonFilterType)
            {
                FriendlyName = "Odor filter life push message";
                FilterImage = "filter_voc";
                filterName = Helper.MapPureA5CarbonFilterTypeToName(Message?.FilterType ?? 0)?.ToUpper();
            }
            else
            {
                FriendlyName = "Filter life push message";
                FilterImage = "filter_particle";
                filterName = Helper.MapPureA5ParticleFilterTypeToName(Message?.FilterType ?? 0)?.ToUpper();
            }

            // Checked after Appliance is set, so web shop availability uses the purifier's item
            // ID; it chooses between the normal and NoWebshop resource keys, and both variants
            // receive the filter name as argument.
            if (WebShopEnabled)
            {
                Body = Message.FilterLife <= 0 ? _languageService.GetResourceString(StringKey.InterstitialReplaceFilterBody, filterName) : _languageService.GetResourceString(StringKey.InterstitialLowFilterBody, filterName);
            }
            else
            {
                Body = Message.FilterLife <= 0 ? _languageService.GetResourceString(StringKey.InterstitialReplaceFilterNoWebshopBody, filterName) : _languageService.GetResourceString(StringKey.InterstitialLowFilterNoWebshopBody, filterName);
            }
        }
    }

    /// <summary>
    /// Navigation payload read by InitWithPayload; only its Message is used.
    /// </summary>
    public class FilterLifePayload : IPayload
    {
        public Models.Push.PushMessage Message { get; set; }
    }
}
