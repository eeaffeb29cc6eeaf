namespace GALRARIX.Workflow.Presentation.Activities
{
    /// <summary>
    /// Represents Selectable Item
    /// </summary>
    public interface ISelectableItem
    {
        /// <summary>
        /// Gets or sets the IsItemSelected
        /// </summary>
        bool IsItemSelected { get; set; }
    }
}
