namespace Gimli.JsonObjects.Resources
{
    /// <summary>
    /// Looks up display strings in the part's resources.
    /// </summary>
    public static class GetResource
    {
        /// <summary>
        /// Returns the string stored under <paramref name="key"/>, or the key itself when the
        /// resources hold none.
        /// </summary>
        public static string GetString(string key)
        {
            return Properties.Resources.ResourceManager.GetString(key) ?? key;
        }
    }
}
