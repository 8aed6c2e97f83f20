/*
 * Decides whether a node should be active in a given controller state by testing its runtime type
 * against a fixed set for each state. GameSession accepts everything UIOnly does plus
 * GamePlayNode, and any other state returns false.
 */
namespace EasyStartPack.NodeSystem
{
    using ExampleProject.Nodes;

    internal static class NodesControllerStateMachine
    {
        internal static bool NodeShouldBeOnInState(NodesControllerStates state, NodeBase node)
        {
            switch (state)
            {
                case NodesControllerStates.UIOnly:
                    // The as-casts also succeed for subclasses, so a type derived from any listed
                    // class counts as wanted too.
                    if (node as AudioNode != null) return true;
                    if (node as DataFlow != null) return true;
                    if (node as Localization != null) return true;
                    if (node as NetworkNode != null) return true;
                    if (node as PlayerState != null) return true;
                    if (node as UI != null) return true;
                    break;
                case NodesControllerStates.GameSession:
                    if (node as AudioNode != null) return true;
                    if (node as DataFlow != null) return true;

                    if (node as GamePlayNode != null) return true;

                    if (node as Localization != null) return true;
                    if (node as NetworkNode != null) return true;
                    if (node as PlayerState != null) return true;
                    if (node as UI != null) return true;
                    break;
            }
            return false;
        }
    }
}
