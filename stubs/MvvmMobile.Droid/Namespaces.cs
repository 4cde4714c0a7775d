// Stands in for the MvvmMobile.Droid namespaces that the app imports but takes no type from.
// A namespace reaches a referencing project only through a type, hence one internal marker each.
namespace MvvmMobile.Droid.Common.UI { internal static class NamespaceMarker { } }
namespace MvvmMobile.Droid.Extensions { internal static class NamespaceMarker { } }
namespace MvvmMobile.Droid.Binding { internal static class NamespaceMarker { } }
