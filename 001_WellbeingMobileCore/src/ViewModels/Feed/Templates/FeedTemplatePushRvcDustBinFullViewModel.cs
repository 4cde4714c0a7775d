/*
 * Builds the feed card for a robot-vacuum push saying the dust bin is full. InitWithPayload
 * accepts only the dust-bin-full payload subtype. It copies the header and body from the payload's
 * own data, and takes the three emptying steps from localized resources. Every property setter
 * raises a change notification for bound views.
 */
using MvvmMobile.Core.ViewModel;
using System;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Feed;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public class FeedTemplatePushRvcDustBinFullViewModel : FeedTemplateBaseViewModel, IFeedTemplatePushRvcDustBinFullViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        
        private string _header;
        private string _body;
        private string _emptyDustbinStep1;
        private string _emptyDustbinStep2;
        private string _emptyDustbinStep3;
        
        public FeedTemplatePushRvcDustBinFullViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IApplianceStateService applianceStateService) : base(navigation, languageService)
        {
            _languageService = languageService;
            _applianceStateService = applianceStateService;
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<FeedItem>(payloadId);
            // The type pattern rejects both a null payload and any other FeedItem subtype, and
            // leaves all texts unset in either case.
            if (payload is not FeedItemPushDustbinStatusDustbinFull item)
            {
                return;
            }

            Initialize(item);

            ItemId = item.Data?.PncId ?? default;
            
            // A default PncId skips the lookup and keeps the previous Appliance.
            if (ItemId != default)
            {
                Appliance = _applianceStateService.GetAppliance(ItemId);
            }
            ApplianceName = item.Data?.ApplianceName;

            // Header and Body come straight from the payload data, not from resources. Null data
            // leaves both null.
            Header = item.Data?.Header;
            Body = item.Data?.Body;

            // The step texts are set whenever the payload type matches, even if its data is null.
            EmptyDustbinStep1 = _languageService.GetResourceString(StringKey.FeedEmptyDustbinStep1);
            EmptyDustbinStep2 = _languageService.GetResourceString(StringKey.FeedEmptyDustbinStep2);
            EmptyDustbinStep3 = _languageService.GetResourceString(StringKey.FeedEmptyDustbinStep3);
        }

        #region Public Properties

        public string Header
        {
            get => _header;
            private set
            {
                _header = value;
                NotifyPropertyChanged();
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

        public string EmptyDustbinStep1
        {
            get => _emptyDustbinStep1;
            private set
            {
                _emptyDustbinStep1 = value;
                NotifyPropertyChanged();
            }
        }

        public string EmptyDustbinStep2
        {
            get => _emptyDustbinStep2;
            private set
            {
                _emptyDustbinStep2 = value;
                NotifyPropertyChanged();
            }
        }

        public string EmptyDustbinStep3
        {
            get => _emptyDustbinStep3;
            private set
            {
                _emptyDustbinStep3 = value;
                NotifyPropertyChanged();
            }
        }

        #endregion
    }
}
