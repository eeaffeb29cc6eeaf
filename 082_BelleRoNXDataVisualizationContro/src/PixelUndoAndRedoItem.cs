/*
 * Holds the undo and redo data for one pixel-pen edit. PixelSetImageDrawing.WritePixel reports
 * each pixel's old and new colour to it. Undo and Redo write those colours back into the drawing's
 * buffer, remove or re-add the region in the shared list, and queue a bitmap refresh. An optional
 * chained item is undone after this one and redone before it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.DataVisualizationControls
{
    internal class PixelUndoAndRedoItem : IUndoAndRedoItem
    {
        private readonly PixelSetImageDrawing _imageDrawing;
        private readonly ICollection<RegionBase> _regionList;
        /// <summary>
        /// Keyed by point, holding only the first colour reported for each point, which is the
        /// colour before this edit.
        /// </summary>
        private readonly IDictionary<Point, ArgbQuad> _undoPixelsCollection;
        /// <summary>
        /// Kept in write order, so replaying it leaves the last colour written at each point.
        /// </summary>
        private readonly IList<Tuple<Point, ArgbQuad>> _redoPixelsCollection;
        private RegionBase _region;
        private readonly IUndoAndRedoItem _undoAndRedoItem;

        public PixelUndoAndRedoItem(PixelSetImageDrawing imageDrawing, ICollection<RegionBase> regionList)
            : this(imageDrawing, null, regionList)
        {

        }

        public PixelUndoAndRedoItem(PixelSetImageDrawing imageDrawing, IUndoAndRedoItem undoAndRedoItem, ICollection<RegionBase> regionList)
        {
            if (imageDrawing == null)
            {
                throw new ArgumentNullException("imageDrawing");
            }

            if (regionList == null) throw new ArgumentNullException("regionList");

            _regionList = regionList;
            _imageDrawing = imageDrawing;
            _undoPixelsCollection = new Dictionary<Point, ArgbQuad>();
            _redoPixelsCollection = new List<Tuple<Point, ArgbQuad>>();

            _undoAndRedoItem = undoAndRedoItem;
        }

        public void SetRegion(RegionBase region)
        {
            _region = region;
        }

        public void Undo()
        {
            foreach (var pixel in _undoPixelsCollection)
            {
                _imageDrawing.DrawingPixels.SetPixelValue((int)pixel.Key.X, (int)pixel.Key.Y, pixel.Value);
            }

            // Removes whatever region SetRegion last supplied; Redo adds the same instance back.
            _regionList.Remove(_region);
            _imageDrawing.UpdateDrawing();

            if (_undoAndRedoItem != null)
            {
                // Undoing the chained item after this one lets its colours be written last. This
                // mirrors the order in Redo.
                _undoAndRedoItem.Undo();
            }
        }

        public void Redo()
        {
            if (_undoAndRedoItem != null)
            {
                // The chained item is redone before this one, so this item's colours are the last
                // written.
                _undoAndRedoItem.Redo();
            }

            foreach (var pixel in _redoPixelsCollection)
            {
                _imageDrawing.DrawingPixels.SetPixelValue((int)pixel.Item1.X, (int)pixel.Item1.Y, pixel.Item2);
            }

            _regionList.Add(_region);
            _imageDrawing.UpdateDrawing();
        }

        public void AddUndoState(object undoState)
        {
            var tuple = undoState as Tuple<Point, ArgbQuad>;
            // An argument of any other type also raises ArgumentNullException.
            if (tuple == null) throw new ArgumentNullException("undoState", "The undoState should not be null.");

            // A point that is already stored keeps its first colour, and later reports for it are
            // ignored.
            if (!_undoPixelsCollection.ContainsKey(tuple.Item1))
            {
                _undoPixelsCollection.Add(tuple.Item1, tuple.Item2);
            }
        }

        public void AddRedoState(object redoState)
        {
            var tuple = redoState as Tuple<Point, ArgbQuad>;
            if (tuple == null) throw new ArgumentNullException("redoState", "The redoState should not be null.");

            // Duplicates are kept here, since replay order decides the final colour.
            _redoPixelsCollection.Add(tuple);
        }

        public int SequenceNumber { get; set; }
    }
}
