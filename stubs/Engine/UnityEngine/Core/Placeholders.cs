// Part of the engine stand-in (no UnityEngine counterpart): what a loaded scene gives a script.
// When a component is added by AddComponent, each serialized field of the game's script that is
// still null gets a placeholder: a GameObject or a component on a new child named after the
// field, a child's transform, a blank asset (Sprite, Texture2D, …), an empty array or list, a new
// RectOffset. Placeholders nest at most 3 deep and never repeat the owner's own type.
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 3;
        static int depth;

        internal static void Fill(Component owner)
        {
            if (depth >= MaxDepth) return;
            depth++;
            try
            {
                foreach (FieldInfo field in Serialization.GameFields(owner.GetType()))
                {
                    if (!ReferenceEquals(field.GetValue(owner), null)) continue;
                    object value = Make(owner, field);
                    if (value != null) field.SetValue(owner, value);
                }
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
            finally
            {
                depth--;
            }
        }

        static object Make(Component owner, FieldInfo field)
        {
            Type t = field.FieldType;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (Serialization.IsList(t)) return Activator.CreateInstance(t);
            if (t == typeof(RectOffset)) return new RectOffset();
            if (t == typeof(GameObject)) return Child(owner, field.Name);
            if (typeof(Transform).IsAssignableFrom(t)) return Child(owner, field.Name).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                if (t.IsAssignableFrom(owner.GetType())) return null;
                return Child(owner, field.Name).AddComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
                return Activator.CreateInstance(t);
            }
            return null;
        }

        static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
