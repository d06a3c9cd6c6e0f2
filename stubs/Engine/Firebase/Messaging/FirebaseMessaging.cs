// Stand-in for Firebase Cloud Messaging's FirebaseMessaging: a handler added to TokenReceived gets
// a fresh token (a new Guid) on the main loop. From then on a hidden GameObject polls the game
// server stand-in for that token's pushes, {GAME_SERVER_URL}/push?token=T, once a second of game
// time, and raises MessageReceived on the main loop once per pushed item. Without GAME_SERVER_URL
// nothing is polled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        private static readonly object gate = new object();
        private static EventHandler<TokenReceivedEventArgs> tokenReceived;
        private static EventHandler<MessageReceivedEventArgs> messageReceived;
        private static PushPoller poller;

        /// <summary>The token pushes are fetched for; null until a handler was given one.</summary>
        internal static string CurrentToken { get; private set; }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                lock (gate)
                {
                    tokenReceived += value;
                }
                EngineLoop.Post(() => GiveToken(value));
            }
            remove
            {
                lock (gate)
                {
                    tokenReceived -= value;
                }
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                lock (gate)
                {
                    messageReceived += value;
                }
            }
            remove
            {
                lock (gate)
                {
                    messageReceived -= value;
                }
            }
        }

        /// <summary>Runs on the main loop: a new token for a handler that is still subscribed.</summary>
        private static void GiveToken(EventHandler<TokenReceivedEventArgs> handler)
        {
            EventHandler<TokenReceivedEventArgs> subscribed;
            lock (gate)
            {
                subscribed = tokenReceived;
            }
            if (subscribed == null || Array.IndexOf(subscribed.GetInvocationList(), handler) < 0)
            {
                return;
            }

            CurrentToken = Guid.NewGuid().ToString();
            if (poller == null)
            {
                GameObject host = new GameObject("Push Poller");
                UnityEngine.Object.DontDestroyOnLoad(host);
                poller = host.AddComponent<PushPoller>();
            }
            handler(null, new TokenReceivedEventArgs(CurrentToken));
        }

        internal static void RaiseMessageReceived(FirebaseMessage message)
        {
            EventHandler<MessageReceivedEventArgs> handlers;
            lock (gate)
            {
                handlers = messageReceived;
            }
            if (handlers != null)
            {
                handlers(null, new MessageReceivedEventArgs(message));
            }
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        internal TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        internal MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public sealed class FirebaseMessage
    {
        internal FirebaseMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        /// <summary>The pushed item's keys and values, e.g. match, type, alert.</summary>
        public IDictionary<string, string> Data { get; private set; }
    }

    /// <summary>
    /// The hidden poller: every second of game time asks the server for the current token's
    /// pushes and raises one MessageReceived per item of {"data":[{...}, ...]}.
    /// </summary>
    internal sealed class PushPoller : MonoBehaviour
    {
        private void Start()
        {
            StartCoroutine(Poll());
        }

        private IEnumerator Poll()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);

                string baseUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                string token = FirebaseMessaging.CurrentToken;
                if (string.IsNullOrEmpty(baseUrl) || string.IsNullOrEmpty(token))
                {
                    continue;
                }

                WWW request = new WWW(baseUrl.TrimEnd('/') + "/push?token=" + Uri.EscapeDataString(token));
                yield return request;
                string error = request.error;
                string reply = request.text;
                request.Dispose();
                if (!string.IsNullOrEmpty(error))
                {
                    continue;
                }

                foreach (FirebaseMessage message in ReadPushes(reply))
                {
                    try
                    {
                        FirebaseMessaging.RaiseMessageReceived(message);
                    }
                    catch (Exception e)
                    {
                        // A failing handler must not stop the polling.
                        Debug.LogError("MessageReceived handler failed: " + e);
                    }
                }
            }
        }

        private static List<FirebaseMessage> ReadPushes(string json)
        {
            List<FirebaseMessage> messages = new List<FirebaseMessage>();
            JArray items;
            try
            {
                items = JObject.Parse(json)["data"] as JArray;
            }
            catch (JsonException)
            {
                return messages;
            }
            if (items == null)
            {
                return messages;
            }

            foreach (JObject item in items.OfType<JObject>())
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                foreach (JProperty property in item.Properties())
                {
                    JToken value = property.Value;
                    data[property.Name] = value.Type == JTokenType.String ? (string) value
                        : value.Type == JTokenType.Null ? null
                        : value.ToString(Formatting.None);
                }
                messages.Add(new FirebaseMessage(data));
            }
            return messages;
        }
    }
}
