/*
 * Declares a named device parameter that also gets its value and change notification from its base
 * interfaces. Modifiability, visibility and availability are methods rather than properties, and
 * the attributes silence that design rule. A parameter can write itself to XML and may be a
 * function invoked through RunFunction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Globals;

namespace BelleRo.Hardware
{
	public interface IDeviceParameter : IValue, INotifyValuePropertyChanged
	{
		string Name { get; }
		string DisplayName { get; }
		string Description { get; }

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		bool GetIsModifiable();
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		bool GetIsVisible();
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		bool GetIsAvailable();

		DeviceParameterPollingMode PollingMode { get;}
		void ToXml(XmlWriter xmlWriter);

		bool IsForInternalUseOnly { get; }
		bool IsFunction { get; }
		void RunFunction();
	}
}
