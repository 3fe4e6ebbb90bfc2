namespace Facebook.Unity
{
    /// <summary>
    /// Result of a login attempt.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        AccessToken AccessToken { get; }
    }
}
