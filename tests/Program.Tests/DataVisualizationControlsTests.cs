/*
 * Tests the undo and redo history and the threshold-change item directly, without any display.
 * RecordingItem is a stub that only keeps the undo states handed to it and the sequence number the
 * history gives it. This lets the tests see how AddItem, Undo, Redo and StartOver treat items.
 */
using System;
using System.Collections.Generic;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using Xunit;

namespace Program.Tests
{
    // Only the undo and redo of the region tools, beneath the WPF displays.
    public class DataVisualizationControlsTests
    {
        private class RecordingItem : IUndoAndRedoItem
        {
            public readonly List<object> UndoStates = new List<object>();

            public void Undo()
            {
            }

            public void Redo()
            {
            }

            public void AddUndoState(object undoState)
            {
                UndoStates.Add(undoState);
            }

            public void AddRedoState(object redoState)
            {
            }

            public int SequenceNumber { get; set; }
        }

        [Fact]
        public void ThresholdChange_UndoRestoresOldDataAndRedoTheNew()
        {
            var oldData = new RegionMeasurementData(10, 5, 100);
            var newData = new RegionMeasurementData(20, 8, 150);
            RegionMeasurementData applied = null;
            var history = new UndoAndRedoItemHistory();
            // The item's apply callback stores the data it is given in applied, so each step shows
            // which data was put back.
            history.AddItem(new ThresholdUndoRedoData(oldData, newData, data => applied = data));

            history.Undo();
            Assert.Same(oldData, applied);
            // With one item, Undo leaves nothing to undo and one step to redo; Redo turns that
            // back.
            Assert.False(history.IsUndoAvailable);
            Assert.True(history.IsRedoAvailable);

            history.Redo();
            Assert.Same(newData, applied);
            Assert.True(history.IsUndoAvailable);
            Assert.False(history.IsRedoAvailable);
        }

        [Fact]
        public void ThresholdChange_RejectsMissingDataAndExtraStates()
        {
            var data = new RegionMeasurementData(1, 1, 1);
            Assert.Throws<ArgumentNullException>(() => new ThresholdUndoRedoData(null, data, d => { }));
            Assert.Throws<ArgumentNullException>(() => new ThresholdUndoRedoData(data, data, null));
            // The item holds fixed old and new data, so any further undo state is refused with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new ThresholdUndoRedoData(data, data, d => { }).AddUndoState(data));
        }

        [Fact]
        public void AddItem_NumbersItemsAcrossHistoriesAndClearsRedo()
        {
            var positive = new UndoAndRedoItemHistory();
            var negative = new UndoAndRedoItemHistory();
            var first = new RecordingItem();
            var second = new RecordingItem();
            var third = new RecordingItem();
            int added = 0;
            positive.ItemAdded += (sender, e) => added++;

            positive.AddItem(first);
            negative.AddItem(second);
            positive.Undo();
            positive.AddItem(third);

            // The two histories are separate objects, yet the numbers rise across both, so the
            // test expects numbering shared by all histories.
            Assert.True(second.SequenceNumber > first.SequenceNumber);
            Assert.True(third.SequenceNumber > second.SequenceNumber);
            // ItemAdded is hooked on positive only, which receives first and third: 2 events.
            Assert.Equal(2, added);
            // Adding third after undoing first drops the redo step, and third becomes the item to
            // undo.
            Assert.False(positive.IsRedoAvailable);
            Assert.Same(third, positive.CurrentUndoItem);
        }

        [Fact]
        public void StartOver_RecordsTheUndoableItemsOldestFirst()
        {
            var history = new UndoAndRedoItemHistory();
            var first = new RecordingItem();
            var second = new RecordingItem();
            var undone = new RecordingItem();
            var startOver = new RecordingItem();
            history.AddItem(first);
            history.AddItem(second);
            history.AddItem(undone);
            history.Undo();

            // With first, second and undone added and the last undone, startOver gets first and
            // second, oldest first; the undone item is left out.
            history.StartOver(startOver);

            Assert.Equal(new object[] { first, second }, startOver.UndoStates);
            Assert.Same(startOver, history.CurrentUndoItem);
            Assert.False(history.IsRedoAvailable);
        }
    }
}
