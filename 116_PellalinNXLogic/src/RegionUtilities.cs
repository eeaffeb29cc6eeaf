namespace Pellalin.NX.Logic
{
	#region Using Statements
	
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	
	using Pellalin.Transforms;
	
	#endregion

	#region RegionUtilities Definition

	/// <summary>
	/// Provides utility functions for working with regions of interest (ROI).
	/// </summary>
	public static class RegionUtilities
	{
		/// <summary>
		/// Given an roi in the well that is not necessarily in the site(s), returns the ROI in site 
		/// coordinates.
		/// </summary>
		/// <param name="region">An roi defined in terms of the well dataset, that is, in renoised coordinates
		/// with the origin at the top left corner of the well.</param>
		/// <param name="xSiteCount">The numbers of sites in the x direction.</param>
		/// <param name="ySiteCount">The numbers of sites in the y direction.</param>
		/// <param name="siteWidth">The pixel width of a site.</param>
		/// <param name="siteHeight">The pixel height of a site.</param>
		/// <returns>A list of SiteRoi corresponding to the given ROI.  Sites not included in the original
		/// ROI will not be included in the returned list.</returns>
		public static IList<SiteRoi> WellRoiToSiteRoi(
			Rect region, int xSiteCount, int ySiteCount,  int siteWidth, int siteHeight)
		{
			// Sites are visited column by column, x outer, so results come out in that order.
			var returnList = new List<SiteRoi>();

			// Clips the region to the full well extent first. Example: 2 x 2 sites of 100 px give
			// a 200 x 200 bound.
			region.Intersect(new Rect(0, 0, xSiteCount * siteWidth, ySiteCount * siteHeight));
			for (int x = 0; x < xSiteCount; x++)
			{
				for (int y = 0; y < ySiteCount; y++)
				{
					// Coordinates of the site origin in the well coordinate system.
					int siteX = x * siteWidth;
					int siteY = y * siteHeight;

					var siteRect = new Rect(siteX, siteY, siteWidth, siteHeight);
					// Rect.Intersect yields Rect.Empty when nothing overlaps, and touching edges
					// give zero width or height, so the check below skips both.
					siteRect.Intersect(region);

					// If the width and height are greater than 0 that means at least part of the 
					// region is in this site, so we create an ROI for this site.
					if (siteRect.Width > 0 && siteRect.Height > 0)
					{
						// Fractional coordinates are truncated toward zero by the int casts.
						var roi = new SiteRoi(
							(int) (siteRect.X - siteX), (int) (siteRect.Y - siteY),
							(int) siteRect.Width, (int) siteRect.Height, x, y);

						returnList.Add(roi);
					}
				}
			}

			// Callers always receive at least one element; a region outside every site gives a
			// single zero-sized ROI at site (0,0).
			if (returnList.Count == 0)
			{
				returnList.Add(new SiteRoi(0, 0, 0, 0, 0, 0));
			}

			return returnList;
		}

		/// <summary>
		/// Given a collection of site based ROIs returns an ROI spanning all the sites.
		/// </summary>
		/// <param name="roiList">A collection of ROIs in site based coordinates.</param>
		/// <param name="width">The width of the sites in the roiList.</param>
		/// <param name="height">The height of the sites in the roiList.</param>
		/// <returns>An ROI larger or equal to the union of all the ROIs in the roiList.</returns>
		public static Rect SiteRoiToWellRoi(IEnumerable<SiteRoi> roiList, int width, int height)
		{
			// Deferred query: it is re-evaluated by Count and by each Min or Max below.
			var nonEmptyRoi = roiList.Where(r => !r.IsEmpty);

			if (nonEmptyRoi.Count() == 0)
			{
				return new Rect(0,0,0,0);
			}

			// Converts each ROI to well coordinates by adding its site offset. Example: width 100,
			// site 2, origin 10 gives x 210.
			var minX = nonEmptyRoi
				.Select(r => r.OriginX.GetValue() +  r.HostSiteX.GetValue() * width).Min();
			var xWidth = nonEmptyRoi
				.Select(r => r.OriginX.GetValue() + r.Width.GetValue() + r.HostSiteX.GetValue() * width)
				.Max() - minX;

			var minY = nonEmptyRoi
				.Select(r => r.OriginY.GetValue() + r.HostSiteY.GetValue() * height).Min();
			var yHeight = nonEmptyRoi
				.Select(r => r.OriginY.GetValue() + r.Height.GetValue() + r.HostSiteY.GetValue() * height)
				.Max() - minY;

			// The bounding box of all ROIs, so gaps between them are included.
			return new Rect(minX, minY, xWidth, yHeight);
		}
	}

	#endregion
}
