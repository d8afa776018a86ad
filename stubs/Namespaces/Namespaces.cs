// Namespaces that some first-commit files import but take nothing from: the editor tools' GenUtils
// and GenBasic, the Cosmos UI and event libraries, the debug window's vcexunity, GarroTro, and the
// NodeCanvas / FlowCanvas / ParadoxNotion visual-scripting packages (the Gen* editor tools). A namespace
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

namespace NodeCanvas.Framework
{
    static class NamespaceMarker { }
}

namespace NodeCanvas.BehaviourTrees
{
    static class NamespaceMarker { }
}

namespace NodeCanvas.DialogueTrees
{
    static class NamespaceMarker { }
}

namespace NodeCanvas.StateMachines
{
    static class NamespaceMarker { }
}

namespace NodeCanvas.Tasks.Actions
{
    static class NamespaceMarker { }
}

namespace NodeCanvas.Tasks.Conditions
{
    static class NamespaceMarker { }
}

namespace FlowCanvas
{
    static class NamespaceMarker { }
}

namespace ParadoxNotion
{
    static class NamespaceMarker { }
}
