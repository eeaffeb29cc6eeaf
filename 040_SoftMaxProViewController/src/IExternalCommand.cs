namespace SoftMaxPro.ViewController
{
  using SoftMaxPro.ReaderInterface.ExternalDataSupport;

  /// <summary>
  /// External reader operation that can be executed as a command.
  /// </summary>
  public interface IExternalCommand : IExternalOperation
  {
    /// <summary>
    /// Runs the operation. Call it only when CanExecute returns true.
    /// </summary>
    void Execute();

    bool CanExecute();
  }
}
