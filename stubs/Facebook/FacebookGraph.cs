// Stand-in for the Facebook Graph API service: users and scores kept in memory, seeded from
// graph.json, and a hidden runner that hands answers back on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    internal static class FacebookGraph
    {
        class User
        {
            public string id;
            public string name;
            public int? score;
        }

        // The first user is the local one.
        static readonly List<User> s_users = new List<User>();

        public static string AppId { get; private set; }

        public static string MeId
        {
            get { return s_users[0].id; }
        }

        static FacebookGraph()
        {
            Load();
        }

        public static void Load()
        {
            // The seed is read from stubs/Facebook/graph.json under the app's base folder; a
            // missing file, or a missing appId, me or friends property, throws, from the static
            // constructor on first use.
            string path = Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook", "graph.json");
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = doc.RootElement;
                AppId = root.GetProperty("appId").GetString();
                s_users.Clear();
                s_users.Add(ReadUser(root.GetProperty("me")));
                foreach (JsonElement friend in root.GetProperty("friends").EnumerateArray())
                {
                    s_users.Add(ReadUser(friend));
                }
            }
        }

        static User ReadUser(JsonElement e)
        {
            JsonElement score;
            User user = new User();
            user.id = e.GetProperty("id").GetString();
            user.name = e.GetProperty("name").GetString();
            user.score = e.TryGetProperty("score", out score) ? score.GetInt32() : (int?)null;
            return user;
        }

        /// <summary>
        /// Unlike the Graph API, only three requests are understood (POST me/scores with an integer
        /// score, GET of AppId/scores, and GET picture with ids), and any other gives an error
        /// result; a query-string argument overrides a formData key of the same name.
        /// </summary>
        public static GraphResult Answer(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            Dictionary<string, string> args = formData != null ? new Dictionary<string, string>(formData) : new Dictionary<string, string>();
            string path = query.TrimStart('/');
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string pair in path.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                    {
                        args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                    }
                }
                path = path.Substring(0, q);
            }

            Dictionary<string, object> answer = new Dictionary<string, object>();
            string value;
            int score;
            if (method == HttpMethod.POST && path == "me/scores" && args.TryGetValue("score", out value) && int.TryParse(value, out score))
            {
                s_users[0].score = score;
                answer["success"] = true;
            }
            else if (method == HttpMethod.GET && path == AppId + "/scores")
            {
                List<object> data = new List<object>();
                foreach (User u in s_users.Where(u => u.score.HasValue).OrderByDescending(u => u.score.Value))
                {
                    Dictionary<string, object> user = new Dictionary<string, object> { { "id", u.id }, { "name", u.name } };
                    data.Add(new Dictionary<string, object> { { "user", user }, { "score", u.score.Value } });
                }
                answer["data"] = data;
            }
            else if (method == HttpMethod.GET && path == "picture" && args.TryGetValue("ids", out value) && value.Length > 0)
            {
                foreach (string id in value.Split(','))
                {
                    // Made-up addresses: no image lies behind them.
                    Dictionary<string, object> picture = new Dictionary<string, object> { { "url", "https://graph.invalid/" + id + "/picture" } };
                    answer[id] = new Dictionary<string, object> { { "data", picture } };
                }
            }
            else
            {
                return new GraphResult(null, "Unsupported request: " + method + " " + query);
            }
            return new GraphResult(answer, null);
        }
    }

    internal class FacebookGraphRunner : MonoBehaviour
    {
        class Pending
        {
            public int frame;
            public Action answer;
        }

        static FacebookGraphRunner s_runner;
        static readonly List<Pending> s_queue = new List<Pending>();

        public static void Post(Action answer)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("FacebookGraph");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<FacebookGraphRunner>();
            }
            Pending p = new Pending();
            p.frame = Time.frameCount;
            p.answer = answer;
            s_queue.Add(p);
        }

        public static void Clear()
        {
            s_queue.Clear();
        }

        void Update()
        {
            List<Pending> due = s_queue.FindAll(p => p.frame != Time.frameCount);
            s_queue.RemoveAll(p => p.frame != Time.frameCount);
            foreach (Pending p in due)
            {
                p.answer();
            }
        }
    }
}
