using SoftMaxPro.ReaderInterface;

namespace LegacyDataFileConverter
{
    /// <summary>
    /// The well-scan and injector (Pothos) settings of IReaderSettings5x, read from the same
    /// CSReadSettings struct as the rest of the wrapper.
    /// </summary>
    public partial class ReaderSettings5xWrapper
    {
        /// <summary>
        /// Refills the cached record from the struct's well-scan info; the stored pattern code is
        /// cast to the enum as is.
        /// </summary>
        public virtual unsafe WellScanInfo WellScanInfo()
        {
            UnmanagedPointer.CSWellScanInfo* scanPtr = m_ReadSettings->mWellScanInfo;
            m_WellScanInfo.gridSize = scanPtr->mGridSize;
            m_WellScanInfo.pattern = (WSPatternType)scanPtr->mPattern;
            return m_WellScanInfo;
        }

        public virtual unsafe double GetPreMeasureTime()
        {
            return m_ReadSettings->mPreMeasureTime;
        }

        public virtual unsafe double GetMainMeasureTime()
        {
            return m_ReadSettings->mMainMeasureTime;
        }

        public virtual unsafe double GetFastMeasureTime()
        {
            return m_ReadSettings->mFastMeasureTime;
        }

        public virtual unsafe short GetFastRepeatCount()
        {
            return m_ReadSettings->mFastRepeatCount;
        }

        public virtual unsafe bool GetDoShake()
        {
            return m_ReadSettings->mDoShake != 0;
        }

        public virtual unsafe double GetShakeDuration()
        {
            return m_ReadSettings->mShakeDuration;
        }

        public virtual unsafe bool GetDoPreInject()
        {
            return m_ReadSettings->mDoPreInject != 0;
        }

        public virtual unsafe bool GetDoMeasureInject()
        {
            return m_ReadSettings->mDoMeasureInject != 0;
        }

        public virtual unsafe double GetPreDelayTime()
        {
            return m_ReadSettings->mPreDelayTime;
        }

        public virtual unsafe double GetMeasureDelayTime()
        {
            return m_ReadSettings->mMeasureDelayTime;
        }

        public virtual unsafe short GetVolumeInjectorP()
        {
            return m_ReadSettings->mVolumeInjectorP;
        }

        public virtual unsafe short GetVolumeInjectorM()
        {
            return m_ReadSettings->mVolumeInjectorM;
        }
    }
}
