/*
 * Holds movable formula names and their view models as two separate settable collections, with one
 * call to clear the clipboard.
 */
namespace SoftMaxPro.ViewController
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  /// <summary>
  /// Clipboard for movable formula objects.
  /// </summary>
  public interface IMovableObjectClipboard
  {
    Collection<string> MovableFormulaNameCollection { get; set; }

    List<ViewModel.MovableFormulaViewModel> MovableFormulaViewModelCollection { get; set; }

    void ClearClipboard();
  }
}
