// Namespaces that some first-commit files import but take nothing from: the editor tools' GenUtils
// and GenBasic, the Cosmos UI and event libraries, the debug window's vcexunity, and GarroTro. A namespace
// exists in an assembly only through a type, so each holds one internal marker type.
namespace GenUtils
{
    static class NamespaceMarker { }
}

namespace GenBasic
{
    static class NamespaceMarker { }
}

namespace Cosmos.UI
{
    static class NamespaceMarker { }
}

namespace Cosmos.Data.SmartEvent
{
    static class NamespaceMarker { }
}

namespace vcexunity
{
    static class NamespaceMarker { }
}

namespace GarroTro
{
    static class NamespaceMarker { }
}
