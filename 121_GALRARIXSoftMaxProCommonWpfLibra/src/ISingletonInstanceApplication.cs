/*
 * Declares an application Guid getter and a flag about showing a message box.
 */
using System;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
  public interface ISingletonInstanceApplication 
  {
    Guid GetApplicationGuid();
    bool ShowMessageBoxOnAnotherInstanceOpen { get; }
  }
}
