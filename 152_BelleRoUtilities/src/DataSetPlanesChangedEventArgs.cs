using System;
using System.Collections.ObjectModel;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Occurs when the base dataset in the workspace has a change to its planes.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
	 "Microsoft.Naming",
	 "CA1702:CompoundWordsShouldBeCasedCorrectly",
	 MessageId = "Dataset")]
	[System.CLSCompliant(true)]
	public class DatasetPlanesChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// The parameterless form is the reset event and has an empty, never null, location
		/// collection.
		/// </summary>
		public DatasetPlanesChangedEventArgs()
		{
			this.IsResetEvent = true;
			this.NewPlaneLocations = new Collection<SinglePlaneLocation>();
		}

		/// <summary>
		/// Initializes a new instance of the DatasetPlanesChangedEventArgs class.
		/// </summary>
		/// <param name="newPlaneLocations">
		/// The new planes that have been added to the data set.
		/// </param>
		/// <param name="isStagePoint">
		/// True indicates that the information is for a new Stage Point.
		/// False indicates that the planes are added to the current Stage Point.
		/// </param>
		public DatasetPlanesChangedEventArgs(Collection<SinglePlaneLocation> newPlaneLocations, bool isStagePoint)
		{
			// Neither IsReplaceEvent nor IsResetEvent is set, so this form means planes were
			// added.
			this.IsStagePoint = isStagePoint;
			this.NewPlaneLocations = newPlaneLocations;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DatasetPlanesChangedEventArgs" /> class.
		/// </summary>
		/// <param name="replacedLocations">The planes that were replaced</param>
		public DatasetPlanesChangedEventArgs(Collection<SinglePlaneLocation> replacedLocations)
		{
			// The replaced planes are exposed through NewPlaneLocations; only IsReplaceEvent tells
			// them apart from added planes.
			this.IsReplaceEvent = true;
			this.NewPlaneLocations = replacedLocations;
		}

		/// <summary>
		/// Gets the new plane locations.
		/// </summary>
		/// <value>The new plane locations.</value>
		public Collection<SinglePlaneLocation> NewPlaneLocations { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is stage point based event.
		/// </summary>
		/// <value>
		///     <c>true</c> if new plane locations have different stage points; otherwise, <c>false</c>.
		/// </value>
		public bool IsStagePoint { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is replace event.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is replace event; otherwise, <c>false</c>.
		/// </value>
		public bool IsReplaceEvent { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is a reset event.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is a reset event; otherwise, <c>false</c>.
		/// </value>
		public bool IsResetEvent { get; private set; }
	}
}
