// Stand-in extra (not engine API; namespace UnityEngine): the player's hands and eyes for the
// host and the tests. It finds active objects by name or path, taps buttons, calls the methods a
// scene's event triggers call, types text, moves sliders, scrollbars and scroll views, and lists
// the texts on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class SceneInput
    {
        // The first active object named so, or whose path ends with the argument
        // ("Parent/Child"). One the player can see is preferred to one hidden by ScreenText's
        // rules. Null when there is none.
        public static GameObject Find(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            List<GameObject> found = EngineLoop.AllObjects
                .Where(go => go != null && go.activeInHierarchy && Matches(go, nameOrPath))
                .ToList();
            return found.FirstOrDefault(go => !IsHidden(go)) ?? found.FirstOrDefault();
        }

        // Presses the object's Button when it is shown and interactable; without a Button, its
        // IPointerClickHandler components get a click.
        public static void Tap(string name)
        {
            GameObject go = Require(name);
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                if (!button.isActiveAndEnabled || !button.IsInteractable() || IsHidden(go))
                {
                    Console.WriteLine("Tap ignored: " + name + " is not shown or not interactable");
                    return;
                }
                button.onClick.Invoke();
                return;
            }
            IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0) throw new InvalidOperationException("No Button on '" + name + "'");
            foreach (IPointerClickHandler h in handlers) h.OnPointerClick(new PointerEventData());
        }

        // Calls a public method of that name on the first component that has one, with arg
        // converted to its parameter (string, int, long, float, double, bool, enum, or pointer
        // data); a method without parameters is called when arg is null or there is no
        // one-parameter method.
        public static object Call(string name, string method, string arg)
        {
            GameObject go = Require(name);
            foreach (Component c in go.GetComponents<Component>())
            {
                MethodInfo[] methods = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.Name == method && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    .ToArray();
                if (methods.Length == 0) continue;
                MethodInfo one = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
                MethodInfo none = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                MethodInfo chosen = (arg != null ? one ?? none : none ?? one);
                object[] args = chosen.GetParameters().Length == 0
                    ? new object[0]
                    : new[] { Convert(arg, chosen.GetParameters()[0].ParameterType) };
                try
                {
                    return chosen.Invoke(c, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            throw new InvalidOperationException("No public method '" + method + "' on '" + name + "'");
        }

        // Sets an InputField's text (raising onValueChanged). With name null or "keyboard", fills
        // the open TouchScreenKeyboard and marks it done.
        public static void Type(string name, string text)
        {
            if (name == null || name == "keyboard")
            {
                TouchScreenKeyboard keyboard = TouchScreenKeyboard.Current;
                if (keyboard == null) throw new InvalidOperationException("No touch screen keyboard is open");
                keyboard.Finish(text);
                return;
            }
            InputField field = Require(name).GetComponent<InputField>();
            if (field == null) throw new InvalidOperationException("No InputField on '" + name + "'");
            field.text = text;
        }

        // Slider: value. Scrollbar: size, for one frame (a whole swipe). ScrollRect: the content's
        // anchoredPosition (vertical: y = position; horizontal: x = -position) between the drag
        // handlers' begin and end, then onValueChanged.
        public static void Scroll(string name, float position)
        {
            GameObject go = Require(name);
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) { slider.value = position; return; }
            Scrollbar bar = go.GetComponent<Scrollbar>();
            if (bar != null) { bar.Swipe(position); return; }
            ScrollRect rect = go.GetComponent<ScrollRect>();
            if (rect == null || rect.content == null)
                throw new InvalidOperationException("Nothing to scroll on '" + name + "'");

            var drag = new PointerEventData();
            foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(drag);
            Vector2 p = rect.content.anchoredPosition;
            if (rect.vertical) p.y = position;
            else p.x = -position;
            rect.content.anchoredPosition = p;
            rect.MarkSeen();
            rect.onValueChanged.Invoke(rect.normalizedPosition);
            foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(drag);
        }

        // What a player sees now, one line each: "path: text" for each shown Text, and
        // "[button] name" for each active interactable Button. Hidden: inactive objects, and
        // everything under an Animator holding "Open" = false or a CanvasGroup with alpha 0.
        public static string ScreenText()
        {
            var lines = new StringBuilder();
            foreach (GameObject root in EngineLoop.AllObjects.Where(go => go != null && go.transform.parent == null))
                Walk(root.transform, lines);
            return lines.ToString();
        }

        static void Walk(Transform t, StringBuilder lines)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf || HidesBelow(go)) return;

            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled && button.IsInteractable())
                lines.Append("[button] ").Append(go.name).Append('\n');

            Text label = go.GetComponent<Text>();
            if (label != null && label.enabled && label.color.a > 0f && label.text.Trim().Length > 0)
            {
                string shown = label.text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
                lines.Append(PathOf(t)).Append(": ").Append(shown).Append('\n');
            }

            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), lines);
        }

        static bool HidesBelow(GameObject go)
        {
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.HasBool("Open") && !animator.GetBool("Open")) return true;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            return group != null && group.enabled && group.alpha <= 0f;
        }

        static bool IsHidden(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (HidesBelow(t.gameObject)) return true;
            return false;
        }

        static bool Matches(GameObject go, string nameOrPath)
        {
            if (go.name == nameOrPath) return true;
            string path = PathOf(go.transform);
            return path == nameOrPath || path.EndsWith("/" + nameOrPath, StringComparison.Ordinal);
        }

        static string PathOf(Transform t)
        {
            string path = t.gameObject.name;
            for (Transform p = t.parent; p != null; p = p.parent) path = p.gameObject.name + "/" + path;
            return path;
        }

        static GameObject Require(string name)
        {
            GameObject go = Find(name);
            if (go == null) throw new InvalidOperationException("No active object named '" + name + "'");
            return go;
        }

        static object Convert(string arg, Type type)
        {
            if (typeof(BaseEventData).IsAssignableFrom(type)) return new PointerEventData();
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            if (type == typeof(bool)) return bool.Parse(arg);
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }
    }
}
