using System.Windows.Media;
using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// The regions drawn over one image: their drawing, the size of the image they lie on, and
	/// creating, finding, colouring and deleting them by index.
	/// </summary>
	public interface IRegionManager
	{
		DrawingImage RegionDrawing { get; }

		int SourcePixelsWidth { get; }

		int SourcePixelsHeight { get; }

		double Zoom { get; set; }

		int CreateEllipseRegion(double centerX, double centerY, double radiusX, double radiusY);

		int ConvertObjectToRegion(ObjectSegmentation objectSegmentation);

		void SetRegionId(int regionIndex, int suppliedId);

		int GetIndexFromId(int id);

		void SetRegionColors(int regionIndex, Color selectedColor, Color unselectedColor, Color highlightColor, RegionFill regionFill, Color fillColor);

		void DeleteRegionByIndex(int regionIndex);
	}
}
