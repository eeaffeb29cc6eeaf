/*
 * Bundles what an automatic region search needs: a point, a plane, a callback and a dark-objects
 * flag. Both constructors hand off to _Initialize, and the three-argument one passes false for the
 * flag.
 */
using System.Windows;

using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{
	public class AutoFindRegionArguments
	{
		public IPlane Plane { get; set; }
		public Point Position { get; set; }
		public CreateAutoRegionCallback CreateAutoRegionCallback { get; set; }

		//Default to find particles
		public bool FindDarkObjects { get; set; }

		public AutoFindRegionArguments(Point position, IPlane plane, CreateAutoRegionCallback handleCreateAutoRegion)
		{
			_Initialize(position, plane, false, handleCreateAutoRegion);
		}

		public AutoFindRegionArguments(Point position, IPlane plane, bool findDarkObjects, CreateAutoRegionCallback handleCreateAutoRegion)
		{
			_Initialize(position, plane, findDarkObjects, handleCreateAutoRegion);
		}

		/// <summary>
		/// Shared by both constructors so each property is assigned in one place.
		/// </summary>
		void _Initialize(Point position, IPlane plane, bool findDarkObjects, CreateAutoRegionCallback handleCreateAutoRegion)
		{
			Plane = plane;
			Position = position;
			CreateAutoRegionCallback = handleCreateAutoRegion;
			FindDarkObjects = findDarkObjects;
		}

	}
}
