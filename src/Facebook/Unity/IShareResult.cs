namespace Facebook.Unity
{
    using Facebook.Unity.Mobile.Android;
    using Facebook.Unity.Mobile.IOS;

    /// <summary>
    /// Result of a share dialog.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the postId.
        /// </summary>
        string PostId { get; }
    }
}
