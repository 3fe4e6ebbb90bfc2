namespace Facebook.Unity
{
    /// <summary>
    /// A facebook delegate for the init callback
    /// </summary>
    public delegate void InitDelegate();
}
