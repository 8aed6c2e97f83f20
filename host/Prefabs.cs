using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The one generic prefab builder. A prefab is a GameObject carrying a component; for each
    /// Unity object that the component's code reads (its public fields), it gets a blank child
    /// named after the field, carrying the component looked up on it. Art is blank: sprites,
    /// textures, materials and clips are empty placeholders named after their field.
    /// </summary>
    internal static class Prefabs
    {
        /// <summary>
        /// Builds a prefab of T. lengths gives the element count of array fields by field name
        /// (1 when not given); an array element is named after its field and its 1-based index.
        /// </summary>
        internal static T Build<T>(string name, Action<T> setup = null, Dictionary<string, int> lengths = null) where T : Component
        {
            bool building = Engine.BuildingPrefabs;
            Engine.BuildingPrefabs = true;
            try
            {
                var root = new GameObject(name);
                // A form is UI from its root: the RectTransform comes first, so that the
                // references to its transform that its children keep stay valid.
                if (typeof(ExampleProject.UIForms.Base).IsAssignableFrom(typeof(T))) root.AddComponent<RectTransform>();
                var component = root.GetComponent<T>() ?? root.AddComponent<T>();
                Fill(component, lengths ?? new Dictionary<string, int>(), 0);
                setup?.Invoke(component);
                return component;
            }
            finally
            {
                Engine.BuildingPrefabs = building;
            }
        }

        /// <summary>A blank prefab GameObject, for what only needs to exist (effects, projectiles).</summary>
        internal static GameObject Blank(string name)
        {
            return Build<Transform>(name).gameObject;
        }

        /// <summary>Adds a component to a prefab's object and fills its references, as Build does.</summary>
        internal static T Add<T>(Component on, Dictionary<string, int> lengths = null) where T : Component
        {
            var component = on.gameObject.AddComponent<T>();
            Fill(component, lengths ?? new Dictionary<string, int>(), 1);
            return component;
        }

        /// <summary>Adds a blank child to a prefab; T is the component it carries.</summary>
        internal static T Child<T>(Component parent, string name) where T : Component
        {
            return (T)Make(parent, name, typeof(T), new Dictionary<string, int>(), 1);
        }

        internal static void Fill(Component component, Dictionary<string, int> lengths, int depth)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var type = field.FieldType;
                var elementType = type.IsArray ? type.GetElementType() : type;
                if (field.DeclaringType.Assembly == typeof(GameObject).Assembly || !typeof(UnityEngine.Object).IsAssignableFrom(elementType)
                    || elementType.IsAbstract || field.GetValue(component) is UnityEngine.Object)
                    continue;
                if (type.IsArray)
                {
                    int count;
                    if (!lengths.TryGetValue(field.Name, out count)) count = 1;
                    var array = Array.CreateInstance(elementType, count);
                    for (int i = 0; i < count; i++) array.SetValue(Make(component, field.Name + (i + 1), elementType, lengths, depth + 1), i);
                    field.SetValue(component, array);
                }
                else field.SetValue(component, Make(component, field.Name, type, lengths, depth + 1));
            }
        }

        private static UnityEngine.Object Make(Component owner, string name, Type type, Dictionary<string, int> lengths, int depth)
        {
            if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Material) || type == typeof(AudioClip))
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            // The form's own canvas and fade group sit on the form itself.
            if ((name == "MainCanvas" && type == typeof(Canvas)) || (name == "canvasGroup" && type == typeof(CanvasGroup)))
                return owner.GetComponent(type) ?? owner.gameObject.AddComponent(type);
            // A template's Parent is the list it is cloned into: the object it lies in.
            if (name == "Parent" && type == typeof(Transform))
                return owner.transform.parent ?? owner.transform;

            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return child;
            var component = child.GetComponent(type) ?? child.AddComponent(type);
            if (component is Button)
            {
                child.AddComponent<Image>();
                // The label the prefab shows until the game localizes it.
                Child<Text>(component, "Text").text = name;
            }
            if (type.Assembly != typeof(GameObject).Assembly && depth < 3)
                Fill(component, lengths, depth);
            return component;
        }
    }
}
