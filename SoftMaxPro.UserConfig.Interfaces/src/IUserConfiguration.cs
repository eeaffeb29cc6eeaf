namespace SoftMaxPro.UserConfig.Interfaces
{
    /// <summary>
    /// Reads and writes the user's application settings.
    /// </summary>
    public interface IUserConfiguration
    {
        /// <summary>
        /// The stored value of key, or oldValue when the key is absent.
        /// </summary>
        string GetAppSetting(string key, string oldValue);

        void AddOrUpdateAppSetting(string key, string value);
    }
}
