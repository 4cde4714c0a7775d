// Stands in for MvvmMobile's static service locator (Resolver).
using MvvmMobile.Core.Common;

namespace MvvmMobile.Core.Mvvm.Api
{
    public static class Resolver
    {
        private static IContainerBuilder _containerBuilder;

        /// <summary>
        /// Keeps the builder; its Resolver is read on each use, since it exists only after Build.
        /// </summary>
        public static void Init(IContainerBuilder containerBuilder)
        {
            _containerBuilder = containerBuilder;
        }

        public static IResolver Current => _containerBuilder?.Resolver;

        public static T Resolve<T>() where T : class
        {
            return Current.Resolve<T>();
        }
    }
}
