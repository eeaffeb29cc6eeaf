namespace SoftMaxPro.MembraneReadLibrary
{
    /// <summary>
    /// provides access to the plate- and experiment path of the WKFile
    /// </summary>
    public interface IDataPathInfo
    {
        string GetPlatePath();
        string GetExperimentPath();
    }
}
