namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Result of deferred app link fetch.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the Url.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Gets the TargetUrl.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the Ref.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Gets the Extras.
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }
}
