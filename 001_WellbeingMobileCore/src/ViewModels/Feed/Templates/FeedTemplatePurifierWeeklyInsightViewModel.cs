/*
 * Builds the weekly air-purifier summary card for the feed from a stored payload. InitWithPayload
 * loads a FeedItem and picks the Aspen or Himalaya subtype by FeedDataType. Both paths reach
 * InitPurifier, which reads the purifier's last-week figures into the numeric properties. It then
 * builds every localized text from those properties, so the numbers must be set before the
 * strings. Each property setter raises a change notification, so bound views refresh as each value
 * is assigned.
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
    public class FeedTemplatePurifierWeeklyInsightViewModel : FeedTemplateBaseViewModel, IFeedTemplatePurifierWeeklyInsightViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        private string _header;
        private string _body;
        private string _airCleanedText;
        private string _hotAirBalloonText;
        private string _particlesRemovedText;
        private string _footer;
        private float _workingHours;
        private int _pm2_5ParticleRemovedMicrograms;
        private int _cleanedAirCubicMeter;
        /// <summary>
        /// Used for every number shown on the card. All values are formatted as ints, so the
        /// optional ".#" decimal never appears. Grouping follows the current culture, so 12345
        /// becomes "12,345" in an English culture.
        /// </summary>
        private readonly string customNumericFormat = "#,##0.#";

        public FeedTemplatePurifierWeeklyInsightViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IApplianceStateService applianceStateService) : base(navigation, languageService)
        {
            _languageService = languageService;
            _applianceStateService = applianceStateService;
        }

        /// <summary>
        /// The base call runs first, then the payload is loaded. A missing payload returns early
        /// and leaves every text null.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            FeedItem payload = LoadPayload<FeedItem>(payloadId);
            if (payload == null)
                return;
            Initialize(payload);
            // Any FeedDataType other than the two weekly ones leaves the card texts unset, even
            // though the shared Initialize has already run.
            switch (payload.FeedDataType)
            {
                case FeedDataType.AspenLastWeekAirJobDone:
                    InitAspen(payload);
                    break;
                case FeedDataType.HimalayaLastWeekAirJobDone:
                    InitHimalaya(payload);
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

        public string AirCleanedText
        {
            get => _airCleanedText;
            private set
            {
                _airCleanedText = value;
                NotifyPropertyChanged();
            }
        }

        public string HotAirBalloonText
        {
            get => _hotAirBalloonText;
            private set
            {
                _hotAirBalloonText = value;
                NotifyPropertyChanged();
            }
        }

        public string ParticlesRemovedText
        {
            get => _particlesRemovedText;
            private set
            {
                _particlesRemovedText = value;
                NotifyPropertyChanged();
            }
        }

        public string Footer
        {
            get => _footer;
            private set
            {
                _footer = value;
                NotifyPropertyChanged();
            }
        }

        public float WorkingHours
        {
            get => _workingHours;
            private set
            {
                _workingHours = value;
                NotifyPropertyChanged();
            }
        }

        public int PM2_5ParticleRemovedMicrograms
        {
            get => _pm2_5ParticleRemovedMicrograms;
            private set
            {
                _pm2_5ParticleRemovedMicrograms = value;
                NotifyPropertyChanged();
            }
        }

        public int CleanedAirCubicMeter
        {
            get => _cleanedAirCubicMeter;
            private set
            {
                _cleanedAirCubicMeter = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Private Methods

        private void InitAspen(FeedItem payload)
        {
            // If the object's runtime type does not match its FeedDataType, the cast yields null
            // and the method returns without setting any text.
            var itemPurifier = payload as FeedItemAspenLastWeekAirJobDone;
            if (itemPurifier == null)
                return;
            Initialize(itemPurifier);
            InitPurifier(itemPurifier?.Data);
        }

        private void InitHimalaya(FeedItem payload)
        {
            var itemPurifier = payload as FeedItemHimalayaLastWeekAirJobDone;
            if (itemPurifier == null)
                return;
            Initialize(itemPurifier);
            InitPurifier(itemPurifier?.Data);
        }
        
        /// <summary>
        /// Null data is not rejected. ItemId falls back to default, GetAppliance is still called
        /// with it, and all three figures become 0, so the texts still render, showing zeros.
        /// </summary>
        private void InitPurifier(LastWeekAirJobDone data)
        {
            ItemId = data?.PncId ?? default;
            Appliance = _applianceStateService.GetAppliance(ItemId);
            ApplianceName = Appliance?.ApplianceName;
            WorkingHours = data?.WorkingHours ?? 0;
            PM2_5ParticleRemovedMicrograms = data?.PM2_5ParticleRemovedMicrograms ?? 0;
            CleanedAirCubicMeter = data?.CleanedAirCubicMeter ?? 0;
            
            Header = _languageService.GetResourceString(StringKey.FeedWeeklyInsightHeader);
            // WorkingHours is rounded to an int before formatting. Math.Round rounds halves to
            // even by default, so 12.5 hours shows "12" and 13.5 shows "14".
            Body = _languageService.GetResourceString(StringKey.FeedWeeklyInsightBody, ApplianceName, ((int)Math.Round(WorkingHours)).ToString(customNumericFormat));
            AirCleanedText = _languageService.GetResourceString(StringKey.FeedAirCleaned, CleanedAirCubicMeter.ToString(customNumericFormat));
            // The cleaned volume is divided by 2200 as a float and then rounded, with halves going
            // to even. For example, 5500 gives 2.5, which shows "2", and 3300 gives 1.5, which
            // shows "2".
            HotAirBalloonText = _languageService.GetResourceString(StringKey.FeedHotAirBalloon, ((int)Math.Round(CleanedAirCubicMeter / 2200f)).ToString(customNumericFormat));
            ParticlesRemovedText = _languageService.GetResourceString(StringKey.FeedParticlesRemoved, PM2_5ParticleRemovedMicrograms.ToString(customNumericFormat));
            Footer = _languageService.GetResourceString(StringKey.FeedAirPurifierOnline);
        }

        #endregion
    }
}
