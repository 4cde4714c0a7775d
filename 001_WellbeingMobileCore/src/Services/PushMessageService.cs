/*
 * Holds the most recent push notification and later turns it into a screen or an alert.
 * StoreMessage saves the message in app data and invokes the ShouldProcessMessage callback; the
 * owner of that callback decides when to call ProcessLastMessage. ProcessLastMessage reads the
 * saved message, clears it and routes it by type. The two filter-life types track an analytics
 * event and navigate to the filter-life push view model. Other types, messages without an
 * appliance id, and failures fall back to a plain alert built from the title and body.
 */
using System;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.ViewModels.Push;

namespace WellbeingMobile.Core.Services
{
    public class PushMessageService : IPushMessageService
    {
        readonly ILoggerService _loggerService;
        readonly IAppDataService _appDataService;
        readonly IPlatformService _platformService;
        readonly IWellbeingNavigation _navigation;
        readonly IAnalyticsService _analyticsService;

        public PushMessageService(ILoggerService loggerService, IAppDataService appDataService, IPlatformService platformService, IWellbeingNavigation navigation, IAnalyticsService analyticsService)
        {
            _loggerService = loggerService;
            _appDataService = appDataService;
            _platformService = platformService;
            _navigation = navigation;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Invoked after every StoreMessage, even when saving to app data threw, so the listener
        /// can run ProcessLastMessage.
        /// </summary>
        public Action ShouldProcessMessage { get; set; }

        public void StoreMessage(PushMessage message)
        {
            _loggerService?.LogTrace($"PushMessageService.StoreMessage: message={message}");

            try
            {
                _appDataService.LastPushMessage = message;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
            }

            ShouldProcessMessage?.Invoke();
        }

        public void ProcessLastMessage()
        {
            _loggerService?.LogTrace($"PushMessageService.ProcessLastMessage");

            try
            {
                var message = _appDataService.LastPushMessage;
                if (message == null)
                {
                    return;
                }

                // The stored message is cleared before it is handled, so a repeated call, or an
                // exception during navigation, cannot process the same message twice.
                _appDataService.LastPushMessage = null;

                // An Other message that needs confirmation goes straight to the alert. An Other
                // message without that flag also reaches FallBack, through the default branch
                // below, and additionally logs it as invalid.
                if(message.Type == PushMessageTypes.Other && message.ShouldShowConfirm)
                {
                    FallBack(message);
                    return;
                }

                ProcessMessage(message);
            }
            catch(Exception e)
            {
                _loggerService.LogException(e);
            }
        }

        void ProcessMessage(PushMessage message)
        {
            try
            {
                _loggerService?.LogTrace($"PushMessageService.ProcessMessage: message={message}");

                switch (message.Type)
                {
                    case PushMessageTypes.FilterLife:
                        ProcessFilterPercentageChangeMessage(message);
                        break;

                    case PushMessageTypes.FilterLifeAspen:
                        ProcessFilterWashingMachineUsageMessage(message);
                        break;

                    default:
                        FallBack(message);
                        _loggerService?.LogTrace($"PushMessageService.ProcessMessage: message ({message}) is invalid!");
                        break;
                }
            }
            catch(Exception e)
            {
                // Any exception raised while routing, for example from navigation, still gives the
                // user the alert before it is logged.
                FallBack(message);
                _loggerService.LogException(e);
            }
        }

        /// <summary>
        /// The message must name an appliance; a blank or whitespace id shows the alert instead of
        /// navigating. The message is wrapped in a FilterLifePayload for the target view model.
        /// </summary>
        void ProcessFilterPercentageChangeMessage(PushMessage message)
        {
            if(string.IsNullOrWhiteSpace(message.ApplianceID))
            {
                FallBack(message);
                _loggerService?.LogError($"PushMessageService.ProcessMessage: ApplianceID is null for message ({message})!");
                return;
            }

            _analyticsService?.TrackEvent(Event.FilterLifePushNotification);

            var payload = new FilterLifePayload { Message = message };
            _navigation?.NavigateTo<IFilterLifePushMessageViewModel>(payload);
        }

        /// <summary>
        /// Handled exactly like the filter-life message: the same id check, analytics event, view
        /// model and payload type.
        /// </summary>
        void ProcessFilterWashingMachineUsageMessage(PushMessage message)
        {
            if (string.IsNullOrWhiteSpace(message.ApplianceID))
            {
                FallBack(message);
                _loggerService?.LogError($"PushMessageService.ProcessMessage: ApplianceID is null for message ({message})!");
                return;
            }

            _analyticsService?.TrackEvent(Event.FilterLifePushNotification);

            var payload = new FilterLifePayload { Message = message };
            _navigation?.NavigateTo<IFilterLifePushMessageViewModel>(payload);
        }

        void FallBack(PushMessage message)
        {
            try
            {
                // The alert is shown when at least one of title or body has text. For example, an
                // empty title with body "X" still shows an alert with an empty title. When both
                // are blank, the message is only logged.
                if(string.IsNullOrWhiteSpace(message.Title) && string.IsNullOrWhiteSpace(message.Body))
                {
                    _loggerService?.LogError($"PushMessageService.FallBack: We can't process message ({message})!");
                    return;
                }

                _platformService?.ShowAlert(message.Title, message.Body, StringKey.OkButton);
            }
            catch(Exception e)
            {
                _loggerService.LogException(e);
            }
        }
    }
}
