using UnityEngine;

namespace EasyStartPack.MonoBehaviourExtended
{
    /// <summary>
    /// A MonoBehaviour with one live instance, found in the scene or created on first use.
    /// </summary>
    public class Singletone<T> : MonoBehaviour where T : Singletone<T>
    {
        private static T current;

        protected static T instance
        {
            get
            {
                if (current == null)
                    current = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return current;
            }
        }
    }
}
