// Stand-in for the Facebook SDK's result interfaces (IResult, ILoginResult, IGraphResult,
// IAppRequestResult) and the one class that carries them: the raw JSON answer, its parsed
// dictionary, and the error, if any.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>The error message; null on success.</summary>
        string Error { get; }

        /// <summary>RawResult parsed into dictionaries, lists, strings, longs, doubles and bools.</summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>The answer as JSON text.</summary>
        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public FacebookResult(string rawResult)
        {
            RawResult = rawResult;
            ResultDictionary = Json.Deserialize(rawResult) as Dictionary<string, object>;
        }

        public string Error { get; set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; set; }

        public AccessToken AccessToken { get; set; }

        public string RequestID { get; set; }

        public IEnumerable<string> To { get; set; }
    }
}
