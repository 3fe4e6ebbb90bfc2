// Stand-in for parts of the Facebook SDK the scripts only name: the callback handler interface and
// two namespaces named by using lines.
namespace Facebook.Unity
{
    internal interface IFacebookCallbackHandler
    {
    }
}

namespace Facebook.MiniJSON
{
}

namespace Facebook.Unity.Mobile.IOS
{
}
