using BelleRo.Utilities.Parameters;

namespace Pellalin.Analysis.Logic
{
  /// <summary>
  /// An interface that links UI elements to the Mini-Max parameter model.
  /// </summary>
  public interface IMiniMaxAnalysisStep
  {
    #region -- Properties --

    /// <summary>
    /// Gets the name of the currently selected step.
    /// </summary>
    ValueParameter<string> Name { get; }

    /// <summary>
    /// Gets a value indicating whether this step is displayed in the control.
    /// </summary>
    /// <remarks>
    /// When an analysis step is not present in the analysis workflow, it is rendered as hidden
    /// in the UI.
    /// </remarks>
    ValueParameter<bool> IsPresent { get; }
    #endregion

    #region -- Methods --

    /// <summary>
    /// This method is used to determine the IValidationResponse state of the analysis step.
    /// </summary>
    /// <param name="selectedWavelengthForFind">Wavelength currently selected for Find.</param>
    /// <param name="currentAvailableWavelengths">The input wavelengths currently available.</param>
    /// <returns>
    /// A value where IsValid false indicates a failure and Message describes the reason.
    /// </returns>
    IValidationResponse GetValidationState(double selectedWavelengthForFind, IAnalysisInputParameters currentAvailableWavelengths);
    #endregion
  }
}
