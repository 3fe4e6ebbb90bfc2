// Stand-in for the Facebook SDK's result objects: the error, the answer as dictionaries and lists,
// and its JSON text.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public abstract class ResultBase : IResult
    {
        internal ResultBase(Dictionary<string, object> answer, string error)
        {
            Error = error;
            ResultDictionary = answer ?? new Dictionary<string, object> { { "error", error } };
            RawResult = JsonSerializer.Serialize(ResultDictionary);
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }

        public bool Cancelled
        {
            // Always false here, unlike the Facebook SDK, where it is true when the user cancels a
            // dialog such as login.
            get { return false; }
        }
    }

    public class LoginResult : ResultBase, ILoginResult
    {
        internal LoginResult(AccessToken token, Dictionary<string, object> answer, string error) : base(answer, error)
        {
            AccessToken = token;
        }

        public AccessToken AccessToken { get; private set; }
    }

    public class GraphResult : ResultBase, IGraphResult
    {
        internal GraphResult(Dictionary<string, object> answer, string error) : base(answer, error)
        {
        }

        // Answers are JSON objects, never top-level arrays or images.
        public IList<object> ResultList
        {
            get { return null; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }
    }
}
