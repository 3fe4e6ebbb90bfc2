namespace Facebook.Unity
{
    /// <summary>
    /// Facebook unity platform.
    /// </summary>
    public enum FacebookUnityPlatform
    {
        /// <summary>
        /// The unknown platform.
        /// </summary>
        Unknown,

        /// <summary>
        /// The android platform.
        /// </summary>
        Android,

        /// <summary>
        /// The IOS platform.
        /// </summary>
        IOS,

        /// <summary>
        /// The web gl platform.
        /// </summary>
        WebGL,

        /// <summary>
        /// The web player platform.
        /// </summary>
        WebPlayer
    }
}
