namespace SoftMaxPro.ViewController
{
  using System;
  using SoftMaxPro.Services;

  /// <summary>
  /// Result from a
  /// create new document operation.
  /// </summary>
  internal interface IDocumentGeneratorResult
  {
    /// <summary>
    /// Gets the last exception.
    /// </summary>
    /// <value>The exception.</value>
    Exception Exception { get; }

    /// <summary>
    /// Gets or sets the result.
    /// </summary>
    /// <value>The result.</value>
    FileOperationResult Result { get; set; }

    /// <summary>
    /// Gets a
    /// value indicating if there has been an error.
    /// </summary>
    bool HasError { get; }

    /// <summary>
    /// Gets the new document.
    /// </summary>
    /// <value>The new document.</value>
    Document NewDocument { get; }

    /// <summary>
    /// Gets the document service that generated the result.
    /// </summary>
    /// <value>The document services.</value>
    IDocumentServices DocumentServices { get; }
  }
}
