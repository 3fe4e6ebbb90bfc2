/*
 * Narrow wrapper over Android static Java calls, exposed as an interface so tests can supply their
 * own implementation.
 */
using Facebook.Unity.Mobile.Android;

namespace Facebook.Unity.Mobile.Android
{
    /// <summary>
    /// Android java class wrapper. 
    /// Little regret it exists like this, but it's a necessary evil for unit testing.
    /// </summary>
    internal interface IAndroidJavaClass
    {
        void CallStatic(string methodName, params object[] args);
        /// <summary>
        /// Returns a typed result and passes no arguments.
        /// </summary>
        T CallStatic<T>(string methodName);
    }
}
