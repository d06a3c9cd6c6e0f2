// Part of the engine stand-in (no UnityEngine counterpart): Object.Instantiate. Clones a
// GameObject with its children and components: new component instances (constructors run), then
// the serialized fields copied; references to objects inside the cloned tree point at the clone's
// own parts, others are kept; [Serializable] classes/structs, arrays and lists are copied deeply.
// Awake/OnEnable run afterwards for what is active, as for any new object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxNesting = 10;

        // A new root object, placed where the original is in the world.
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject go) return CloneTree(go, map);
            if (original is Component c)
            {
                CloneTree(c.gameObject, map);
                return map.TryGetValue(c, out Object clone) ? clone : null;
            }
            return CloneAsset(original);
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject root = CopyStructure(source, map);
            root.name = source.name + "(Clone)";

            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map);
            }

            Transform rt = root.transform;
            rt.localPosition = source.transform.position;
            rt.localRot = source.transform.rotation;
            Lifecycle.SyncTree(root);
            return root;
        }

        // New objects and components for the tree; no messages run yet.
        static GameObject CopyStructure(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyValuesFrom(source.transform);

            foreach (Component c in source.components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                Component cc = Lifecycle.CreateComponent(copy, c.GetType());
                if (cc == null) continue;
                map[c] = cc;
                if (c is Behaviour b) ((Behaviour)cc).isEnabled = b.isEnabled;
            }

            foreach (Transform child in source.transform.children.ToArray())
            {
                if (child.destroyed) continue;
                CopyStructure(child.gameObject, map).transform.AttachTo(copy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var (field, engine) in Serialization.CopiedFields(from.GetType()))
            {
                if (TryCopy(field.GetValue(from), field.FieldType, engine, map, 0, out object value))
                    field.SetValue(to, value);
            }
        }

        // A copy of a field's value by the serialization rule; false when the engine would not
        // serialize it (the clone then keeps what its constructor gave it).
        static bool TryCopy(object value, Type declared, bool engine, Dictionary<Object, Object> map, int nesting, out object copy)
        {
            copy = null;
            if (nesting > MaxNesting) return false;
            // The copy follows the value's own type, so a subclass object in a base-typed field is
            // copied as that subclass. Unity's serializer, without SerializeReference, goes by the
            // field's declared type and drops the subclass's extra fields.
            Type t = value?.GetType() ?? declared;

            if (typeof(Object).IsAssignableFrom(t))
            {
                if (value is Object o && map.TryGetValue(o, out Object mapped)) copy = mapped;
                else copy = value;
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                copy = value;
                return true;
            }
            // A struct with no reference fields is copied whole, private fields included, even
            // when it is not marked [Serializable]. Unity copies a custom struct only when it is
            // [Serializable].
            if (t.IsValueType && !HasReferences(t))
            {
                copy = value;
                return true;
            }
            // A null [Serializable] class value stays null in the clone here. Unity's serializer
            // does not keep null for custom classes and gives the clone a new instance instead.
            if (value == null) return IsSerializableContainer(t);

            // Arrays or lists whose elements are arrays or lists are copied here as well. Unity
            // does not serialize such nested containers.
            if (t.IsArray)
            {
                if (t.GetArrayRank() != 1) return false;
                Type element = t.GetElementType();
                var source = (Array)value;
                Array result = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (!TryCopy(source.GetValue(i), element, engine, map, nesting + 1, out object item)) return false;
                    result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (Serialization.IsList(t))
            {
                Type element = t.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    if (!TryCopy(item, element, engine, map, nesting + 1, out object itemCopy)) return false;
                    result.Add(itemCopy);
                }
                copy = result;
                return true;
            }
            if (!IsSerializableContainer(t)) return false;

            // A [Serializable] class or struct: a new instance with its fields copied the same way.
            object instance = t.IsValueType ? Activator.CreateInstance(t) : NewInstance(t);
            bool engineType = Serialization.IsEngineType(t);
            for (Type level = t; level != null && level != typeof(object) && level != typeof(ValueType); level = level.BaseType)
            {
                foreach (FieldInfo f in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || (!engineType && !Serialization.IsSerializedByGame(f))) continue;
                    if (TryCopy(f.GetValue(value), f.FieldType, engineType, map, nesting + 1, out object fieldCopy))
                        f.SetValue(instance, fieldCopy);
                }
            }
            copy = instance;
            return true;
        }

        static bool IsSerializableContainer(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1;
            if (Serialization.IsList(t)) return true;
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly Dictionary<Type, bool> referenceCache = new Dictionary<Type, bool>();

        static bool HasReferences(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsPointer) return false;
            if (!t.IsValueType) return true;
            lock (referenceCache)
            {
                if (referenceCache.TryGetValue(t, out bool known)) return known;
            }
            bool has = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType != t && HasReferences(f.FieldType)) { has = true; break; }
            }
            lock (referenceCache) referenceCache[t] = has;
            return has;
        }

        static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // A non-scene object (an asset): a new instance with the same field values.
        static Object CloneAsset(Object original)
        {
            Type t = original.GetType();
            var copy = (Object)NewInstance(t);
            for (Type level = t; level != null && level != typeof(Object); level = level.BaseType)
            {
                foreach (FieldInfo f in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field, serialized or not, is copied as it stands, so arrays, lists and
                    // nested objects are shared with the original. Unity's Instantiate copies an
                    // asset through serialization instead.
                    if (!f.IsLiteral) f.SetValue(copy, f.GetValue(original));
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
