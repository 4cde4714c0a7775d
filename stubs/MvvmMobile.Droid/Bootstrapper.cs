// Stands in for MvvmMobile's Android bootstrapper: the view mappings and the framework's own services.
using System;
using System.Collections.Generic;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;

namespace MvvmMobile.Droid
{
    public static class Bootstrapper
    {
        /// <summary>
        /// View-model interface to view type (an Activity or a Fragment), filled by AddViewMapping.
        /// </summary>
        internal static Dictionary<Type, Type> ViewMapper { get; private set; } = new Dictionary<Type, Type>();

        /// <summary>
        /// When set, AppNavigation writes each navigation to the debug output.
        /// </summary>
        internal static bool TraceNavigation { get; private set; }

        /// <summary>
        /// Starts a new, empty set of view mappings; call it before AddViewMapping.
        /// </summary>
        public static void Init(bool traceNavigation)
        {
            TraceNavigation = traceNavigation;
            ViewMapper = new Dictionary<Type, Type>();
        }

        /// <summary>
        /// Hands the builder to the static Resolver and registers the framework's services on it;
        /// the caller builds the container.
        /// </summary>
        public static void SetupIoC(IContainerBuilder builder)
        {
            MvvmMobile.Core.Mvvm.Api.Resolver.Init(builder);

            builder.RegisterSingleton<IPayloads, Payloads>();
            builder.RegisterSingleton<INavigation, AppNavigation>();
        }

        public static void AddViewMapping<TViewModel, TView>()
        {
            ViewMapper[typeof(TViewModel)] = typeof(TView);
        }
    }
}
