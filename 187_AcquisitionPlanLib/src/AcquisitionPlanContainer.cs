/*
 * Holds an acquisition plan as a sequence of steps together with the toolbox items available for
 * building it, and can turn a DataSet into gzip-compressed XML. Instances come only from Generate,
 * which rejects null arguments before the private constructor stores them. The getters then hand
 * back the same references they were given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Diagnostics;

namespace AcquisitionPlanLib
{
    public sealed class AcquisitionPlanContainer : IAcquisitionPlanContainer
    {
        private readonly IEnumerable<IAcquisitionPlanStep> mSteps;
        private readonly IToolBoxItems mToolBoxItems;

        public static IAcquisitionPlanContainer Generate(IEnumerable<IAcquisitionPlanStep> steps, IToolBoxItems toolBoxItems)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }
            if (toolBoxItems == null)
            {
                throw new ArgumentNullException("toolBoxItems");
            }
            return new AcquisitionPlanContainer(steps, toolBoxItems);
        }

        private AcquisitionPlanContainer(IEnumerable<IAcquisitionPlanStep> steps, IToolBoxItems toolBoxItems)
        {
            mSteps = steps;
            mToolBoxItems = toolBoxItems;
        }

        public IToolBoxItems GetAvailableActions()
        {
            return mToolBoxItems;
        }

        public IEnumerable<IAcquisitionPlanStep> GetSteps()
        {
            return mSteps;
        }

        internal static byte[] CompressData(DataSet dataSet)
        {
            var memStream = new MemoryStream();
            try
            {
                var gzStreamOut = new GZipStream(memStream, CompressionMode.Compress);
                // The schema is written along with the data, so the XML can be read back without a
                // predefined structure.
                dataSet.WriteXml(gzStreamOut, XmlWriteMode.WriteSchema);
                // Closing the gzip stream flushes its final compressed block, so it has to happen
                // before ToArray or the bytes would be incomplete.
                gzStreamOut.Close();

                var bytes = memStream.ToArray();
                return bytes;
            }
            catch (Exception e)
            {
                // Failures are only traced, and callers get null instead of an exception.
                Trace.WriteLine(e.Message, "AcquisitionPlanContainer::CompressData");
                return null;
            }
            finally
            {
                memStream.Close();
            }
        }
    }
}
