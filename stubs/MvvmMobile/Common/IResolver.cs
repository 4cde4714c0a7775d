// Stands in for MvvmMobile's IResolver and IContainerBuilder (the IoC contracts the app implements).
using System;

namespace MvvmMobile.Core.Common
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;

        object Resolve(Type type);

        bool IsRegistered<T>() where T : class;
    }

    public interface IContainerBuilder
    {
        /// <summary>
        /// Null until Build has run.
        /// </summary>
        IResolver Resolver { get; }

        void Register<TInterface>(TInterface instance) where TInterface : class;

        void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;

        void RegisterSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;

        void Build();
    }
}
