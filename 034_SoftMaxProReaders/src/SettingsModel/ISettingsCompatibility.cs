namespace SoftMaxPro.Readers.SettingsModel
{
   /// <summary>
    /// This interface allows setting objects to say whether or not they are compatible with the object argument, which 
    /// is expected to be another settings object of the same type. Settings editors like the Reader MethodEditor will
    /// care about compatibility in determing 
    /// </summary>
    public interface ISettingsCompatibility
    {
        /// <summary>
        /// Indicates whether the current settings object is compatible with the 'inSettings' object.  If CopyFrom is called afterwards
        /// it should succeed.  If CopyFrom is called without calling this function, it is possible that it will throw an exception.
        /// </summary>
        /// <param name="inSettings">a settings object of the same type as the current settings object being tested</param>
        /// <returns>true if the settings objects are compatible, false if not.</returns>
        bool IsCompatibleWith(object inSettings);

        /// <summary>
        /// This function should copy 'inSettings' to the current object.
        /// </summary>
        /// <param name="inSettings">a settings object to copy which should be compatible with the current settings object</param>
        /// <exception cref="System.Exception">implementations should throw an exception if the provided 
        /// inSettings object isn't the right type.</exception>
        void CopyFrom(object inSettings);
    }
}
