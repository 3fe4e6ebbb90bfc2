namespace Facebook.Unity
{
    using Facebook.Unity.Mobile.Android;
    using Facebook.Unity.Mobile.IOS;

    /// <summary>
    /// Result of attempting to create a group.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the group id.
        /// </summary>
        string GroupId { get; }
    }
}
