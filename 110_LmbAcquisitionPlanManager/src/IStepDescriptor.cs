/*
 * Describes a step for display: its icon name, name, tooltip and summary text.
 */
namespace LmbAcquisitionPlanManager
{
    public interface IStepDescriptor
	{
		string IconName { get; }
		string Name { get; }
		string Tooltip { get; }
		string Summary { get; }
	}
}
