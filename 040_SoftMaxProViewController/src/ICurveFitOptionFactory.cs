using System;
using System.Collections.Generic;
using DocumentModelWrapper;

namespace SoftMaxPro.ViewController
{
    /// <summary>Factory which constructs CurveFitOptionComboItem objects</summary>
    public interface ICurveFitOptionFactory
    {
        /// <summary>Gets the set of CurveFitOptionItems for the provided FitModel type</summary>
        /// <param name="isGlobalFit">Indicates whether the fit uses a Global Analysis.</param>
        /// <returns>Returns a set of CurveFitOptionItem for the type provided</returns>
        IEnumerable<CurveFitOptionComboItem> GetOptions(bool isGlobalFit);

        /// <summary>The overview option displayed along with Multiple Curve Fits</summary>
        /// <returns>Returns a set of CurveFitOptionItem for the Overview item</returns>
        CurveFitOptionComboItem GetMultipleCurveFitOption();

        /// <summary>CurveFitOption item for the model</summary>
        /// <param name="model">FitModel used to give a correct CurveFitOptionItem</param>
        /// <param name="category">Option category use to indicated the Type of curve</param>
        /// <returns>Correct CurveFitOptionItem for the FitModel </returns>
        CurveFitOptionComboItem GetOption(FitModel model, string category = null);

        /// <summary>Clears the existing formula function items.</summary>
        void ClearFormulaFunctionItems();

        /// <summary>Adds the formula function item.</summary>
        /// <param name="functionName">Name of the function.</param>
        void AddFormulaFunctionItem(string functionName);

        /// <summary>Sorts the formula function items by name.</summary>
        void SortFormulaFunctionItems();
    }
}
