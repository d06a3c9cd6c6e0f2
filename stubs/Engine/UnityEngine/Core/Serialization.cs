// Part of the engine stand-in (no UnityEngine counterpart): which fields the engine would
// serialize. Game scripts: instance fields that are public or [SerializeField] and not
// [NonSerialized], readonly or const, of the class and its bases (up to MonoBehaviour).
// Engine types (namespace UnityEngine…) keep all their state in fields, so all count.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.");
        }

        internal static bool IsSerializedByGame(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // The serialized fields of a game class (or of the game part of a component), most
        // derived first. Engine-declared fields are left out.
        internal static IEnumerable<FieldInfo> GameFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineType(t)) yield break;
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                    if (IsSerializedByGame(f)) yield return f;
            }
        }

        // Fields copied by Instantiate: game fields by the game rule, engine fields all (but not
        // the bookkeeping of Object/Component/Behaviour/MonoBehaviour/Transform themselves).
        internal static IEnumerable<(FieldInfo field, bool engine)> CopiedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                    || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform)) yield break;
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsLiteral) continue;
                    if (engine || IsSerializedByGame(f)) yield return (f, engine);
                }
            }
        }
    }
}
