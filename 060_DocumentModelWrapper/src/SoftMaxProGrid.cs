// ISampleContainer.cs imports these namespaces of the grid library but uses none of its types.
namespace SoftMaxProGrid.Calculations
{
}
