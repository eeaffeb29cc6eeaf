/*
 * Delegate giving a bool verdict on a method name, with its sender.
 */
namespace Apex.Extensibility.Device {
   public delegate bool ValidatingMethodNameHandler(object sender, string methodName);
}
