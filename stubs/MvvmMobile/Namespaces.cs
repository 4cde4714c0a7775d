// Stands in for the MvvmMobile namespaces that the app imports but takes no type from.
// A namespace reaches a referencing project only through a type, hence one internal marker each.
namespace MvvmMobile.Core { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Mvvm { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Mvvm.Extensions { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Messaging { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Services { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Services.Interfaces { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Jobs { internal static class NamespaceMarker { } }
namespace MvvmMobile.Core.Logging { internal static class NamespaceMarker { } }
