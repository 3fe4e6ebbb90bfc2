/*
 * Internal result contract that adds a callback identifier to IResult.
 */
namespace Facebook.Unity
{
    /// <summary>
    /// Contructed by facebook not by user.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; } 
    }
}
