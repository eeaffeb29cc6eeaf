#region Using Directives
using System;

#endregion

namespace GALRARIX.Controls.ProgressDialogControl
{
  /// <summary>
  /// Define a delegate that will be called when there is a error while running the target method.
  /// </summary>
  /// <param name="exception">Exception that occured while running the target method asynchronously.</param>
  public delegate void ProgressDialogError(Exception exception);
}
