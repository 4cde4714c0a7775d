/*
 * Adapts ConfigCat's logger interface onto the app's logger service, prefixing every message with
 * "ConfigCat: " so SDK output can be told apart in the app's logs.
 */
using ConfigCat.Client;

namespace WellbeingMobile.Core.Services
{
    public class FeatureToggleLogger : ILogger
    {
        private readonly ILoggerService _loggerService;

        public FeatureToggleLogger(ILoggerService loggerService)
        {
            _loggerService = loggerService;
        }

        /// <summary>
        /// The methods below never read this; FeatureToggleService sets it per environment for the
        /// ConfigCat client.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Debug and information messages both go to trace level.
        /// </summary>
        public void Debug(string message)
        {
            _loggerService.LogTrace("ConfigCat: " + message);
        }

        public void Information(string message)
        {
            _loggerService.LogTrace("ConfigCat: " + message);
        }

        public void Warning(string message)
        {
            _loggerService.LogWarning("ConfigCat: " + message);
        }

        /// <summary>
        /// The SDK supplies only a message string, so no exception object is passed.
        /// </summary>
        public void Error(string message)
        {
            _loggerService.LogError("ConfigCat: " + message, null);
        }
    }
}
