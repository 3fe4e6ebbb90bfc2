namespace Facebook.Unity
{
    using Facebook.Unity.Mobile.Android;
    using Facebook.Unity.Mobile.IOS;

    /// <summary>
    /// Result of an access token refresh.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        AccessToken AccessToken { get; }
    }
}
