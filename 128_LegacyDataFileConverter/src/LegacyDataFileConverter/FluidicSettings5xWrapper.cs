using System;
using SoftMaxPro.Utilities;

namespace LegacyDataFileConverter
{
    /// <summary>
    /// This wraps the unmanaged CSFluidicSettings struct. It stores a pointer to the struct and wrapping 
    /// it with a class allows us to pass it straight to C++/CLI managed code.
    /// </summary>
    public class FluidicSettings5xWrapper : SoftMaxPro.ReaderFluidicsInterface.IReader5XFluidicSettings
    {
        //ptr to the struct containing fluidic parameters.
        private unsafe UnmanagedPointer.CSFluidicSettings* m_FluidicSettings;

        /// <summary>
        /// The pointer is stored as is; the caller must keep the struct alive for as long as this
        /// wrapper is used.
        /// </summary>
        public unsafe FluidicSettings5xWrapper(UnmanagedPointer.CSFluidicSettings* fluidicSettings)
        {
            m_FluidicSettings = fluidicSettings;
        }

        /// <summary>
        /// Tip lookups go through the unmanaged helpers, which take column then row in that order.
        /// </summary>
        public virtual unsafe bool IsThereATip(short aCol, short aRow)
        {
            return UnmanagedPointer.IsThereATip(m_FluidicSettings, aCol, aRow);
        }

        public virtual unsafe bool IsThereATipInColumn(short aCol)
        {
            return UnmanagedPointer.IsThereATipInColumn(m_FluidicSettings, aCol);
        }

        //Return the column count of the Multitip matrix.
        public virtual unsafe short GetColumnCount()
        {
            return m_FluidicSettings->mColCount;
        }

        //Return the Row count of the MultiTip matrix.
        public virtual unsafe short GetRowCount()
        {
            return m_FluidicSettings->mRowCount;
        }

        //Return the compound source ID.
        public virtual unsafe int GetFLEXCompoundSrcId()
        {
            return m_FluidicSettings->mFLEXcompoundSrcId;
        }

        //Return the number events the user defined in the fluidic tab of the Flex dialog box.
        public virtual unsafe short GetEventsUsed()
        {
            return m_FluidicSettings->mEvents;
        }

        //Return the base assay volume the user defined in the layout tab of the Flex dialog box.
        public virtual unsafe double GetBaseAssayVol()
        {
            return m_FluidicSettings->mTotalAssayVol;
        }

        //Return the teature in the Flex dialog box
        public virtual unsafe bool GetLeaveTipsOn()
        {
            return m_FluidicSettings->mLeaveTipOn != 0;
        }

        //Transfer rate at the specific Event Index.
        public virtual unsafe int GetTransferRate(short eventIndex)
        {
            // All per-event arrays below are indexed without a bounds check; the event index
            // should be less than GetEventsUsed().
            return m_FluidicSettings->mDispenseRate[eventIndex];
        }

        //Transfer timing at the Event Index.
        public virtual unsafe int GetTransferTiming(short eventIndex)
        {
            return m_FluidicSettings->mTransferTiming[eventIndex];
        }

        //Aspirate volume at the Event Index.
        public virtual unsafe double GetAspirateVol(short eventIndex)
        {
            return m_FluidicSettings->mAspirateVol[eventIndex];
        }

        //Pipette height at the Event Index.
        public virtual unsafe int GetPipetteHeight(short eventIndex)
        {
            return m_FluidicSettings->mPipetteHeight[eventIndex];
        }

        /// <summary>
        /// The following want regarding triturate is good for Ren-UnExposedF release only as there are no new features added.
        /// And the triturate feature shall be removed in later(Siri-UnexposedB) release.
        /// </summary>

        /// <summary>
        /// Return whether the Compound triturae is on at the Event Index.
        /// </summary>
        public virtual unsafe bool GetUseCompTriturate(short eventIndex)
        {
            // Any non-zero stored byte counts as on.
            return m_FluidicSettings->mUseCompTriturate[eventIndex] != 0;
        }

        /// <summary>
        /// Compound Triturate Vol at the Event Index. 
        /// </summary>
        public virtual unsafe int GetCompTriturateVol(short eventIndex)
        {
            return m_FluidicSettings->mCompTriturateVol[eventIndex];
        }
        /// <summary>
        /// Compound triturate cycles at the Event Index.
        /// </summary>
        public virtual unsafe short GetCompTriturateCycle(short eventIndex)
        {
            return m_FluidicSettings->mCompTriturateCycle[eventIndex];
        }

        /// <summary>
        /// Return whether the Assay triturate is on at the Event Index
        /// </summary>
        public virtual unsafe bool GetUseAssayTriturate(short eventIndex)
        {
            return m_FluidicSettings->mUseAssayTriturate[eventIndex] != 0;
        }

        /// <summary>
        /// Assay triturate Vol at the Event Index.
        /// </summary>
        public virtual unsafe int GetAssayTriturateVol(short eventIndex)
        {
            return m_FluidicSettings->mAssayTriturateVol[eventIndex];
        }

        /// <summary>
        /// Assay triturate cycles at the Event Index.
        /// </summary>
        public virtual unsafe short GetAssayTriturateCycle(short eventIndex)
        {
            return m_FluidicSettings->mAssayTriturateCycle[eventIndex];
        }

        /// <summary>
        /// Assay triturate Height at the Event Index.
        /// </summary>
        public virtual unsafe int GetAssayTriturateHeight(short eventIndex)
        {
            return m_FluidicSettings->mAssayTriturateHeight[eventIndex];
        }

        // Rows A to H indexed by A=0 to H=7
        // Columns, 1 to 12 indexed by 1=0 to 12=11
        // column 12 is an alternative tip in the FLEX
        public virtual unsafe short GetTipColSource(short col, short eventIndex)
        {
            // Takes column before event index; the column uses the zero-based numbering described
            // above.
            return UnmanagedPointer.GetTipColSource(m_FluidicSettings, col, eventIndex);
        }

        // Rows A to H indexed by A=0 to H=7
        // Columns, 1 to 12 indexed by 1=0 to 12=11
        // column 12 is an alternative tip in the FLEX
        public virtual unsafe short GetCompoundColSource(short col, short eventIndex)
        {
            return UnmanagedPointer.GetCompoundColSource(m_FluidicSettings, col, eventIndex);
        }
    }
}
