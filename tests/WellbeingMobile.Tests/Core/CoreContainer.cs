using System;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core;
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using Xunit;

namespace WellbeingMobile.Tests.Core
{
    // The app's container (Bootstrapper.Init + Build) with the boot settings the platform loads.
    // MvvmMobile's Resolver is static and other tests point it elsewhere, so users of this run in
    // a non-parallel collection and re-point it on each resolve.
    internal static class CoreContainer
    {
        private static readonly Lazy<AutofacContainerBuilder> Builder = new Lazy<AutofacContainerBuilder>(() =>
        {
            var builder = Bootstrapper.Init();
            Resolver.Init(builder);
            builder.Build();
            Resolver.Resolve<IAppDataService>().BootSettings = new AppBootSettings { Brand = Brands.Sytavio };
            return builder;
        });

        public static T Resolve<T>() where T : class
        {
            Resolver.Init(Builder.Value);
            return Resolver.Resolve<T>();
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class CoreContainerCollection
    {
        public const string Name = "Core container";
    }
}
