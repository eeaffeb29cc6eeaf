using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// Method that gets the current regions that should be pulsed.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Design", @"CA1021:AvoidOutParameters", MessageId = @"0#")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Design", @"CA1021:AvoidOutParameters", MessageId = @"2#")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage(@"Microsoft.Design", @"CA1021:AvoidOutParameters", MessageId = @"1#")]
	public delegate void GetPulseRegionsCallback(out FrapCameraInfo frapCameraInfo, out IList<Collection<Point>> polygonPoints, out IList<Collection<Point>> polylinePoints);
}
