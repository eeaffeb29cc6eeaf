using System.Collections.Generic;

namespace SoftMaxPro.ViewController
{
    /// <summary>Factory which constructs various AxisTypes</summary>
    public interface IAxisTypeFactory
    {
        /// <summary>Returns the default AxisDetails object</summary>
        /// <returns>Default AxisDetails object</returns>
        IAxisDetails GetDefaultAxisDetails();

        /// <summary>Gets the list of valid axis types</summary>
        /// <returns>The list of valid axis types</returns>
        IEnumerable<IAxisType> GetAxisTypes();

        /// <summary>The axis to use if none were provided</summary>
        /// <returns>The axis to use if one was not given by the instrument </returns>
        IAxisType GetDefaultAxisType();

        /// <summary>
        /// Looks up an axis type by its Name.
        /// </summary>
        IAxisType GetAxisType(string axisTypeName);
    }
}
