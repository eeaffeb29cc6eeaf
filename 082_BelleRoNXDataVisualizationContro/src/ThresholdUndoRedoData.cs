/*
 * An undo entry that switches between two region measurement snapshots by handing one of them to a
 * supplied callback: Undo passes the old data and Redo the new. Both snapshots and the callback
 * are required at construction and fixed after it, so adding states later is rejected with
 * NotSupportedException.
 */
using System;
using BelleRo.Utilities;


namespace BelleRo.NX.DataVisualizationControls
{
    public class ThresholdUndoRedoData : IUndoAndRedoItem
    {
        private readonly RegionMeasurementData _oldRegionData;
        private readonly RegionMeasurementData _newRegionData;
        private readonly Action<RegionMeasurementData> _updateThresholdDataAction;


        public ThresholdUndoRedoData(RegionMeasurementData oldRegionData, RegionMeasurementData newRegionData,
            Action<RegionMeasurementData> updateThresholdDataAction)
        {
            if (oldRegionData == null) throw new ArgumentNullException("oldRegionData");
            if (newRegionData == null) throw new ArgumentNullException("newRegionData");
            if (updateThresholdDataAction == null) throw new ArgumentNullException("updateThresholdDataAction");
            this._oldRegionData = oldRegionData;
            this._newRegionData = newRegionData;
            this._updateThresholdDataAction = updateThresholdDataAction;
        }

        #region IUndoAndRedoItem Members

        public void Undo()
        {
            this._updateThresholdDataAction.Invoke(this._oldRegionData);
        }

        public void Redo()
        {
            this._updateThresholdDataAction.Invoke(this._newRegionData);
        }

        public void AddUndoState(object undoState)
        {
            throw new NotSupportedException();
        }

        public void AddRedoState(object redoState)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stored for whatever orders the undo items; nothing in this class reads it.
        /// </summary>
        public int SequenceNumber { get; set; }

        #endregion
    }
}
