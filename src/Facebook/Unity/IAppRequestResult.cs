namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Result of app request post attempt.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request ID.
        /// </summary>
        string RequestID { get; }

        /// <summary>
        /// Gets the tos.
        /// </summary>
        IEnumerable<string> To { get; }
    }
}
