/*
 * Abstract base for the feed card view models. Initialize copies the identity, type and creation
 * time from a FeedItem, while derived classes set ItemId and ApplianceName, and Appliance can be
 * set from outside. Every setter raises a property change. CreatedHeader turns the creation time
 * into localized relative text. BackCommand navigates back.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Feed;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public abstract class FeedTemplateBaseViewModel : WellbeingBaseViewModel, IFeedTemplateBaseViewModel
    {
        readonly ILanguageService _languageService;

        string _id;
        DateTime _createdAtUTC;
        FeedDataType _feedDataType;
        ApplianceID _itemId;
        string _applianceName;
        IApplianceBase _appliance;

        public FeedTemplateBaseViewModel(IWellbeingNavigation navigation, ILanguageService languageService) : base(navigation)
        {
            _languageService = languageService;
            // The lambda uses the constructor parameter, not a stored field, so a null navigation
            // makes the command do nothing.
            BackCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack();
            });
        }

        public string Id
        {
            get => _id;
            private set
            {
                _id = value;
                NotifyPropertyChanged(nameof(Id));
            }
        }

        public FeedDataType FeedDataType
        {
            get => _feedDataType;
            private set
            {
                _feedDataType = value;
                NotifyPropertyChanged(nameof(FeedDataType));
            }
        }

        public DateTime CreatedAtUTC
        {
            get => _createdAtUTC;
            private set
            {
                _createdAtUTC = value;
                NotifyPropertyChanged(nameof(CreatedAtUTC));
                // CreatedHeader is derived from CreatedAtUTC, so it is notified too. It is
                // recomputed on each read but not re-notified as time passes.
                NotifyPropertyChanged(nameof(CreatedHeader));
            }
        }

        /// <summary>
        /// For one day or more it shows rounded days, otherwise rounded hours from one hour up,
        /// otherwise just-now text. Math.Round rounds halves to even: 36 hours is 1.5 days and
        /// shows 2, 60 hours is 2.5 days and shows 2, and 90 minutes is 1.5 hours and shows 2. A
        /// future timestamp gives negative elapsed time and shows just-now text.
        /// </summary>
        public string CreatedHeader
        {
            get
            {
                var elapsed = DateTime.UtcNow - CreatedAtUTC;
                if (elapsed.TotalDays >= 1)
                {
                    return _languageService.GetResourceString(StringKey.FeedStatusDays, (int)Math.Round(elapsed.TotalDays));
                }
                else if (elapsed.TotalHours >= 1)
                {
                    return _languageService.GetResourceString(StringKey.FeedStatusHours, (int)Math.Round(elapsed.TotalHours));
                }
                else
                {
                    return _languageService.GetResourceString(StringKey.FeedStausJustNow);
                }
            }
        }

        public ApplianceID ItemId
        {
            get => _itemId;
            protected set
            {
                _itemId = value;
                NotifyPropertyChanged(nameof(ItemId));
            }
        }

        public string ApplianceName
        {
            get => _applianceName;
            protected set
            {
                _applianceName = value;
                NotifyPropertyChanged(nameof(ApplianceName));
            }
        }

        public IApplianceBase Appliance
        {
            get => _appliance;
            set
            {
                _appliance = value;
                NotifyPropertyChanged(nameof(Appliance));
            }
        }

        public RelayCommand BackCommand { get; }

        /// <summary>
        /// The payload must be non-null because it is dereferenced directly. It does not set
        /// ItemId, ApplianceName or Appliance.
        /// </summary>
        protected void Initialize(FeedItem payload)
        {
            Id = payload.Id;
            FeedDataType = payload.FeedDataType;
            CreatedAtUTC = payload.CreatedAtUTC;
        }
    }
}
