// Stands in for the ConfigCat feature-flag client; no flag server can be reached here, so the flags that the setting
// WELLBEING_FLAGS names (comma-separated keys) are on and every other flag takes its default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ConfigCat.Client
{
    public enum LogLevel
    {
        Off,
        Error,
        Warning,
        Info,
        Debug
    }

    public interface ILogger
    {
        LogLevel LogLevel { get; set; }

        void Debug(string message);

        void Information(string message);

        void Warning(string message);

        void Error(string message);
    }

    /// <summary>
    /// The user that flag targeting rules are evaluated for.
    /// </summary>
    public class User
    {
        public User(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }

        public string Country { get; set; }

        public IDictionary<string, string> Custom { get; set; }
    }

    public interface IConfigCatClient
    {
        Task<T> GetValueAsync<T>(string key, T defaultValue, User user = null);

        Task<IEnumerable<string>> GetAllKeysAsync();
    }

    public class ConfigCatClientBuilder
    {
        private ILogger _logger;

        private ConfigCatClientBuilder()
        {
        }

        public static ConfigCatClientBuilder Initialize(string apiKey)
        {
            return new ConfigCatClientBuilder();
        }

        public ConfigCatClientBuilder WithLogger(ILogger logger)
        {
            _logger = logger;
            return this;
        }

        public ConfigCatClientBuilder WithLazyLoad()
        {
            return this;
        }

        public ConfigCatClientBuilder WithCacheTimeToLiveSeconds(uint cacheTimeToLiveSeconds)
        {
            return this;
        }

        public IConfigCatClient Create()
        {
            return new ConfigCatClient(_logger);
        }
    }

    /// <summary>
    /// Its config is WELLBEING_FLAGS, read at each call: a key named there answers true, every other key its default value.
    /// </summary>
    internal class ConfigCatClient : IConfigCatClient
    {
        private readonly ILogger _logger;

        public ConfigCatClient(ILogger logger)
        {
            _logger = logger;
        }

        public Task<T> GetValueAsync<T>(string key, T defaultValue, User user = null)
        {
            if (Flags().Contains(key) && true is T on)
            {
                return Task.FromResult(on);
            }

            if (_logger?.LogLevel >= LogLevel.Info)
            {
                _logger.Information($"'{key}' is not set; it takes its default value '{defaultValue}'.");
            }

            return Task.FromResult(defaultValue);
        }

        public Task<IEnumerable<string>> GetAllKeysAsync()
        {
            return Task.FromResult<IEnumerable<string>>(Flags());
        }

        private static string[] Flags() =>
            (Environment.GetEnvironmentVariable("WELLBEING_FLAGS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }
}
