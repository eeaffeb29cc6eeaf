/*
 * Sealed reply with collections of labware types, labware models and materials, settable only
 * inside the class.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Messages.Labware
{
	[Serializable]
	public sealed class GetLabwareResult
	{
		public ICollection<LabwareType> Types { get; private set; }

		public ICollection<LabwareModel> Labwares { get; private set; }

		public ICollection<Material> Materials { get; private set; }

		/// <summary>
		/// Leaves all three collections null; only the three-argument constructor guarantees
		/// non-null values.
		/// </summary>
		public GetLabwareResult()
		{
		}

		public GetLabwareResult(ICollection<LabwareType> types, ICollection<LabwareModel> labwares, ICollection<Material> materials)
		{
			// Arguments are checked in order, so if types and labwares are both null, the
			// exception names types.
			if (types == null)
			{
				throw new ArgumentNullException("types");
			}
			if (labwares == null)
			{
				throw new ArgumentNullException("labwares");
			}
			if (materials == null)
			{
				throw new ArgumentNullException("materials");
			}
			Types = types;
			Labwares = labwares;
			Materials = materials;
		}
	}
}
