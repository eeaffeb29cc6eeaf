using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// inteface for the Toolbox. Holds info about all the categories and their steps.
    /// example on how to use it is in the concrete object <see cref="ToolBoxItems"/>
    /// </summary>
    public interface IToolBoxItems
    {
        /// <summary>
        /// Categories in the toolbox; GetItems takes a category Name.
        /// </summary>
        IEnumerable<IItemCategory> ToolBoxCategories { get; }
        IEnumerable<IAcquisitionPlanElement> GetItems(string categoryName);
    }
}
