// Stand-in for fastJSON's JSON class (ToJSON, ToObject<T>, Parameters), handing the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace fastJSON
{
    /// <summary>Output options. The stand-in always writes plain JSON without type names ($type) or
    /// extensions, which is what the game asks for by setting both to false; they change nothing here.</summary>
    public sealed class JSONParameters
    {
        public bool UseExtensions = true;
        public bool UsingGlobalTypes = true;
    }

    public static class JSON
    {
        public static JSONParameters Parameters = new JSONParameters();

        // Public fields and read/write properties; enums as names (read as names or numbers); lists and
        // arrays replaced, not appended to, when a class fills them with defaults.
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityAwareResolver(),
            Converters = { new StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
        };

        public static string ToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <summary>
        /// Leaves out what cannot live in JSON: members holding Unity objects (assets, components) or
        /// arrays and lists of them, and properties without a public setter. Unity's value types
        /// (Vector3, Quaternion, Color...) are written as their fields only.
        /// </summary>
        private sealed class UnityAwareResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = base.GetSerializableMembers(objectType);
                if (objectType.IsValueType && objectType.Assembly == typeof(UnityEngine.Object).Assembly)
                    members = members.Where(m => m is FieldInfo).ToList();
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (HoldsUnityObject(property.PropertyType)) property.Ignored = true;
                if (member is PropertyInfo info && info.GetSetMethod() == null) property.Ignored = true;
                return property;
            }

            private static bool HoldsUnityObject(Type type)
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return true;
                if (type.IsArray) return HoldsUnityObject(type.GetElementType());
                return type.IsGenericType && type.GetGenericArguments().Any(HoldsUnityObject);
            }
        }
    }
}
