/*
 * Pairs a source that exposes a layout with a listener that is told when a layout changes.
 */
using Apex.Extensibility.Interfaces; 

namespace Apex.Extensibility.Layouts
{
	public interface ILayoutConsumer
	{
		void OnLayoutChanged(ILayout lyt);
	}

	public interface ILayoutProvider
	{
		ILayout Layout { get;}
	}
}
