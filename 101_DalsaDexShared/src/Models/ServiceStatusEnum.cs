/*
 * Gives service status as off or on. Off is zero and so is the default.
 */
namespace DalsaDex.Shared.Models
{
  public enum ServiceStatusEnum
  {
    off,
    on
  }
}
