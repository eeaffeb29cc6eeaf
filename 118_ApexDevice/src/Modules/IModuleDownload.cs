/*
 * Validates a download source, runs it over direct communication and raises progress events.
 */
using System;

using Apex.Extensibility.Interfaces;

namespace Apex.Device.Modules
{
   public interface IModuleDownload
   {
      bool IsSourceValid { get; }
      void Execute(IDirectCommunication communication);

      event EventHandler<DownloadInProgressArgs>  DownloadInProgress;
   }
}
