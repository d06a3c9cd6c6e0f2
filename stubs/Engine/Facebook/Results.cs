// Stand-in for the Facebook SDK's result interfaces (IResult, ILoginResult, IGraphResult,
// IAppRequestResult) and the one class that carries them: the raw JSON answer and the error, if
// any.
namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>The error message; null on success.</summary>
        string Error { get; }

        /// <summary>The answer as JSON text.</summary>
        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public FacebookResult(string rawResult)
        {
            RawResult = rawResult;
        }

        public string Error { get; set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; }
    }
}
