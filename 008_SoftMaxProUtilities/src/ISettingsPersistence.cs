namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Saves and loads the application configuration (SoftMaxProExe.config).
    /// </summary>
    public interface ISettingsPersistence
    {
        bool SerializeConfiguration(SerializableSmpConfiguration serializableConfiguration);

        bool DeserializeConfiguration(out SerializableSmpConfiguration deserializedConfiguration);
    }
}
