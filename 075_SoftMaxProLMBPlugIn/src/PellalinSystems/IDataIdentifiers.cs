
/*
 * Supplies the folder name prefixes for result sets and image sets.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IDataIdentifiers
    {
        string ResultSetFolderPrefix { get; }

        string ImageSetFolderPrefix { get; }
    }
}
