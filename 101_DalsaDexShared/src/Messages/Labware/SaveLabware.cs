/*
 * Sealed request carrying a labware model and a save behavior, both get-only and set once by the
 * constructor.
 */
using System;
using DalsaDex.Shared.Models;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class SaveLabware
	{
		public LabwareModel Labware { get; }

	    public SaveBehaviors SaveBehavior { get; }

		/// <summary>
		/// A null labware throws ArgumentNullException; saveBehavior is UpdateOrCreateNew when
		/// omitted.
		/// </summary>
		public SaveLabware(LabwareModel labware, SaveBehaviors saveBehavior = SaveBehaviors.UpdateOrCreateNew)
		{
			if (labware == null)
			{
				throw new ArgumentNullException("labware");
			}
			Labware = labware;
            this.SaveBehavior = saveBehavior;
		}
	}
}
