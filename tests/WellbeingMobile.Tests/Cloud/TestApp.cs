using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using Xunit;
using MvvmResolver = MvvmMobile.Core.Mvvm.Api.Resolver;

namespace WellbeingMobile.Tests.Cloud
{
    /// <summary>
    /// The app's own container (core Bootstrapper) with test doubles in place of the platform
    /// services that the Android start-up would register, set up as WellbeingApplication.OnCreate does.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        public const string Email = "user@example.com";
        public const string Password = "Wellbeing1!";

        private readonly AutofacContainerBuilder _builder;

        public Recorder Navigation { get; }

        public TestApp()
        {
            _builder = Bootstrapper.Init();

            var navigation = Recorder.Of<IWellbeingNavigation>();
            Navigation = (Recorder)(object)navigation;

            _builder.Register<IWellbeingNavigation>(navigation);
            _builder.Register<INavigation>(navigation);
            _builder.Register<IPayloads>(new Payloads());
            _builder.Register(Recorder.Of<IPlatformService>());
            _builder.Register(Recorder.Of<ILoggerService>());
            _builder.Register(Recorder.Of<IAnalyticsService>());
            _builder.Register(Recorder.Of<ILanguageService>());
            _builder.Register(Recorder.Of<IConnectToWifiNetwork>());
            _builder.Register<IAppBootSettingsService>(new LocalBootSettings());
            _builder.Register<IEnvironmentSettingsService>(new LocalEnvironment());

            MvvmResolver.Init(_builder);
            _builder.Build();

            var appData = Resolve<IAppDataService>();
            appData.PlatformName = "Android";
            appData.EnvironmentSettings = Resolve<IEnvironmentSettingsService>().CurrentSettings;
            appData.BootSettings = Resolve<IAppBootSettingsService>().CurrentSettings;
            appData.AutofacResolver = _builder.Resolver;
            CloudConstants.SetDefaultCloud(CloudId.ElcCommonCore, false);
        }

        public T Resolve<T>() where T : class => _builder.Resolver.Resolve<T>();

        public async Task SignIn()
        {
            var response = await Resolve<ICloudAuthorizationService>().Login(Email, Password);
            Assert.True(response.Success, $"Sign-in failed: {response.ErrorResponse?.Code} {response.ErrorResponse?.Message}");
        }

        /// <summary>
        /// The appliance's twin as the stand-in holds it (GET api/Appliances/{pnc}, with the app's
        /// own user token): its reported properties.
        /// </summary>
        public async Task<JObject> Reported(string pnc)
        {
            using var http = new HttpClient();
            using var request = new HttpRequestMessage(HttpMethod.Get, CloudStandIn.BaseUrl + "api/Appliances/" + pnc);
            request.Headers.Authorization = await Resolve<ICloudAuthorizationService>().GetAuthenticationHeader();
            using var response = await http.SendAsync(request);
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, body);
            return (JObject)JObject.Parse(body)["Twin"]["properties"]["reported"];
        }

        /// <summary>
        /// Waits for something the app does after the awaited call has returned (async void
        /// handlers, socket pushes).
        /// </summary>
        public static async Task WaitFor(Func<bool> condition, string what)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(condition(), "Timed out waiting for " + what);
        }

        public void Dispose()
        {
            // As sign-out does: stops the appliances' sockets and timers.
            (Resolve<IApplianceStateService>() as IDisposable)?.Dispose();
        }

        private sealed class LocalBootSettings : IAppBootSettingsService
        {
            public IAppBootSettings CurrentSettings { get; } = new AppBootSettings
            {
                Delta = new AppBootSettingsDelta { ApiClientId = "wellbeing-local-client", ApiClientSecret = "wellbeing-local-secret" }
            };
        }

        private sealed class LocalEnvironment : IEnvironmentSettingsService
        {
            public IEnvironmentSettings CurrentSettings { get; } = new EnvironmentSettings { Environment = BuildEnvironment.Test };
        }
    }

    /// <summary>
    /// A do-nothing implementation of any interface that records its calls; methods return default
    /// values (completed tasks for async ones).
    /// </summary>
    public class Recorder : DispatchProxy
    {
        public ConcurrentQueue<(string Method, Type[] TypeArguments, object[] Arguments)> Calls { get; } = new ConcurrentQueue<(string, Type[], object[])>();

        public static T Of<T>() where T : class => Create<T, Recorder>();

        public bool Called(string method, Type typeArgument = null) =>
            Calls.Any(c => c.Method == method && (typeArgument == null || c.TypeArguments.Contains(typeArgument)));

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Enqueue((method.Name, method.IsGenericMethod ? method.GetGenericArguments() : Type.EmptyTypes, args));
            var type = method.ReturnType;
            if (type == typeof(Task)) return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var result = type.GenericTypeArguments[0];
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result)
                    .Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
            }
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
