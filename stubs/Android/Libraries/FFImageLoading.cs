// Stands in for FFImageLoading's image service: the app only hands it its configuration (HttpClient); nothing is fetched here.
using System.Net.Http;
using FFImageLoading.Config;

namespace FFImageLoading
{
    public interface IImageService
    {
        Configuration Config { get; }

        void Initialize(Configuration configuration);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration) => Config = configuration ?? new Configuration();
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; }
    }
}

// The app imports these namespaces without taking anything from them; each holds one internal marker so the import resolves.
namespace FFImageLoading.Views { internal static class NamespaceMarker { } }
namespace FFImageLoading.Transformations { internal static class NamespaceMarker { } }
namespace FFImageLoading.Cache { internal static class NamespaceMarker { } }
namespace FFImageLoading.Helpers { internal static class NamespaceMarker { } }
