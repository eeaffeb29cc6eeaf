namespace SoftMaxPro
{
    /// <summary>
    /// Listing of the folders and documents a store holds.
    /// </summary>
    public interface IOpenSaveData2
    {
        /// <summary>
        /// Folders below folder that hold documents of the type ("data", "protocol" or "all").
        /// </summary>
        string[] GetAllFolders(string folder, string type);

        string[] GetAllDocuments(string folder, string type);
    }
}
