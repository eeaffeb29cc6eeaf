/*
 * Delegates that ask whether an ID may change and report new and old IDs.
 */
namespace Apex.Device.Filters
{
   public delegate bool IDCanChangeEventHandler(int newId);

   public delegate void IDChangedEventHandler(int newId, int oldId);

}
