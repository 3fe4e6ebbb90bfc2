namespace Facebook.Unity
{
    /// <summary>
    /// Http methods.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Activates a "GET" request.
        /// </summary>
        GET,

        /// <summary>
        /// Activates a "POST" request.
        /// </summary>
        POST,

        /// <summary>
        /// Activates a "DELETE" request.
        /// </summary>
        DELETE
    }
}
