/*
 * Lets the user draw a rectangular analysis region on a well image and keeps the active analysis's
 * WellRois in step with it. The constructor builds the analysis and a display scaled by the
 * subsample ratio. It then listens to the grid controller until both per-site pixel sizes are
 * known, after which it draws the stored region or a default one and starts handling
 * RegionsUpdated. Each region change rewrites WellRois as full-resolution site ROIs. SetWell must
 * come before region edits, and Close detaches the handler and drops the display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using Pellalin.Analysis.Logic;
using Pellalin.NX.Logic;
using Pellalin.Transforms;
using BelleRo.ExperimentManager;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.NX.Logic;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using System.Xml.Linq;

namespace Pellalin.NX.ViewModels
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AnalysisRegionSelectionViewModel : ParameterSuite
    {
        /// <summary>
        /// Created in the constructor; its WellRois collection is read once to draw the initial
        /// region and is rewritten on every later region change.
        /// </summary>
        private readonly IMiniMaxAnalysis _activeAnalysis;
        private WellImageDisplayViewModel _wellImageDisplay;
        private WellDataset _wellDataset;
        /// <summary>
        /// Per-site image size in display pixels, both zero until the grid controller reports its
        /// source size; once both are nonzero the one-time setup runs.
        /// </summary>
        private int _pixelWidth;
        private int _pixelHeight;
        private readonly string _analysisConfig;
        private readonly IAnalysisInputParameters _analysisInputParameters;
        /// <summary>
        /// Display coordinates are full-size coordinates multiplied by this factor, e.g. at 0.5 a
        /// full-size x of 400 shows at 200; dividing by it maps back.
        /// </summary>
        private readonly double _subsampleRatio;
        /// <summary>
        /// Created only on the path with noRegion false, which the three-argument constructor never
        /// takes; stays null otherwise, and _UpdateResetCommandModifiableState checks for that.
        /// </summary>
        public CommandParameter Reset { get; private set; }

        public WellImageDisplayViewModel WellImageDisplay
        {
            get { return _wellImageDisplay; }
            set
            {
                if (_wellImageDisplay != value)
                {
                    _wellImageDisplay = value;
                    RaisePropertyChangedEvent("WellImageDisplay");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisRegionSelectionViewModel"/> class.
        /// </summary>
        /// <param name="analysisConfig">The analysis config.</param>
        /// <param name="analysisInputParameters">The analysis input parameters.</param>
        /// <param name="subsampleRatio">The subsample ratio.</param>
        public AnalysisRegionSelectionViewModel(string analysisConfig, IAnalysisInputParameters analysisInputParameters, double subsampleRatio)
            : this(analysisConfig, analysisInputParameters, true, subsampleRatio)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisRegionSelectionViewModel"/> class.
        /// </summary>
        /// <param name="analysisConfig">The analysis config.</param>
        /// <param name="analysisInputParameters">The analysis input parameters.</param>
        /// <param name="noRegion">if set to <c>true</c> [no region].</param>
        /// <param name="subsampleRatio">The subsample ratio.</param>
        public AnalysisRegionSelectionViewModel(string analysisConfig, IAnalysisInputParameters analysisInputParameters, bool noRegion, double subsampleRatio)
            : base("AnalysisRegionSelectionWizard", "Region Selection")
        {
            _analysisConfig = analysisConfig;
            _analysisInputParameters = analysisInputParameters;
            _subsampleRatio = subsampleRatio;

            // Only the manager's ActiveAnalysis is kept after construction; the manager itself is
            // not stored.
            var iMiniMaxAnalysisManager = new MiniMaxAnalysisManager();

            iMiniMaxAnalysisManager.CreateAnalysis(_analysisConfig, _analysisInputParameters);
            _activeAnalysis = iMiniMaxAnalysisManager.ActiveAnalysis;
            // Fixed base dimensions are scaled by the ratio and truncated to int, e.g. a ratio of
            // 0.5 gives 648 by 482. No image is passed here; the well arrives later through
            // SetWell.
            WellImageDisplay = new WellImageDisplayViewModel(null,
                (int)(1296 * subsampleRatio),
                (int)(964 * subsampleRatio));

            // Reset starts enabled only if the freshly created analysis already holds site ROIs.
            if (noRegion == false)
            {
                Reset = CommandParameter.Create(this, "Reset", UserStrings.RegionSelection_ResetDisplayName, UserStrings.RegionSelection_ResetDisplayDescription, _ResetRegionDrawing);
                _UpdateResetCommandModifiableState();
            }

            var gridController = WellImageDisplay.GridDisplayController;
            // The handler waits for the controller to report its source size, then removes itself
            // once both per-site dimensions are known.
            gridController.PropertyChanged += _HandleGridDisplayControllerPropertyChanged;
        }

        /// <summary>
        /// Scales a full-resolution rectangle into display coordinates, e.g. at ratio 0.5 the
        /// rectangle (100, 40, 600, 400) becomes (50, 20, 300, 200).
        /// </summary>
        private Rect _GetSubsampleRoi(Rect fullSizeRoi)
        {
            return new Rect(fullSizeRoi.X * _subsampleRatio,
                fullSizeRoi.Y * _subsampleRatio,
                fullSizeRoi.Width * _subsampleRatio,
                fullSizeRoi.Height * _subsampleRatio);
        }

        /// <summary>
        /// Inverse of _GetSubsampleRoi: each coordinate is divided by the ratio, so (50, 20, 300,
        /// 200) at 0.5 maps back to (100, 40, 600, 400).
        /// </summary>
        private Rect _GetFullSizeRoi(Rect subsampleRoi)
        {
            return new Rect(subsampleRoi.X / _subsampleRatio,
                subsampleRoi.Y / _subsampleRatio,
                subsampleRoi.Width / _subsampleRatio,
                subsampleRoi.Height / _subsampleRatio);
        }

        private void _HandleGridDisplayControllerPropertyChanged(
            object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Don't do anything if the image display hasn't been created
            if (WellImageDisplay == null ||
                WellImageDisplay.GridDisplayController == null)
            {
                return;
            }

            // Assumption, dimensions of each image are the same
            WellGridDisplayViewModel gridDisplayVM = WellImageDisplay.GridDisplayController;

            // Each report fills one dimension as the whole grid's pixels divided by its rows or
            // columns, e.g. a source height of 1000 over 2 rows gives 500 per site.
            switch (e.PropertyName)
            {
                case "SourcePixelsHeight":
                    _pixelHeight = gridDisplayVM.SourcePixelsHeight / gridDisplayVM.Rows.GetValue();
                    break;
                case "SourcePixelsWidth":
                    _pixelWidth = gridDisplayVM.SourcePixelsWidth / gridDisplayVM.Columns.GetValue();
                    break;
            }

            // First time initialization, _pixelWidth and _pixelHeight initialized,
            // gridDisplayVM.Rows, gridDisplayVM.Columns initialized
            if (_pixelWidth != 0 && _pixelHeight != 0)
            {
                // Unsubscribing before the setup below makes it run only once; later size reports
                // are ignored.
                gridDisplayVM.PropertyChanged -= _HandleGridDisplayControllerPropertyChanged;

                // Doing this before initializing RegionManager event so that controller doesn't receive
                // events from the image control because the user wouldn't be notified of a change that
                // would be happening automatically.
                if (_activeAnalysis != null && _activeAnalysis.WellRois.Count > 0)
                {
                    RegionManager regionManager = gridDisplayVM.RegionManager;
                    // Stored ROIs are merged into one full-size well rectangle, so the per-site
                    // sizes are first scaled up, e.g. 324 display pixels at ratio 0.5 become 648.
                    Rect roi = RegionUtilities.SiteRoiToWellRoi(_activeAnalysis.WellRois,
                        (int) (_pixelWidth / _subsampleRatio),
                        (int) (_pixelHeight / _subsampleRatio));

                    // A zero-width result means the stored ROIs gave no usable rectangle, so the
                    // default region is drawn instead.
                    if (roi.Width.Equals(0))
                    {
                        // Display a default ROI.
                        _ResetRegionDrawing(null);
                    }
                    else if (regionManager != null)
                    {
                        Rect subsampleRoi = _GetSubsampleRoi(roi);
                        regionManager.CreateRectangleRegion(subsampleRoi.X, subsampleRoi.Y,
                                                            subsampleRoi.Width, subsampleRoi.Height);
                    }
                }
                else
                {
                    // Display a default ROI.
                    _ResetRegionDrawing(null);
                }

                // From here on, every region change rewrites WellRois; Close removes this
                // subscription.
                gridDisplayVM.RegionManager.RegionsUpdated += _HandleRegionUpdates;
            }
        }

        /// <summary>
        /// The collection is cleared first, so deleting every region leaves WellRois empty; when
        /// several regions exist only the first one is stored.
        /// </summary>
        private void _HandleRegionUpdates(object sender, RegionsUpdatedEventArgs e)
        {
            if (WellImageDisplay == null ||
                WellImageDisplay.GridDisplayController == null)
            {
                return;
            }

            RegionManager regionManager = WellImageDisplay.GridDisplayController.RegionManager;

            _activeAnalysis.WellRois.Clear();

            if (regionManager.RegionList.Count > 0)
            {
                Rect roi = regionManager.RegionList[0].PixelBounds;
                // The site counts come from the dataset given to SetWell, which therefore has to
                // be called before the user edits a region.
                int numSitesHigh = _wellDataset.YSiteCount;
                int numSitesWide = _wellDataset.XSiteCount;
                // Per-site size is taken in display pixels, then scaled to full size and
                // truncated, e.g. a width of 800 over 2 sites gives 400, which becomes 800 at
                // ratio 0.5.
                var wellWidthPixels = (regionManager.SourcePixelsWidth / numSitesWide);
                var wellHeightPixels = (regionManager.SourcePixelsHeight / numSitesHigh);

                // The drawn bounds are converted to full-size coordinates so they match the
                // full-size per-site dimensions passed with them.
                Rect subsampleRoi = _GetFullSizeRoi(roi);
                wellWidthPixels = (int)(wellWidthPixels / _subsampleRatio);
                wellHeightPixels = (int)(wellHeightPixels / _subsampleRatio);

                // The well rectangle and site grid go to RegionUtilities, and each returned site
                // ROI is appended to the cleared collection.
                IList<SiteRoi> siteRois = RegionUtilities.WellRoiToSiteRoi(subsampleRoi, numSitesWide, numSitesHigh, wellWidthPixels, wellHeightPixels);

                foreach (SiteRoi siteRoi in siteRois)
                {
                    _activeAnalysis.WellRois.Add(siteRoi);
                }
            }

            // Reset is enabled exactly when at least one site ROI was stored.
            _UpdateResetCommandModifiableState();
        }

        /// <summary>
        /// Enables Reset only while WellRois has entries; does nothing when Reset was never
        /// created.
        /// </summary>
        private void _UpdateResetCommandModifiableState()
        {
            if (Reset == null)
            {
                return;
            }

            Reset.SetIsModifiable(_activeAnalysis.WellRois.Count > 0);
        }

        #region Public Methods

        /// <summary>
        /// Gets the configuration string.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetConfigurationString()
        {
            // Returns null instead of a configuration when no analysis exists.
            if (_activeAnalysis != null)
            {
                return _activeAnalysis.GetConfigurationString();
            }
            return null;
        }

        /// <summary>
        /// Sets the selection mode.
        /// </summary>
        public void SetSelectionMode()
        {
            // These mode setters call the display directly and are only valid before Close, which
            // sets WellImageDisplay to null.
            WellImageDisplay.SetRegionSelectionMode();
        }

        /// <summary>
        /// Sets the editing mode.
        /// </summary>
        public void SetEditingMode()
        {
            WellImageDisplay.SetRegionEditingMode();
        }

        /// <summary>
        /// Sets the drawing mode.
        /// </summary>
        public void SetDrawingMode()
        {
            WellImageDisplay.SetDrawingMode();
        }

        /// <summary>
        /// Creates the default roi.
        /// </summary>
        public void CreateDefaultRoi()
        {
            // Create a default ROI 3/4 of the well size.
            WellImageDisplay.CreateDefaultRegion(0.75);
        }

        /// <summary>
        /// Runs the same reset as the Reset command, passing null for the unused argument.
        /// </summary>
        public void ResetRegions()
        {
            _ResetRegionDrawing(null);
        }

        /// <summary>
        /// Ignores its argument so it can serve as the command callback.
        /// </summary>
        private void _ResetRegionDrawing(object obj)
        {
            WellImageDisplay.ResetRegionDrawing();
        }

        /// <summary>
        /// Sets the well.
        /// </summary>
        /// <param name="wellDataset">Well Dataset to use</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void SetWell(WellDataset wellDataset)
        {
            // The dataset is stored before the display is updated, because _HandleRegionUpdates
            // reads its site counts.
            _wellDataset = wellDataset;
            WellImageDisplay.SetWell(wellDataset, wellDataset.Name, false);
        }

        /// <summary>
        /// Gets the well roi.
        /// </summary>
        /// <returns>The current well ROI.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public string GetWellRoi()
        {
            // Yields null when there is no analysis or no ROI; otherwise WellRois is written as
            // XML into a string.
            if (_activeAnalysis != null && _activeAnalysis.WellRois.Count > 0)
            {
                var sb = new StringBuilder();

                // Disposing the writer flushes its output into the builder, so the string is read
                // only after the using block ends.
                using (XmlWriter writer = XmlWriter.Create(sb))
                {
                    _activeAnalysis.WellRois.ToXml(writer);
                }

                return sb.ToString();
            }

            return null;
        }

        #endregion

        /// <summary>
        ///  Closes this view model.
        /// </summary>
        public void Close()
        {
            // Detaches the region handler before closing the display, then drops the reference;
            // mode and reset calls are not valid afterward.
            if (WellImageDisplay != null)
            {
                if (WellImageDisplay.GridDisplayController != null)
                {
                    WellImageDisplay.GridDisplayController.RegionManager.RegionsUpdated -= _HandleRegionUpdates;
                }
                WellImageDisplay.Close();
            }

            WellImageDisplay = null;
        }
    }
}
