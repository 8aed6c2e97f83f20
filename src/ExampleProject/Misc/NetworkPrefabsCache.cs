/*
 * Loads each NetworkPrefabsList prefab from Resources at "Prefabs/" plus the enum name on first
 * request, and keeps it in a static dictionary for later calls.
 */
using System.Collections.Generic;
using ExampleProject.Enums;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// The prefabs of NetworkPrefabsList, loaded once from Resources/Prefabs/ by their name.
    /// </summary>
    public static class NetworkPrefabsCache
    {
        private static readonly Dictionary<NetworkPrefabsList, GameObject> prefabs = new Dictionary<NetworkPrefabsList, GameObject>();

        public static GameObject Get(NetworkPrefabsList prefab)
        {
            GameObject loaded;
            // A cached entry that is null or destroyed is loaded again, so a missing prefab is
            // retried on every call.
            if (!prefabs.TryGetValue(prefab, out loaded) || loaded == null)
                prefabs[prefab] = loaded = Resources.Load<GameObject>("Prefabs/" + prefab);
            return loaded;
        }
    }
}
