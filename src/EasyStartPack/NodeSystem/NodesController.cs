using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EasyStartPack.NodeSystem
{
    /// <summary>
    /// Keeps one node per type, each on its own child object of a persistent controller object,
    /// so the nodes survive scene loads. Destroying the controller takes its nodes with it.
    /// </summary>
    public class NodesController : MonoBehaviour
    {
        private static NodesController current;
        private static readonly Dictionary<Type, NodeBase> nodes = new Dictionary<Type, NodeBase>();

        /// <summary>
        /// Raised for a whole teardown: no controller or node is created meanwhile.
        /// </summary>
        internal static bool IsQuittingNodeSystem { get; set; }

        public static T GetExistingNodeOrCreateNew<T>() where T : NodeBase
        {
            T node = GetExistingNode<T>();
            if (node != null || IsQuittingNodeSystem)
                return node;

            if (current == null)
            {
                var controllerObject = new GameObject("NodesController");
                DontDestroyOnLoad(controllerObject);
                current = controllerObject.AddComponent<NodesController>();
            }
            var nodeObject = new GameObject(typeof(T).Name);
            nodeObject.transform.SetParent(current.transform, false);
            node = nodeObject.AddComponent<T>();
            nodes[typeof(T)] = node;
            return node;
        }

        /// <summary>
        /// Null when no live node of that type exists.
        /// </summary>
        public static T GetExistingNode<T>() where T : NodeBase
        {
            NodeBase node;
            return nodes.TryGetValue(typeof(T), out node) && node != null ? (T)node : null;
        }

        /// <summary>
        /// Destroys at once the nodes that the state does not keep, so that a following
        /// GetExistingNodeOrCreateNew builds a fresh one.
        /// </summary>
        internal static void SetStateAndCloseAllOptionalNodes(NodesControllerStates state)
        {
            foreach (var node in nodes.Values.ToList())
                if (node != null && !NodesControllerStateMachine.NodeShouldBeOnInState(state, node))
                {
                    Unregister(node);
                    DestroyImmediate(node.gameObject);
                }
        }

        internal static void Unregister(NodeBase node)
        {
            foreach (var entry in nodes.Where(x => ReferenceEquals(x.Value, node)).ToList())
                nodes.Remove(entry.Key);
        }

        private void OnDestroy()
        {
            if (current != this)
                return;
            current = null;
            foreach (var node in nodes.Values.ToList())
                if (node != null)
                    DestroyImmediate(node.gameObject);
            nodes.Clear();
            Destroy(gameObject);
        }
    }
}
