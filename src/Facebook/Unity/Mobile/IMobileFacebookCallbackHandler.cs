/*
 * Mobile callback handler contract that adds three completion callbacks, each receiving a string
 * message.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnRefreshCurrentAccessTokenComplete(string message);
        void OnFetchDeferredAppLinkComplete(string message);
        void OnAppInviteComplete(string message);
    }
}
