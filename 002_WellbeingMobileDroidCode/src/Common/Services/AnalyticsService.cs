/*
 * Sends App Center analytics events and handled errors, and tags each one with a device id and a
 * language-country locale. Init must run first. It picks the production or test App Center app id
 * from the boot settings by build environment, caches the device GUID and starts App Center with
 * Analytics and Crashes. The Track methods read that cached GUID. Every method swallows all
 * exceptions, so an analytics failure never reaches the caller.
 */
using WellbeingMobile.Core.Services;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.AppCenter;
using WellbeingMobile.Core.Services.Analytics.Abstractions;

namespace WellbeingMobile.Droid.Code.Common.Services
{
	public class AnalyticsService : IAnalyticsService
	{
		private readonly IAppDataService _appDataService;
		private string _appCenterKey;
		private string _deviceGuid;

		public AnalyticsService(IAppDataService appDataService)
		{
			_appDataService = appDataService ;
		}

		public void Init()
		{
			try
			{
				if (_appDataService.EnvironmentSettings.Environment == Core.Models.BuildEnvironment.Production)
				{
					_appCenterKey = _appDataService.BootSettings.ApiKeys.AppCenterAppIdForProduction;
				}
				else
				{
					_appCenterKey = _appDataService.BootSettings.ApiKeys.AppCenterAppIdForTest;
				}

				// The GUID is read only once, here. Events tracked before Init carry a null device
				// id.
				_deviceGuid = _appDataService.DeviceGuid;

				AppCenter.Start(_appCenterKey, typeof(Analytics), typeof(Crashes));
			}
			catch (Exception) { }
		}

		public void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return;
			}
			
			try
			{
				// When a dictionary is passed, the two keys are added to the caller's own
				// instance. If it already holds either key, Add throws and the catch drops the
				// event.
				properties = properties ?? new Dictionary<string,string>(); 

				properties.Add(EventProperty.DeviceId, _deviceGuid);
				// The locale is joined as language-country, so "de" and "AT" give "de-AT".
				properties.Add(EventProperty.DeviceLocale, _appDataService.CurrentDeviceLanguage + "-" + _appDataService.UserCountryCode);

				Analytics.TrackEvent(name, properties);
			}
			catch (Exception) {}
		}

		public void TrackHandledExceptions(Exception anException, IDictionary<string, string> properties)
		{
			try
			{
				properties = properties ?? new Dictionary<string,string>(); 
				properties.Add(EventProperty.DeviceId, _deviceGuid);
				properties.Add(EventProperty.DeviceLocale, _appDataService.CurrentDeviceLanguage + "-" + _appDataService.UserCountryCode);

				Crashes.TrackError(anException, properties);
			}
			catch (Exception){}

		}

		public void TrackScreenActivation(string screenName, IDictionary<string, string> props = null)
		{
			try
			{
				// Caller props are merged after the three standard keys. A prop that reuses one of
				// those keys makes Add throw, and the screen view is not sent. The event name is
				// "View: " plus the screen name.
				var properties = new Dictionary<string, string>
				{
					{EventProperty.DeviceId, _deviceGuid},
					{EventProperty.DeviceLocale, _appDataService.CurrentDeviceLanguage + "-" + _appDataService.UserCountryCode},
					{EventProperty.ScreenName, screenName}
				};

				if (props != null)
				{
					var list = props.ToList();
					list.ForEach(p => properties.Add(p.Key, p.Value));
				}

				Analytics.TrackEvent("View: " + screenName, properties);
			}
			catch (Exception) {}
		}

		public void TrackTimestamp(string timestampName, string operation, TimeSpan timeSpan)
		{
			try
			{
				// Milliseconds are rounded to a whole number and sent as text, so 1234.6 ms
				// becomes "1235".
				var properties = new Dictionary<string, string>
				{
					{EventProperty.DeviceId, _deviceGuid},
					{EventProperty.DeviceLocale, _appDataService.CurrentDeviceLanguage + "-" + _appDataService.UserCountryCode},
					{EventProperty.DurationOperation, operation},
					{EventProperty.LogTime, DateTime.Now.ToString("yyyy-MM-dd hh:mm.ss")},
					{EventProperty.DurationInMilliseconds, Convert.ToInt32(Math.Round(timeSpan.TotalMilliseconds)).ToString()}
				};

				Analytics.TrackEvent("Duration: " + timestampName, properties);
			}
			catch (Exception) {}
		}
	}
}
