// Namespaces of the engine that the project imports but takes nothing from (scene management,
// social platforms). A namespace exists in an assembly only through a type, so
// each holds one internal marker type.
namespace UnityEngine.SceneManagement
{
    static class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms
{
    static class NamespaceMarker { }
}
