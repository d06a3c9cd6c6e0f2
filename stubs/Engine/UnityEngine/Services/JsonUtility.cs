// Stand-in for UnityEngine.JsonUtility, through Newtonsoft.Json. Like the engine's serializer it
// sees only fields that are public or [SerializeField] (never properties); nested structs,
// classes, arrays and lists go along. ToJson writes a null string as "" and a null array or list
// as []; FromJson leaves absent (or null) keys, and values of the wrong kind, at their defaults.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            // A value of the wrong kind (such as "" for a number) leaves that field as it was.
            Error = (sender, e) => { if (e.ErrorContext.Error is JsonSerializationException) e.ErrorContext.Handled = true; }
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        // Empty text gives null; text that is not JSON throws ArgumentException.
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            try
            {
                return JsonConvert.DeserializeObject(json, type, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Public or [SerializeField] instance fields, not [NonSerialized]; no properties.
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var types = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
                var fields = new List<MemberInfo>();
                foreach (Type t in types)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) fields.Add(f);
                    }
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                Type type = property.PropertyType;
                if (type == typeof(string) || type.IsArray || Serialization.IsList(type))
                    property.ValueProvider = new NeverNull(property.ValueProvider, type);
                return property;
            }
        }

        // Writes "" for a null string and an empty array or list for a null one.
        class NeverNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public NeverNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null) return value;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                return Activator.CreateInstance(type);
            }

            public void SetValue(object target, object value) { inner.SetValue(target, value); }
        }
    }
}
