namespace SoftMaxPro.PlateLibrary.MicroplateEditorUI
{
    ///<summary>
    /// It is the interface for MicroplateEditor
    ///</summary>
    public interface IMicroplateEditor
    {
        /// <summary>
        /// True when the user chose to delete the plate rather than save it.
        /// </summary>
        bool DeletePlate
        {
            get;
        }
    }
}
