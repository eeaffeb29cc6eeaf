/*
 * Deferred notification: Process invokes the handler captured when it was built.
 */
namespace SoftMaxPro.ReaderFramework.DataEvents
{
  interface IProcessDataEvent
  {
    void Process();
  }
}
