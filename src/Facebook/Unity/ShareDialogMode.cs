/*
 * Share dialog display modes, from automatic selection to feed.
 */
namespace Facebook.Unity
{
    /// <summary>
    /// Share dialog modes.
    /// </summary>
    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }
}
