/*
 * Background work delegate: gets a percent-progress callback and an argument, returns a string.
 */
namespace Nordanix.Controls {
   
   public delegate string BackgroundTaskHandler(IBackgroundTaskCallback callback, object args);
   public interface IBackgroundTaskCallback { 
      void ReportProgress(int percentProgress);
   }
}
