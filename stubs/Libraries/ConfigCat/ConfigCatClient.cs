// Stands in for the ConfigCat feature-flag client; no flag server can be reached here, so every flag takes its default.
using System.Collections.Generic;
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
    /// Holds no config: every key answers its default value and the key list is empty.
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
            if (_logger?.LogLevel >= LogLevel.Info)
            {
                _logger.Information($"No config is available; '{key}' takes its default value '{defaultValue}'.");
            }

            return Task.FromResult(defaultValue);
        }

        public Task<IEnumerable<string>> GetAllKeysAsync()
        {
            return Task.FromResult<IEnumerable<string>>(new string[0]);
        }
    }
}
