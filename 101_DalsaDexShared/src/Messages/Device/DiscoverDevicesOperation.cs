/*
 * Lists three device discovery operations: Add, Delete and ClearFirst.
 */
namespace DalsaDex.Shared.Messages.Device
{
  public enum DiscoverDevicesOperation
  {
    Add,
    Delete,
    ClearFirst
  }
}
