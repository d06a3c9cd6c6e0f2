// Stand-in for Firebase Analytics: events, the user id and user properties are printed to
// standard output instead of being sent.
using System;
using System.Linq;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.WriteLine("[Analytics] Event: " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                LogEvent(name);
                return;
            }
            Console.WriteLine("[Analytics] Event: " + name + " (" +
                              string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)) + ")");
        }

        public static void SetUserId(string userId)
        {
            Console.WriteLine("[Analytics] User id: " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[Analytics] User property: " + name + "=" + property);
        }
    }

    /// <summary>One named event parameter.</summary>
    public class Parameter
    {
        /// <summary>
        /// Only string values are accepted here, while the Firebase SDK's Parameter also has
        /// constructors for long and double values.
        /// </summary>
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; private set; }

        internal string Value { get; private set; }
    }
}
