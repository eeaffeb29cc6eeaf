namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// The file-based and database open/save plug-ins; AutoSelect is the one in use.
    /// </summary>
    public interface IOpenSaveDialogs
    {
        IOpenSaveData Filebased { get; }

        IOpenSaveData Database { get; }

        IOpenSaveData AutoSelect { get; }

        bool IsDatabaseSelected { get; }

        void SetGxPMode(bool isGxP);
    }
}
