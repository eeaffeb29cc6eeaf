/*
 * Provides the Execute used by the scaling resolution strategies. The subclass supplies the
 * multiplier through GetDuplicationMultiplier, and the image manipulator does the scaling.
 */
using System;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    internal class ResolutionManipulationBase
    {
        private readonly IImageManipulator mImageManipulator;
        /// <summary>
        /// Per-instance lock. Since the factory shares one instance per strategy, concurrent
        /// Execute calls on the same strategy run one at a time.
        /// </summary>
        private readonly object mLock = new object();

        protected ResolutionManipulationBase()
        {
            mImageManipulator = ImageManipulatorFactory.Generate();
        }

        #region IResolutionManipulationStrategy Members

        public virtual BitmapSource Execute(BitmapSource bitmapSource, string name, bool horizontalDuplication)
        {
            DateTime dt = DateTime.Now;
            lock (this.mLock)
            {
                int duplicationMultiplier = GetDuplicationMultiplier();
                // The horizontal factor doubles when requested, while the vertical factor stays at
                // the multiplier; for example, Medium (3) gives 6×3.
                duplicationMultiplier *= (horizontalDuplication) ? 2 : 1;

                bitmapSource = this.mImageManipulator.Scale(bitmapSource, duplicationMultiplier, GetDuplicationMultiplier());
                var span = DateTime.Now.Subtract(dt);
                // Writes the label padded to 40 characters, then the elapsed milliseconds
                // right-aligned to 6 characters.
                Trace.WriteLine(string.Format("{1} - {0} ms", span.TotalMilliseconds.ToString("0").PadLeft(6), ("ResolutionManipulation Factor " + GetDuplicationMultiplier()).PadRight(40)));
                return bitmapSource;

            }
        }

        #endregion

        #region IResolutionManipulationStrategy

        public virtual int GetDuplicationMultiplier()
        {
            return 1;
        }

        #endregion
    }
}
