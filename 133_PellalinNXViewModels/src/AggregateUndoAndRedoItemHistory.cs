/*
 * Joins the undo and redo histories of an image pair's positive and negative grid displays into
 * one undo and one redo. The constructor takes both histories from the grid controllers' region
 * managers and subscribes to their ItemAdded events, so a new edit on either side clears redo on
 * the other. Undo and Redo step one side, chosen by the current items' sequence numbers. When both
 * top items are start-over items, both sides are stepped together, and StartOver records such a
 * pair.
 */
using System;
using BelleRo.Utilities;
using Pellalin.NX.Logic;

namespace Pellalin.NX.ViewModels
{
    internal class AggregateUndoAndRedoItemHistory
    {
        private readonly ImagePairDisplayViewModel _imageDisplay;
        private readonly UndoAndRedoItemHistory _positiveUndoAndRedoItemHistory;
        private readonly UndoAndRedoItemHistory _negativeUndoAndRedoItemHistory;
        private readonly WellGridDisplayViewModel _positiveGridDisplay;
        private readonly WellGridDisplayViewModel _negativeGridDisplay;

        /// <summary>
        /// True when either side can undo, so Undo acts on at least one history.
        /// </summary>
        public bool IsUndoAvailable
        {
            get
            {
                return (_positiveUndoAndRedoItemHistory.IsUndoAvailable || _negativeUndoAndRedoItemHistory.IsUndoAvailable);
            }
        }

        public bool IsRedoAvailable
        {
            get
            {
                return (_positiveUndoAndRedoItemHistory.IsRedoAvailable || _negativeUndoAndRedoItemHistory.IsRedoAvailable);
            }
        }

        public AggregateUndoAndRedoItemHistory(ImagePairDisplayViewModel imageDisplay)
        {
            if (imageDisplay == null)
            {
                throw new ArgumentNullException("imageDisplay", "The imageDisplay should not be null.");
            }

            _imageDisplay = imageDisplay;
            _positiveUndoAndRedoItemHistory = _imageDisplay.PositiveImageDisplay.GridDisplayController.RegionManager.UndoAndRedoItemHistory;
            _negativeUndoAndRedoItemHistory = _imageDisplay.NegativeImageDisplay.GridDisplayController.RegionManager.UndoAndRedoItemHistory;
            _positiveGridDisplay = _imageDisplay.PositiveImageDisplay.GridDisplayController;
            _negativeGridDisplay = _imageDisplay.NegativeImageDisplay.GridDisplayController;

            // Both events share one handler, which tells the two sides apart by sender.
            _positiveUndoAndRedoItemHistory.ItemAdded += _HandleItemAdded;
            _negativeUndoAndRedoItemHistory.ItemAdded += _HandleItemAdded;
        }

        public void StartOver()
        {
            PixelStartOverUndoAndRedoItem positiveStartOverItem = new PixelStartOverUndoAndRedoItem(_positiveGridDisplay);
            PixelStartOverUndoAndRedoItem negativeStartOverItem = new PixelStartOverUndoAndRedoItem(_negativeGridDisplay);
            // Each history gets its own item bound to its own grid, so Undo and Redo can later
            // find start-over items on top of both sides and step them as one.
            _positiveUndoAndRedoItemHistory.StartOver(positiveStartOverItem);
            _negativeUndoAndRedoItemHistory.StartOver(negativeStartOverItem);
        }

        public void Undo()
        {
            if (!_positiveUndoAndRedoItemHistory.IsUndoAvailable && !_negativeUndoAndRedoItemHistory.IsUndoAvailable)
            {
                return;
            }

            // Only one side can undo, so no comparison is needed, and _ShouldUndoPositiveHistory
            // never reads the other side's CurrentUndoItem.
            if (!_positiveUndoAndRedoItemHistory.IsUndoAvailable)
            {
                _negativeUndoAndRedoItemHistory.Undo();
                return;
            }

            if (!_negativeUndoAndRedoItemHistory.IsUndoAvailable)
            {
                _positiveUndoAndRedoItemHistory.Undo();
                return;
            }

            PixelStartOverUndoAndRedoItem positiveStartOverItem = _positiveUndoAndRedoItemHistory.CurrentUndoItem as PixelStartOverUndoAndRedoItem;
            PixelStartOverUndoAndRedoItem negativeStartOverItem = _negativeUndoAndRedoItemHistory.CurrentUndoItem as PixelStartOverUndoAndRedoItem;

            // A start-over on top of both histories counts as one action, so both are undone
            // together. If only one side has it on top, it is ordered like any other item.
            if (positiveStartOverItem != null && negativeStartOverItem != null)
            {
                _positiveUndoAndRedoItemHistory.Undo();
                _negativeUndoAndRedoItemHistory.Undo();
                return;
            }

            if (_ShouldUndoPositiveHistory())
            {
                _positiveUndoAndRedoItemHistory.Undo();
            }
            else
            {
                _negativeUndoAndRedoItemHistory.Undo();
            }
        }

        public void Redo()
        {
            if (!_positiveUndoAndRedoItemHistory.IsRedoAvailable && !_negativeUndoAndRedoItemHistory.IsRedoAvailable)
            {
                return;
            }

            // Same rule as Undo: when only one side can redo, the sequence numbers are not read.
            if (!_positiveUndoAndRedoItemHistory.IsRedoAvailable)
            {
                _negativeUndoAndRedoItemHistory.Redo();
                return;
            }

            if (!_negativeUndoAndRedoItemHistory.IsRedoAvailable)
            {
                _positiveUndoAndRedoItemHistory.Redo();
                return;
            }

            PixelStartOverUndoAndRedoItem positiveStartOverItem = _positiveUndoAndRedoItemHistory.CurrentRedoItem as PixelStartOverUndoAndRedoItem;
            PixelStartOverUndoAndRedoItem negativeStartOverItem = _negativeUndoAndRedoItemHistory.CurrentRedoItem as PixelStartOverUndoAndRedoItem;

            // A paired start-over is redone on both sides at once, mirroring Undo.
            if (positiveStartOverItem != null && negativeStartOverItem != null)
            {
                _positiveUndoAndRedoItemHistory.Redo();
                _negativeUndoAndRedoItemHistory.Redo();
                return;
            }

            if (_ShouldRedoPositiveHistory())
            {
                _positiveUndoAndRedoItemHistory.Redo();
            }
            else
            {
                _negativeUndoAndRedoItemHistory.Redo();
            }
        }

        /// <summary>
        /// Undoes the side whose current undo item has the higher SequenceNumber. For example,
        /// positive 5 and negative 7 gives false, so the negative side is undone. On a tie, the
        /// negative side is chosen.
        /// </summary>
        private bool _ShouldUndoPositiveHistory()
        {
            int positiveSequenceNumber = _positiveUndoAndRedoItemHistory.CurrentUndoItem.SequenceNumber;
            int negativeSequenceNumber = _negativeUndoAndRedoItemHistory.CurrentUndoItem.SequenceNumber;

            return positiveSequenceNumber > negativeSequenceNumber;
        }

        /// <summary>
        /// Redo prefers the lower SequenceNumber, the reverse of undo. For example, positive 3 and
        /// negative 4 gives true, so the positive side is redone. On a tie, the negative side is
        /// redone.
        /// </summary>
        private bool _ShouldRedoPositiveHistory()
        {
            int positiveSequenceNumber = _positiveUndoAndRedoItemHistory.CurrentRedoItem.SequenceNumber;
            int negativeSequenceNumber = _negativeUndoAndRedoItemHistory.CurrentRedoItem.SequenceNumber;

            return positiveSequenceNumber < negativeSequenceNumber;
        }

        /// <summary>
        /// Clears redo on each history that did not raise the event, so after an edit in one grid,
        /// redo cannot replay a step in the other. The sender's own redo is not touched here.
        /// </summary>
        private void _HandleItemAdded(object sender, EventArgs e)
        {
            if (sender != _positiveUndoAndRedoItemHistory)
            {
                _positiveUndoAndRedoItemHistory.ClearRedo();
            }

            if (sender != _negativeUndoAndRedoItemHistory)
            {
                _negativeUndoAndRedoItemHistory.ClearRedo();
            }
        }
    }
}
