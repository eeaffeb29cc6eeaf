using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using SoftMaxPro.Constants;
using DocumentModelWrapper;
using SoftMaxPro.FormulaEditor.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>Control for x-Axis and y-Axis</summary>
    public interface IAxisVm : INotifyPropertyChanged
    {
        /// <summary>Gets or sets the axis combo list</summary>
        ObservableCollection<Object> AxisComboList { get; set; }

        /// <summary>Gets or sets axis error combo box content list</summary>
        ObservableCollection<Object> AxisErrorComboList { get; set; }

        /// <summary>Gets or sets the selected axis value</summary>
        Object SelectedValue { get; set; }

        /// <summary>Gets or sets the selected error axis value</summary>
        Object SelectedErrorValue { get; set; }

        /// <summary>Gets or sets a value indicating whether Y Error is enabled</summary>
        bool IsYErrorEnabled { get; set; }

        /// <summary>Gets or sets a value indicating whether Custom Formula is enable </summary>
        bool IsCustomFormula { get; set; }

        /// <summary>Gets or sets the axis data source</summary>
        GraphAxisDataSource DataSource { get; set; }

        /// <summary>Gets or sets the axis error data source</summary>
        GraphAxisDataSource ErrorDataSource { get; set; }

        /// <summary>Gets or sets the custom formula</summary>
        string CustomFormula { get; set; }

        /// <summary>Gets the axis label depending upon its data source</summary>
        String AxisLabel { get; }
        /// <summary>Gets an error message</summary>
        String Error { get; }
        /// <summary>Resets the selected Value</summary>
        void ResetSelectedValue();
        /// <summary>Edits the custom formula</summary>
        /// <param name="graphSection">Parent graph</param>
        /// <exception cref="ArgumentNullException"><paramref name="graphSection"/> is null</exception>
        /// <returns>The current formula.</returns>
        FormulaEditorViewModel EditCustomFormula(IReferable graphSection);

        /// <summary>Accepts the changes done to the formula in the editor.</summary>
        /// <param name="formulaEditorViewModel">Formula Editor to read the updated formula from</param>
        /// <exception cref="ArgumentNullException"><paramref name="formulaEditorViewModel"/> is null</exception>
        void CommitCustomFormula(FormulaEditorViewModel formulaEditorViewModel);

        /// <summary>Sets the axis data source details to underlying GraphSectionVM, which in turn sets the values to underlying Graph doc models.</summary>
        /// <exception cref="InvalidOperationException">AxisComboList, IsCustomFormula or CustomFormula should have valid values</exception>
        void SetAxisDataSourceToModelObjects();
        /// <summary>
        /// This method sets the error axis data source to graph doc model
        /// </summary>
        void SetAxisErrorDataSourceToModelObjects();

        /// <summary>
        /// Indexer for name string <paramref name="columnName"/>. Used by Formula editor for validating "Name" entered by user.
        /// </summary>
        /// <param name="columnName">column name. Should be set to "Name".</param>
        /// <returns>Localized string, which is used by formula editor application to display error messages.</returns>
        String this[String columnName] { get; }

        /// <summary>Gets the foreground brush of Custom Formula Text Box which takes "Red" Brush if model.Error has a non blank value.</summary>
        /// <returns>Foreground brush for the formula textbox.</returns>
        Brush CustomFormulaTextBoxForegroundBrush { get; }
    }
}
