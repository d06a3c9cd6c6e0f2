// Stand-in for the Facebook SDK's FB class: sign-in, Graph reads and the app-request dialog,
// answered here from the settings FB_USER_ID (default "1001"), FB_USER_NAME (default "Ann") and
// FB_FRIENDS (default "1002:Bo,1003:Cy"). Like the real service, every answer comes on a later
// frame (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        /// <summary>
        /// HttpMethod has only GET in this stub, while the SDK's enum also has POST and DELETE.
        /// </summary>
        GET
    }

    public static class FB
    {
        private static readonly System.Random random = new System.Random();

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Later(() =>
            {
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        /// <summary>Signs in as the FB_USER_ID user; the token is in place when the callback runs.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null,
            FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> granted = permissions != null ? permissions.ToList() : new List<string>();
            // Sign-in in this stub always succeeds and grants every requested permission. The
            // SDK's login can be cancelled by the user or can come back with fewer permissions
            // than were asked for.
            Later(() =>
            {
                DateTime expires = DateTime.UtcNow.AddDays(60);
                AccessToken token = new AccessToken(Guid.NewGuid().ToString("N"), UserId());
                AccessToken.CurrentAccessToken = token;

                JObject raw = new JObject
                {
                    ["user_id"] = token.UserId,
                    ["access_token"] = token.TokenString,
                    ["granted_permissions"] = string.Join(",", granted),
                    ["expiration_timestamp"] = new DateTimeOffset(expires).ToUnixTimeSeconds().ToString()
                };
                Deliver(callback, new FacebookResult(raw.ToString(Formatting.None)));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/me" and "/{id}" (with an optional "?fields=id,name,picture") for the user and
        /// the friends in the settings; anything else is an error result.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            // The method argument is ignored, and the answer comes from the settings whatever verb
            // is passed. The SDK instead sends the call to the Graph API with that method.
            FacebookResult result = AnswerGraphQuery(query);
            Later(() => Deliver(callback, result));
        }

        /// <summary>
        /// The request dialog: sends to the given ids, or to every friend in FB_FRIENDS when none
        /// are given, and answers {"request":"new id","to":"id1,id2"}.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            List<string> recipients = to != null
                ? to.Where(id => !string.IsNullOrEmpty(id)).ToList()
                : new List<string>();
            if (recipients.Count == 0)
            {
                recipients = Friends().Select(friend => friend.Key).ToList();
            }

            FacebookResult result;
            if (recipients.Count == 0)
            {
                result = ErrorResult("No recipients to send the request to");
            }
            else
            {
                string requestId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + random.Next(100, 1000).ToString();
                string toList = string.Join(",", recipients);
                Console.WriteLine("[FB] App request \"" + title + "\": \"" + message + "\" to " + toList);

                JObject raw = new JObject { ["request"] = requestId, ["to"] = toList };
                result = new FacebookResult(raw.ToString(Formatting.None));
            }
            Later(() => Deliver(callback, result));
        }

        /// <summary>Prints the event and its parameters.</summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null,
            Dictionary<string, object> parameters = null)
        {
            string line = "[FB] App event: " + logEvent;
            if (valueToSum.HasValue)
            {
                line += " value=" + valueToSum.Value;
            }
            if (parameters != null && parameters.Count > 0)
            {
                line += " (" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + ")";
            }
            Console.WriteLine(line);
        }

        #region Settings

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static string UserId()
        {
            return Setting("FB_USER_ID", "1001");
        }

        /// <summary>FB_FRIENDS as id → name pairs, in the order given.</summary>
        private static List<KeyValuePair<string, string>> Friends()
        {
            List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
            foreach (string entry in Setting("FB_FRIENDS", "1002:Bo,1003:Cy").Split(','))
            {
                string[] parts = entry.Split(new[] { ':' }, 2);
                if (parts[0].Trim().Length > 0)
                {
                    string name = parts.Length > 1 ? parts[1].Trim() : "Player " + parts[0].Trim();
                    friends.Add(new KeyValuePair<string, string>(parts[0].Trim(), name));
                }
            }
            return friends;
        }

        /// <summary>The name of the user or of a friend; null for an unknown id.</summary>
        private static string NameOf(string id)
        {
            if (id == UserId())
            {
                return Setting("FB_USER_NAME", "Ann");
            }
            foreach (KeyValuePair<string, string> friend in Friends())
            {
                if (friend.Key == id)
                {
                    return friend.Value;
                }
            }
            return null;
        }

        #endregion

        private static FacebookResult AnswerGraphQuery(string query)
        {
            string path = query ?? string.Empty;
            string fields = null;
            int questionMark = path.IndexOf('?');
            if (questionMark >= 0)
            {
                foreach (string pair in path.Substring(questionMark + 1).Split('&'))
                {
                    string[] keyValue = pair.Split(new[] { '=' }, 2);
                    if (keyValue[0] == "fields" && keyValue.Length > 1)
                    {
                        fields = Uri.UnescapeDataString(keyValue[1]);
                    }
                }
                path = path.Substring(0, questionMark);
            }

            path = path.Trim('/');
            string id = path;
            if (path == "me")
            {
                if (!IsLoggedIn)
                {
                    return ErrorResult("An active access token is needed to read /me");
                }
                id = AccessToken.CurrentAccessToken.UserId;
            }

            string name = NameOf(id);
            if (name == null)
            {
                return ErrorResult("Unknown object '" + path + "'");
            }

            JObject answer = new JObject { ["id"] = id };
            string[] wanted = fields != null ? fields.Split(',') : new[] { "id", "name" };
            foreach (string field in wanted.Select(f => f.Trim()))
            {
                if (field == "name")
                {
                    answer["name"] = name;
                }
                else if (field.StartsWith("picture", StringComparison.Ordinal))
                {
                    answer["picture"] = new JObject
                    {
                        ["data"] = new JObject
                        {
                            ["url"] = "https://graph.facebook.com/" + id + "/picture",
                            ["is_silhouette"] = false
                        }
                    };
                }
            }
            return new FacebookResult(answer.ToString(Formatting.None));
        }

        private static FacebookResult ErrorResult(string message)
        {
            JObject raw = new JObject
            {
                ["error"] = new JObject { ["message"] = message, ["type"] = "GraphMethodException", ["code"] = 100 }
            };
            FacebookResult result = new FacebookResult(raw.ToString(Formatting.None));
            result.Error = message;
            return result;
        }

        private static void Later(Action action)
        {
            EngineLoop.Post(action);
        }

        private static void Deliver<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
