/*
 * Declares a callback type that receives a dependent item and its subject item, both of type T.
 */
namespace BelleRo.Utilities.Parameters
{
  internal delegate void DependencyManagerCallback<in T>(T dependentItem, T subjectItem);
}
