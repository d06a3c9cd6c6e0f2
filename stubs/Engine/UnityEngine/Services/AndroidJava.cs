// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: no Java here. An intent keeps
// its action, type and extras, and when an activity's startActivity gets one, it is printed to
// standard output, e.g. "Android intent: android.intent.action.SEND text/plain EXTRA_TEXT=hi"
// (a chooser prints the intent it wraps; line breaks in values print as \n).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string IntentClass = "android.content.Intent";

        static readonly Dictionary<string, object> statics = new Dictionary<string, object>();

        readonly string className;
        string action = "";
        string mimeType = "";
        readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && args.Length > 0 && args[0] is AndroidJavaObject intent)
                Console.WriteLine(intent.Describe());
        }

        // Intent setters change this intent and return it, as Java's builder methods do.
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "setAction" && args.Length > 0) action = Convert.ToString(args[0]);
            else if (methodName == "setType" && args.Length > 0) mimeType = Convert.ToString(args[0]);
            else if (methodName == "putExtra" && args.Length > 1)
                extras.Add(new KeyValuePair<string, object>(Convert.ToString(args[0]), args[1]));
            return this is T self ? self : default(T);
        }

        // Intent.createChooser(target, title) gives a chooser intent wrapping the target.
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == IntentClass && methodName == "createChooser" && typeof(T) == typeof(AndroidJavaObject))
            {
                var chooser = new AndroidJavaObject(IntentClass);
                chooser.action = "android.intent.action.CHOOSER";
                chooser.extras.Add(new KeyValuePair<string, object>("android.intent.extra.INTENT", args.Length > 0 ? args[0] : null));
                chooser.extras.Add(new KeyValuePair<string, object>("android.intent.extra.TITLE", args.Length > 1 ? args[1] : null));
                return (T)(object)chooser;
            }
            return default(T);
        }

        // Intent's ACTION_X and EXTRA_X constants are their Android strings; an unknown object
        // field (such as UnityPlayer.currentActivity) is a new recorded object, kept for later.
        public T GetStatic<T>(string fieldName)
        {
            string key = className + "." + fieldName;
            object value;
            if (!statics.TryGetValue(key, out value))
            {
                if (className == IntentClass && fieldName.StartsWith("ACTION_"))
                    value = "android.intent.action." + fieldName.Substring(7);
                else if (className == IntentClass && fieldName.StartsWith("EXTRA_"))
                    value = "android.intent.extra." + fieldName.Substring(6);
                else if (typeof(T) == typeof(AndroidJavaObject))
                    value = new AndroidJavaObject(key);
                statics[key] = value;
            }
            return value is T typed ? typed : default(T);
        }

        public void Dispose() { }

        string Describe()
        {
            AndroidJavaObject shown = this;
            var wrapped = extras.FirstOrDefault(e => e.Key == "android.intent.extra.INTENT").Value as AndroidJavaObject;
            if (action == "android.intent.action.CHOOSER" && wrapped != null) shown = wrapped;
            string line = "Android intent: " + shown.action;
            if (shown.mimeType != "") line += " " + shown.mimeType;
            foreach (var extra in shown.extras)
            {
                string key = extra.Key.StartsWith("android.intent.extra.") ? "EXTRA_" + extra.Key.Substring(21) : extra.Key;
                line += " " + key + "=" + Convert.ToString(extra.Value).Replace("\r", "\\r").Replace("\n", "\\n");
            }
            return line;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
