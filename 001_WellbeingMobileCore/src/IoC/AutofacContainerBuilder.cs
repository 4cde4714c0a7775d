/*
 * Adapts Autofac to the IContainerBuilder abstraction. The Register methods queue registrations on
 * one ContainerBuilder, and Build creates the container and wraps it in an AutofacResolver.
 * Resolver stays null until Build runs, and the conditional factory reads it when resolving, so
 * that factory only works once Build has run.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using MvvmMobile.Core.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace WellbeingMobile.Core.IoC
{
    [ExcludeFromCodeCoverage]
    public class AutofacContainerBuilder : IContainerBuilder
    {
        private readonly ContainerBuilder _containerBuilder;

        public IAutofacResolver Resolver
        {
            get;
            private set;
        }

        /// <summary>
        /// The explicit interface property exposes the same resolver as the base IResolver type.
        /// </summary>
        IResolver IContainerBuilder.Resolver
        {
            get { return Resolver; }
        }

        public AutofacContainerBuilder()
        {
            _containerBuilder = new ContainerBuilder();
        }

        /// <summary>
        /// The given object is returned for every resolve of TInterface.
        /// </summary>
        public void Register<TInterface>(TInterface instance) where TInterface : class
        {
            _containerBuilder?.RegisterInstance(instance)
                              .As<TInterface>();
        }

        /// <summary>
        /// Uses Autofac's default lifetime, which gives a new TImplementation per resolve.
        /// </summary>
        public void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            _containerBuilder?.RegisterType<TImplementation>()
                              ?.As<TInterface>();
        }

        /// <summary>
        /// One shared instance serves every interface in the list.
        /// </summary>
        public void RegisterSingleton<TImplementation>(IEnumerable<Type> someInterfaces)
        {
            _containerBuilder?.RegisterType<TImplementation>()
                              ?.As(someInterfaces.ToArray())
                              ?.SingleInstance();
        }

        public void RegisterSingleton<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            _containerBuilder?.RegisterType<TImplementation>()
                              ?.As<TInterface>()
                              ?.SingleInstance();
        }

        /// <summary>
        /// Both implementations are singletons, while the TInterface factory reruns on every
        /// resolve. The condition is therefore rechecked each time, yet each branch returns the
        /// same instance. A null condition object selects TImplementationOne.
        /// </summary>
        public void RegisterWithConditionalResolve<TInterface, TImplementationOne,
                                                   TImplementationTwo, TConditionalResolve>()
            where TInterface : class
            where TImplementationOne : class, TInterface
            where TImplementationTwo : class, TInterface
            where TConditionalResolve : class, IConditionalResolve
        {
            _containerBuilder?.RegisterType<TImplementationOne>()
                              ?.SingleInstance();
            _containerBuilder?.RegisterType<TImplementationTwo>()
                              ?.SingleInstance();
            _containerBuilder?.RegisterType<TConditionalResolve>();

            _containerBuilder?.Register<TInterface>((c, p) =>
                {
                    // Goes through the wrapper resolver set by Build rather than the factory
                    // context c. An unregistered type therefore yields default instead of
                    // throwing.
                    var conditionalResolve = Resolver.Resolve<TConditionalResolve>();

                    if (conditionalResolve is null || conditionalResolve.UseMainImplementation())
                    {
                        return (TInterface)Resolver.Resolve<TImplementationOne>();
                    }

                    return (TInterface)Resolver.Resolve<TImplementationTwo>();
                });
        }

        public void Build()
        {
            // Must follow all Register calls, because registrations made later are not in this
            // container.
            var container = _containerBuilder.Build(ContainerBuildOptions.None);
            Resolver = new AutofacResolver(container);
        }
    }
}
