namespace Facebook.Unity
{
        /// <summary>
        /// A facebook delegate, for the common case that the underlying object type is a method
        /// exactly matching the signature of IFacebookResult
        /// </summary>
        /// <returns>Methods to conform to IResult</returns>
        /// <param name="result">The parameter to match for creation</param>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
