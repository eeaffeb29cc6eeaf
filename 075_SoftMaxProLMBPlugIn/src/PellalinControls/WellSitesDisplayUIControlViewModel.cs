/*
 * Supplies a WPF view of a well's imaging sites: a DataTable of site numbers laid out row by row,
 * plus tile sizes in pixels. Sizes are scaled by WellDiameterInPixels divided by WellDiameter, so
 * the well spans a fixed 120 pixels. Changing WellDiameter divides the current tile sizes by the
 * old scale and applies the new one. Setting the tile width rebuilds the site table from the last
 * tile counts.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;


namespace SoftMaxPro.LMBPlugIn.PellalinControls
{

    public class WellSitesDisplayUIControlViewModel : INotifyPropertyChanged, IDisposable
    {
        private double mWellDiameterInPixels = 120;
        private double mWellDiameter;

        private int mTilesInXDirection = 1;
        private int mTilesInYDirection = 1;
        private double mTileHeightInPixels;
        private double mTileWidthInPixels;
        private bool mIsSquareWell;
        private DataTable mSiteTable;
        private bool _disposed;

        public WellSitesDisplayUIControlViewModel()
        {
            mSiteTable = new DataTable { Locale = CultureInfo.InvariantCulture };
            // Goes through the setter with an old diameter of 0, so the first scale is infinite
            // and CalculateScaleValue falls back to 1.0; both tile sizes stay 0.
            WellDiameter = 6.8;
        }

        public double WellDiameterInPixels { get { return mWellDiameterInPixels; } }

        public DataTable SiteTable
        {
            get { return mSiteTable; }
            set
            {
                mSiteTable = value;
                Notify("SiteTable");
            }
        }

        public double WellDiameter
        {
            get
            {
                return mWellDiameter;
            }
            set
            {
                // Double.Epsilon is the smallest positive double, so in practice only an equal
                // value is skipped and every other change rescales the tiles.
                if (Math.Abs(mWellDiameter - value) > Double.Epsilon)
                {
                    var oldDiameter = mWellDiameter;
                    mWellDiameter = value;
                    // Runs before the WellDiameter notification, so listeners already see the
                    // rescaled tile sizes.
                    CalculateScaleValue(oldDiameter);
                    Notify("WellDiameter");
                }
            }
        }

        public double TileHeightInPixels
        {
            get
            {
                return mTileHeightInPixels;
            }
            private set
            {
                mTileHeightInPixels = value;
                Notify("TileHeightInPixels");
            }
        }

        public double TileWidthInPixels
        {
            get
            {
                return mTileWidthInPixels;
            }
            private set
            {
                mTileWidthInPixels = value;
                Notify("TileWidthInPixels");

                // Rebuilds the site table with the stored tile counts, so every width change
                // replaces SiteTable, including one caused by a diameter change; a height change
                // does not.
                UpdateTilesInWell(mTilesInXDirection, mTilesInYDirection);
            }
        }

        public bool IsSquareWell
        {
            get
            {
                return mIsSquareWell;
            }
            set
            {
                mIsSquareWell = value;
                Notify("IsSquareWell");
            }
        }

        public void SetTiledImageHeight(double height)
        {
            // Example with WellDiameter 6.8: a height of 10 becomes 120 / 6.8 * 10, about 176.5
            // pixels.
            TileHeightInPixels = ScaleTile(height);
        }

        public void SetTiledImageWidth(double width)
        {
            TileWidthInPixels = ScaleTile(width);
        }

        public void UpdateTilesInWell(int xDirectionTiles, int yDirectionTiles)
        {
            // The old table is emptied before being replaced, so anything still holding the
            // previous DataTable sees it empty.
            mSiteTable.Rows.Clear();
            mSiteTable.Columns.Clear();

            mSiteTable = new DataTable { Locale = CultureInfo.InvariantCulture };

            // Counts of zero or less are treated as 1, so the table always has at least one row
            // and one column.
            if (xDirectionTiles <= 0)
            {
                xDirectionTiles = 1;
            }

            if (yDirectionTiles <= 0)
            {
                yDirectionTiles = 1;
            }

            mTilesInXDirection = xDirectionTiles;
            mTilesInYDirection = yDirectionTiles;

            // Example: 3 by 2 adds three columns while filling the first row, then rows 1 2 3 and
            // 4 5 6.
            int index = 1;

            for (int y = 0; y < yDirectionTiles; y++)
            {
                //objects is like a one row items
                var objects = new System.Collections.ArrayList();

                for (int x = 0; x < xDirectionTiles; x++)
                {
                    if (y == 0)
                    {
                        mSiteTable.Columns.Add();
                    }

                    objects.Add(index++);
                }
                mSiteTable.Rows.Add(objects.ToArray());
            }
            // The field was replaced directly rather than through the SiteTable setter, so the
            // notification is raised here.
            Notify("SiteTable");
        }

        private void CalculateScaleValue(double oldDiameter)
        {
            // Recovers the unscaled size by dividing by the old scale; the setters then multiply
            // by the new one. Example: a width of 176.5 at diameter 6.8 (scale about 17.65) with a
            // new diameter of 12 (scale 10) gives 10, then 100 pixels.
            double scaleValue = GetScaleValue(oldDiameter);
            if (Double.IsInfinity(scaleValue))
            {
                scaleValue = 1.0;
            }

            double imageHeight = 0;
            imageHeight = mTileHeightInPixels / scaleValue;
            // Height is set before width, so the site table rebuild triggered by the width setter
            // comes last.
            SetTiledImageHeight(imageHeight);

            double imageWidth = 0;

            imageWidth = mTileWidthInPixels / scaleValue;
            SetTiledImageWidth(imageWidth);
        }

        private double ScaleTile(double inputValue)
        {
            double scaleValue = GetScaleValue(mWellDiameter);

            // Only an infinite input is replaced by 1.0; the scale itself is used as computed.
            if (Double.IsInfinity(inputValue))
            {
                inputValue = 1.0;
            }

            inputValue = scaleValue * inputValue;
            return inputValue;
        }

        private double GetScaleValue(double diameter)
        {
            double scaleValue = mWellDiameterInPixels / diameter;
            return scaleValue;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Afterwards mSiteTable is null, so UpdateTilesInWell and SetTiledImageWidth must not be
        /// called; a second call returns at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (mSiteTable != null)
                {
                    mSiteTable.Dispose();
                    mSiteTable = null;
                }
            }

            _disposed = true;
        }

        #endregion
    }
}
