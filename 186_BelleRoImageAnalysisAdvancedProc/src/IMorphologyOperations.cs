/*
 * Declares grey-level morphology from a source buffer to a destination buffer, each passed as
 * pixel pointer, width, height and depth. Ten of the nineteen methods take an nSize and nShape
 * pair; the compound ones add bReconstruction and sometimes bSequential. The
 * System.Collections.Generic import exists for the List out parameters of FindLaserSpotCentroids.
 */
using System.Collections.Generic;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// Grey-level morphology operations on pixel buffers. Each method returns true when the
	/// operation succeeded.
	/// </summary>
	public interface IMorphologyOperations
	{
		/// <summary>
		/// Dilate and Erode take only the nSize and nShape pair, with no extra flags.
		/// </summary>
		unsafe bool Dilate(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape);

		unsafe bool Erode(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape);

		/// <summary>
		/// Close and Open add bReconstruction to the nSize and nShape pair, as TopHat and BottomHat
		/// do further down.
		/// </summary>
		unsafe bool Close(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bReconstruction);

		unsafe bool Open(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bReconstruction);

		/// <summary>
		/// CloseOpen and OpenClose carry both bSequential and bReconstruction. They differ only in
		/// name and in the order that name gives the two steps.
		/// </summary>
		unsafe bool CloseOpen(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bSequential, bool bReconstruction);

		unsafe bool OpenClose(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bSequential, bool bReconstruction);

		/// <summary>
		/// CenterFilter has exactly the same parameter list as CloseOpen and OpenClose, so an
		/// implementer can route all three through shared code.
		/// </summary>
		unsafe bool CenterFilter(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bSequential, bool bReconstruction);

		/// <summary>
		/// Invert takes no size, shape or flag, only the two buffer descriptions.
		/// </summary>
		unsafe bool Invert(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth);

		/// <summary>
		/// Gradient takes nSize and nShape but, unlike TopHat and BottomHat, no reconstruction
		/// flag.
		/// </summary>
		unsafe bool Gradient(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape);

		unsafe bool TopHat(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bReconstruction);

		unsafe bool BottomHat(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nSize, int nShape, bool bReconstruction);

		/// <summary>
		/// RegionalMax and RegionalMin, like Invert and DistanceXform, take no parameters beyond
		/// the two buffers.
		/// </summary>
		unsafe bool RegionalMax(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth);

		unsafe bool RegionalMin(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth);

		/// <summary>
		/// HDome and HBasin take a single integer nThreshold instead of a size and shape.
		/// </summary>
		unsafe bool HDome(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nThreshold);

		unsafe bool HBasin(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, int nThreshold);

		unsafe bool DistanceXform(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth);

		/// <summary>
		/// BorderObjects and Holes each take two flags: bDetect, plus bBrightObjects or
		/// bBrightHoles respectively.
		/// </summary>
		unsafe bool BorderObjects(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, bool bDetect, bool bBrightObjects);

		unsafe bool Holes(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, bool bDetect, bool bBrightHoles);

		/// <summary>
		/// The three out lists must be assigned on every return path of an implementation,
		/// including failure, because C# requires out parameters to be set before returning.
		/// </summary>
		unsafe bool FindLaserSpotCentroids(void* srcPixels, int srcWidth, int srcHeight, int srcDepth, void* destPixels,
			int destWidth, int destHeight, int destDepth, out List<double> centroidsX, out List<double> centroidsY, out List<int> areas);
	}

} // End namespace
