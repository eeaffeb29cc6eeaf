namespace Pellalin.Analysis.Logic
{
/// <summary>
/// An interface to hold information about any potential validation failures
/// with a given analysis step.
/// </summary>
public interface IValidationResponse
  {
    /// <summary>
    /// Gets a value indicting whether validation was successful.
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// Gets the failure reason, in the case that validation failed.
    /// </summary>
    string Message { get; }

    /// <summary>
    /// Gets a more descriptive explanation why a validation check failed.
    /// </summary>
    string ToolTip { get; }
  }
}
