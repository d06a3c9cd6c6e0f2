// Part of the engine stand-in (no UnityEngine counterpart): the script messages. Finds Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy by name (any access level), adds
// components ([RequireComponent], placeholders, Awake/OnEnable), keeps OnEnable/OnDisable in step
// with activation, and destroys objects. Exceptions from scripts are printed and swallowed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        // A method of this name without parameters, declared on the type or any base (private too).
        static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            }
            MethodInfo found = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (methodCache) methodCache[key] = found;
            return found;
        }

        // Runs a message if the script has it; returns what it returned.
        internal static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
            return null;
        }

        // ---- Adding components ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Console.Error.WriteLine("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Console.Error.WriteLine("AddComponent: cannot add abstract component " + type.Name + " to " + go.name);
                return null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Console.Error.WriteLine("The component " + type.Name + " cannot be added to " + go.name + " twice.");
                return null;
            }

            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by [RequireComponent] is added here, while Unity also
                // adds the second and third types the attribute can name.
                Type needed = req.m_Type0;
                if (needed != null && needed != type && go.GetComponent(needed) == null) AddComponent(go, needed);
            }

            Component c = CreateComponent(go, type);
            if (c == null) return null;
            Placeholders.Fill(c);
            if (c is MonoBehaviour) SyncComponent(c);
            return c;
        }

        // Makes the instance (constructor and field initialisers run) and attaches it; no messages.
        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException ?? e);
                return null;
            }
            c.owner = go;
            go.components.Add(c);
            return c;
        }

        // ---- Activation ----

        // Brings every script of the object and its children in step with activeInHierarchy:
        // Awake at first activation, OnEnable/OnDisable on change; coroutines stop on deactivation.
        internal static void SyncTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) SyncComponent(c);
            if (!go.activeInHierarchy) CoroutineRunner.StopAllOn(go);
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        internal static void SyncComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.owner == null) return;
            if (!mb.awoken && mb.owner.activeInHierarchy)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool shouldBeEnabled = !mb.destroyed && mb.isEnabled && mb.owner.activeInHierarchy && mb.awoken;
            if (shouldBeEnabled && !mb.enableCalled)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!shouldBeEnabled && mb.enableCalled)
            {
                mb.enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        // ---- Destroying ----

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t)
                Console.Error.WriteLine("Destroying the transform component is not allowed (" + t.name + ").");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    Disable(mb);
            foreach (GameObject g in tree)
            {
                CoroutineRunner.StopAllOn(g);
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            }
            go.transform.AttachTo(null);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                EngineLoop.Unregister(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                CoroutineRunner.StopAll(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.owner?.components.Remove(c);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Send(mb, "OnDisable");
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, into);
        }
    }
}
