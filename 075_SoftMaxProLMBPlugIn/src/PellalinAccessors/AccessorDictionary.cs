/*
 * Registers measurement attributes as reader accessors and lists the accessors registered so far.
 * Both operations hold one static lock shared by all instances, so registration and listing do not
 * interleave.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.ReaderInterface;
using Pellalin.Analysis.Logic.AnalysisSettings;

namespace SoftMaxPro.LMBPlugIn.PellalinAccessors
{
    public class AccessorDictionary : IAccessorDictionary
    {
        private static readonly object s_lock = new object();

        public static void AddToAccessorDictionary(IEnumerable<IMeasurementAttributeProperty> measurements)
        {
            lock(s_lock)
            {
                foreach(IMeasurementAttributeProperty measurement in measurements)
                {
                    // Each measurement goes through ReaderAccessor.CreateAccessor with an empty
                    // unit, so a repeated ID after translation reuses the existing entry.
                    ReaderAccessor.CreateAccessor(measurement.Name, measurement.UniqueID, string.Empty);
                }
            }
        }

        public IEnumerable<IReaderAccessor> AvailableAccessors
        {
            get
            {
                lock(s_lock)
                {
                    // ToArray runs inside the lock, so the snapshot is complete before the lock is
                    // released.
                    return ReaderAccessor.ExistingAccessors().ToArray();
                }
            }
        }
    }
}
