/*
 * Holds one segmented object as a set of named features, each a colored list of horizontal pixel
 * runs, and derives a bounding box and a pixel proximity test from the ShapeCellArea feature.
 * Features are added by name, and adding ShapeCellArea runs grows the bounding rectangle. At most
 * one feature whose name starts with the classification prefix may exist at a time.
 * SetClassification rebuilds that single classification feature from copies of the shape runs, so
 * ShapeCellArea must be added first. Changing the selection or filter state marks the object and
 * its features for repainting through ForceRepaint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Image
{
    [CLSCompliant(true)]
    public class ObjectSegmentation : IMemoryConsumer
    {
        private bool _isPassingFilter;
        private bool _isSelected;

        /// <summary>
        /// Margin in pixels around the bounding box and around each run; inside it
        /// IsPixelInSegmentation reports a distance instead of MaxDistance.
        /// </summary>
        private const double _ProximityToCheck = 10;
        private const string _ClassficationFeaturePrefix = "Classification";
        /// <summary>
        /// Returned by IsPixelInSegmentation when no run is near. It is larger than any distance
        /// that method computes, which is at most 9² + 10² = 181.
        /// </summary>
        internal const double MaxDistance = 1000;

        /// <summary>
        /// Set by both ForceRepaint overloads; nothing in this class clears it.
        /// </summary>
        internal bool IsRepaintRequired { get; set; }

        public ObjectSegmentation(int objectId, string segmentationName, Color color, IList<PixelRun> runList)
        {
            ObjectId = objectId;
            Features = new Dictionary<string, Feature>();
            AddFeature(segmentationName, color, runList);
            _isPassingFilter = true;

            // The AddFeature call above has already grown the default zero-size rectangle at the
            // origin. Restarting from the first run's corner and recomputing makes the box depend
            // on the runs alone. runList[0] exists because AddFeature rejects empty lists.
            BoundingRectangle = new Rect(runList[0].X, runList[0].Y, 0, 0);
            if (segmentationName == SegmentationType.ShapeCellArea.ToString())
            {
                _AdjustBoundingRectangle(runList);
            }
        }

        /// <summary>
        /// Shifts every feature by the offset and moves the bounding box with it, keeping its size.
        /// </summary>
        internal void AdjustPositions(int deltaX, int deltaY)
        {
            foreach (var f in Features.Values)
            {
                f.AdjustPosition(deltaX, deltaY);
            }
            BoundingRectangle = new Rect(BoundingRectangle.X + deltaX, BoundingRectangle.Y + deltaY, BoundingRectangle.Width, BoundingRectangle.Height);
        }

        /// <summary>
        /// Grows the current BoundingRectangle until it covers every run; it never shrinks. The
        /// right edge is the run's last column, X + Length - 1. Starting from (4,2), runs (X=4,
        /// Y=2, Length=3) and (X=2, Y=5, Length=1) give corners (2,2) and (6,5), a box 4 wide and 3
        /// high.
        /// </summary>
        private void _AdjustBoundingRectangle(IEnumerable<PixelRun> runList)
        {
            var ul = new Point(BoundingRectangle.Left, BoundingRectangle.Top);
            var lr = new Point(BoundingRectangle.Right, BoundingRectangle.Bottom);
            foreach (PixelRun run in runList)
            {
                if (run.X < ul.X)
                {
                    ul.X = run.X;
                }
                if (run.Y < ul.Y)
                {
                    ul.Y = run.Y;
                }
                if (run.X + run.Length - 1 > lr.X)
                {
                    lr.X = run.X + run.Length - 1;
                }
                if (run.Y > lr.Y)
                {
                    lr.Y = run.Y;
                }
            }
            BoundingRectangle = new Rect(ul, lr);
        }

        public ObjectSegmentation(int objectId, SegmentationType segmentationType, Color color, IList<PixelRun> runList) : this(objectId, segmentationType.ToString(), color, runList )
        {
            
        }

        /// <summary>
        /// Builds a new object from one feature's runs under a new id, or returns null when this
        /// object lacks that feature. The list is copied, but its PixelRun objects are the same
        /// instances, so a change to a run made through either object is seen by both.
        /// </summary>
        public ObjectSegmentation CreateObjectSegmentationFromFeature(SegmentationType segmentationType, int newObjectId)
        {
            Feature feature;
            if (Features.TryGetValue(segmentationType.ToString(), out feature))
            {
                List<PixelRun> runList = new List<PixelRun>(feature.RunList);
                return new ObjectSegmentation(newObjectId, segmentationType, feature.Color, runList);
            }
            return null;
        }

        /// <summary>
        /// Replaces any existing classification feature with one named after classification,
        /// colored color and holding copies of the ShapeCellArea runs. It throws
        /// PixelsUtilitiesFailureException before removing anything when ShapeCellArea is missing.
        /// </summary>
        public void SetClassification(SegmentationType classification, Color color)
        {
            // Adjust the color directly  in the classification feature dictionary
            if (Features.ContainsKey(classification.ToString()))
            {
                // An existing entry under this name is recolored here, though the lines below
                // replace it with a new Feature of the same color.
                Features[classification.ToString()].Color = color;
            }

            Feature shape;
            if (!Features.TryGetValue(SegmentationType.ShapeCellArea.ToString(), out shape))
            {
                throw new PixelsUtilitiesFailureException("ObjectSegmentation does not contain ShapeCellArea feature");
            }
            // AddFeature allows at most one classification feature, so removing the first one
            // clears the old classification even when its name differs from the new one.
            IEnumerable<string> classificationFeatures = _GetClassificationFeatures();
            if (classificationFeatures.Any())
            {
                Features.Remove(classificationFeatures.First());
            }
            // Fresh PixelRun instances, so the classification runs share no objects with the shape
            // runs.
            List<PixelRun> runList = 
            shape.RunList.Select(pixelRun => new PixelRun(pixelRun.X, pixelRun.Y, pixelRun.Length)).ToList();

            // Create from the shape feature
            Features[classification.ToString()] = new Feature(color, runList);
        }

        /// <summary>
        /// Returns the feature names that start with the classification prefix, ignoring case. The
        /// keys are copied to an array first, so the lazy query never enumerates the live
        /// dictionary.
        /// </summary>
        private IEnumerable<string> _GetClassificationFeatures()
        {
            var keys = Features.Keys.ToArray();
            var classificationFeatures = keys.Where(i => i.StartsWith(_ClassficationFeaturePrefix, StringComparison.OrdinalIgnoreCase));
            return classificationFeatures;
        }

        /// <summary>
        /// Creates the named feature or, if it already exists, appends runList to its runs and
        /// ignores color. A null or empty list, or a null or empty name, throws.
        /// </summary>
        public void AddFeature(string featureName, Color color, IList<PixelRun> runList)
        {
            if (runList == null)
            {
                throw new ArgumentNullException("runList");
            }
            if (runList.Count == 0)
            {
                throw new ArgumentOutOfRangeException("runList");
            }
            if (string.IsNullOrEmpty(featureName))
            {
                throw new ArgumentNullException("featureName");
            }
            // Ensure that we can't add more than one classification feature
            if (_GetClassificationFeatures().Any() && featureName.StartsWith(_ClassficationFeaturePrefix, StringComparison.OrdinalIgnoreCase))
            {
                // A second classification-prefixed name is refused even when it equals the
                // existing one, so runs cannot be appended to the classification feature through
                // this method.
                throw new ArgumentException("Should not be able have more than one classification feature");
            }

            Feature result;
            if (!Features.TryGetValue(featureName, out result))
            {
                Features[featureName] = new Feature(color, runList);
            }
            else
            {
                foreach (var run in runList)
                {
                    result.RunList.Add(run);
                }
            }

            // Only ShapeCellArea runs grow the bounding box; other features leave it unchanged.
            if (featureName == SegmentationType.ShapeCellArea.ToString())
            {
                _AdjustBoundingRectangle(runList);
            }
        }

        /// <summary>
        /// Returns the feature's live run list, not a copy, or null when the feature is absent.
        /// </summary>
        public IList<PixelRun> GetFeatureRunList(SegmentationType featureType)
        {
            Feature result;
            if (!Features.TryGetValue(featureType.ToString(), out result))
            {
                return null;
            }
            return result.RunList;
        }
        
        /// <summary>
        /// Returns 0 when (x, y) lies on a ShapeCellArea run. Otherwise it returns the smallest
        /// squared distance to a nearby run, or MaxDistance when no run is near, when the pixel
        /// lies outside the box inflated by the margin, or when there is no shape feature.
        /// </summary>
        internal double IsPixelInSegmentation(int x, int y)
        {
            double result = MaxDistance;
            var inflated = new Rect(
                BoundingRectangle.Left - _ProximityToCheck, BoundingRectangle.Top - _ProximityToCheck,
                BoundingRectangle.Width + _ProximityToCheck * 2d, BoundingRectangle.Height + _ProximityToCheck * 2d);
            if (inflated.Contains(x, y))
            {
                var shapes = GetFeatureRunList(SegmentationType.ShapeCellArea);
                if (shapes != null)
                {
                    foreach (var shape in shapes)
                    {
                        if (y == shape.Y && x >= shape.X && x <= shape.End)
                        {
                            result = 0;
                            break;
                        }
                        // A run counts as near when its row is fewer than 10 rows away and x lies
                        // within the run widened by the margin; dX is 0 when x is over the run.
                        // For (5,3) and a run at X=8, Y=3, Length 4, End is 11, dX is 3 and the
                        // result is 9.
                        if (Math.Abs(y - shape.Y) < _ProximityToCheck && x >= shape.X - _ProximityToCheck && x < shape.End + _ProximityToCheck)
                        {
                            int dX = 0;
                            if (x < shape.X)
                            {
                                dX = shape.X - x;
                            }
                            else if (x > shape.End)
                            {
                                dX = x - shape.End;
                            }
                            result = Math.Min(result, Math.Pow(y - shape.Y, 2) + Math.Pow(dX, 2));
                        }
                        
                        // The scan ends after the first run on a row below y, so the order of the
                        // run list decides which rows are examined.
                        if (y < shape.Y)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        public int ObjectId { get; private set; }

        public Rect BoundingRectangle { get; private set; }

        public Dictionary<string, Feature> Features { get; private set; }

        #region IMemoryConsumer

        /// <summary>
        /// Adds the features' consumption to a fixed estimate for this object's own fields.
        /// </summary>
        public unsafe long MemoryConsumptionInBytes
        {
            get
            {
                long result = sizeof (Rect) + 4; // Add four for IsPassingFilter and padding
                result += unchecked(3); // ObjecId
                result += Features.Values.Sum(feature => feature.MemoryConsumptionInBytes);
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Every assignment, even of the current value, calls ForceRepaint.
        /// </summary>
        public bool IsPassingFilter
        {
            get
            {
                return _isPassingFilter;
            }
            set
            {
                _isPassingFilter = value;
                ForceRepaint();
            }
        }

        /// <summary>
        /// Like IsPassingFilter, each assignment forces a repaint.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                ForceRepaint();
            }
        }

        /// <summary>
        /// Marks the object and every feature for repainting.
        /// </summary>
        internal void ForceRepaint()
        {
            IsRepaintRequired = true;
            foreach (var feature in Features)
            {
                feature.Value.ShouldBePainted = true;
            }
        }
        /// <summary>
        /// Marks the object for repainting, but only the feature whose key matches
        /// segmentationType; if none matches, no feature is marked.
        /// </summary>
        internal void ForceRepaint(SegmentationType segmentationType)
        {
            IsRepaintRequired = true;
            var key = segmentationType.ToString();
            foreach (var feature in Features.Where(f => f.Key == key))
            {
                feature.Value.ShouldBePainted = true;
            }
        }
    }
}
