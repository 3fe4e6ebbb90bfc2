// Stand-in for the Facebook SDK's FB entry point: initialises, logs in the local user, records app
// events and answers Graph API calls from the in-memory graph on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public class AppEvent
        {
            public string name;
            public float? valueToSum;
            public Dictionary<string, object> parameters;
        }

        public static readonly List<AppEvent> LoggedEvents = new List<AppEvent>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static string AppId
        {
            get { return FacebookGraph.AppId; }
        }

        // Forgets init, login, events and answers in flight, and reloads the graph's seed.
        public static void Reset()
        {
            IsInitialized = false;
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            LoggedEvents.Clear();
            FacebookGraph.Load();
            FacebookGraphRunner.Clear();
        }

        /// <summary>
        /// Init succeeds at once and calls onInitComplete before returning, and onHideUnity is
        /// ignored, unlike the Facebook SDK, which keeps that delegate to report when Unity is
        /// hidden.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp " + AppId);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            AppEvent e = new AppEvent();
            e.name = logEvent;
            e.valueToSum = valueToSum;
            e.parameters = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
            LoggedEvents.Add(e);

            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> p in e.parameters)
            {
                pairs.Add(p.Key + "=" + p.Value);
            }
            Debug.Log("FB.LogAppEvent " + logEvent + " " + valueToSum + " {" + string.Join(", ", pairs) + "}");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>
        /// Every requested permission is granted and added to any held before, with no login dialog
        /// and no way for the user to decline, unlike the Facebook SDK; each call issues a new
        /// token string for the graph's first user.
        /// </summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LoginResult result;
            if (!IsInitialized)
            {
                result = new LoginResult(null, null, "FB.Init has not been called");
            }
            else
            {
                List<string> granted = new List<string>();
                if (AccessToken.CurrentAccessToken != null)
                {
                    granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
                }
                foreach (string p in permissions ?? new string[0])
                {
                    if (!granted.Contains(p))
                    {
                        granted.Add(p);
                    }
                }
                AccessToken token = new AccessToken(Guid.NewGuid().ToString("N"), FacebookGraph.MeId, granted);
                AccessToken.CurrentAccessToken = token;
                IsLoggedIn = true;

                Dictionary<string, object> answer = new Dictionary<string, object>();
                answer["user_id"] = token.UserId;
                answer["access_token"] = token.TokenString;
                answer["granted_permissions"] = new List<object>(granted);
                result = new LoginResult(token, answer, null);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// The answer is worked out when API is called, but the callback only runs on a later frame
        /// through FacebookGraphRunner; the request goes to the in-memory graph, never to the
        /// network.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            GraphResult result = IsLoggedIn ? FacebookGraph.Answer(query, method, formData) : new GraphResult(null, "Not logged in");
            FacebookGraphRunner.Post(delegate
            {
                if (callback != null)
                {
                    callback(result);
                }
            });
        }
    }
}
