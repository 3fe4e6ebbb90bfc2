/*
 * Open Graph action types used when sharing.
 */
namespace Facebook.Unity
{
    /// <summary>
    /// An action type for opengraph shares.
    /// </summary>
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
