namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
/// <summary>
/// Class containing assembly assessable application version properties.  These properties are used to uniquely 
/// identify this build of the application.
/// </summary>
internal class ApplicationInformation
{
    /// <summary>
    /// Constants defined for each of the following assembly level attributes.
    /// </summary>
    public const string BuildNumber = "217054";

    /// <summary>
    /// Prevent instantiation as all members of this class are static
    /// </summary>
    private ApplicationInformation()
    {
    }

}

}
