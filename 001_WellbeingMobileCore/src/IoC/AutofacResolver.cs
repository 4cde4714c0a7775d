/*
 * Wraps a built Autofac container so that lookups return default or null for unregistered types
 * instead of throwing. Each Resolve checks registration before resolving.
 */
using Autofac;
using MvvmMobile.Core.Common;
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellbeingMobile.Core.IoC
{
    [ExcludeFromCodeCoverage]
    public class AutofacResolver : IAutofacResolver
    {
        private readonly IContainer _container;

        public AutofacResolver(IContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// A null container counts as having nothing registered, through the == true comparison.
        /// </summary>
        public bool IsRegistered(Type aType)
        {
            return _container?.IsRegistered(aType) == true;
        }

        public bool IsRegistered<T>()
            where T : class
        {
            return _container?.IsRegistered<T>() == true;
        }

        /// <summary>
        /// Returns default when type is null, is not assignable to T, or is unregistered. For
        /// example, Resolve&lt;IDisposable&gt;(typeof(string)) gives null.
        /// </summary>
        public T Resolve<T>(Type type)
        {
            if (type is null)
            {
                return default(T);
            }

            if (!typeof(T).IsAssignableFrom(type))
            {
                return default(T);
            }

            if (!IsRegistered(type))
            {
                return default(T);
            }

            return (T)_container.Resolve(type);
        }

        public T Resolve<T>()
            where T : class
        {
            if (!IsRegistered<T>())
            {
                return default(T);
            }

            return _container.Resolve<T>();
        }

        public object Resolve(Type interfaceType)
        {
            if (!IsRegistered(interfaceType))
            {
                return null;
            }

            return _container.Resolve(interfaceType);
        }
    }
}
