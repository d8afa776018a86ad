// Stand-in for the namespaces of the NodeCanvas / FlowCanvas / ParadoxNotion visual-scripting
// packages. src/ only imports them (the Gen* editor tools), so each namespace holds one empty
// type for its `using` to compile.
namespace NodeCanvas.Framework
{
    public abstract class Graph { }
}

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTree : NodeCanvas.Framework.Graph { }
}

namespace NodeCanvas.DialogueTrees
{
    public class DialogueTree : NodeCanvas.Framework.Graph { }
}

namespace NodeCanvas.StateMachines
{
    public class FSM : NodeCanvas.Framework.Graph { }
}

namespace NodeCanvas.Tasks.Actions
{
    public class ActionList { }
}

namespace NodeCanvas.Tasks.Conditions
{
    public class ConditionList { }
}

namespace FlowCanvas
{
    public class FlowScript : NodeCanvas.Framework.Graph { }
}

namespace ParadoxNotion
{
    public static class StringUtils { }
}
