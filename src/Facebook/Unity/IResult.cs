/*
 * Common shape of every Facebook call result: an error string, a dictionary form of the result,
 * the raw result text and a cancelled flag.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using Facebook.MiniJSON;

    /// <summary>
    /// Carrier of results for all facebook calls.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets the error.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Keyed view of the returned data, with values typed as object.
        /// </summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the raw result.
        /// </summary>
        string RawResult { get; }

        bool Cancelled { get; }
    }
}
