// Stands in for MvvmMobile's static service locator (Resolver).
using MvvmMobile.Core.Common;

namespace MvvmMobile.Core.Mvvm.Api
{
    public static class Resolver
    {
        private static IContainerBuilder _containerBuilder;

        // The builder of the app whose work is running: as on a phone, where each app process has
        // its own statics, work that an app started keeps its own container after another app
        // (a test's next one) has called Init.
        private static readonly System.Threading.AsyncLocal<IContainerBuilder> _flowBuilder = new System.Threading.AsyncLocal<IContainerBuilder>();

        /// <summary>
        /// Keeps the builder; its Resolver is read on each use, since it exists only after Build.
        /// </summary>
        public static void Init(IContainerBuilder containerBuilder)
        {
            _containerBuilder = containerBuilder;
            _flowBuilder.Value = containerBuilder;
        }

        public static IResolver Current => (_flowBuilder.Value ?? _containerBuilder)?.Resolver;

        public static T Resolve<T>() where T : class
        {
            return Current.Resolve<T>();
        }
    }
}
