namespace AcquisitionPlanLib
{
    /// <summary>
    /// Class to use if you want to add a sepparate category in the the Tool box.
    /// <example>
    /// Example.Mobility.dll creates a <see cref="IItemCategory"/> and adds the <see cref="AddCategory"/> and add
    /// items that will be used by the UI to be inserted with the help of the <see cref="ToolBoxItems"/> returns by
    /// GetAvailableActions from <see cref="IAcquisitionPlanContainer"/>
    /// </example>
    /// </summary>
    public interface IItemCategory
    {
        /// <summary>
        /// Returns the native name of the category
        /// </summary>
        /// <example>Example</example>
        string Name { get; }

        /// <summary>
        /// Returns the UI dispalyable name to be viewed in the UI
        /// </summary>
        /// <example>Example extended custom category</example>
        string DisplayName { get; }

        /// <summary>
        /// Returns the description that can be viewed in the tool box UI when hovering
        /// </summary>
        /// <example>This is the Example Mobility category. It holds all types of examples you can create for the Example Mobility Assay</example>
        string Description { get; }
    }
}
