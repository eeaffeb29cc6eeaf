/*
 * Turns a ReadType into a new plan element for the four handled types, making a fresh instance on
 * each call.
 */
using System;
using SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.Activities.Read
{
    /// <summary>
    /// Maps a read type to its plan element.
    /// </summary>
    public class ReadTypeElementFactory
    {
        public IReadTypeElement CreateReadTypeElement(ReadType readType)
        {
            switch (readType)
            {
                case ReadType.Endpoint:
                    return new EndpointReadTypeElement();
                case ReadType.Kinetic:
                    return new KineticReadTypeElement();
                case ReadType.Spectrum:
                    return new SpectrumReadTypeElement();
                case ReadType.WellScan:
                    return new WellScanReadTypeElement();
                default:
                    // Any other value, including an integer cast outside the enum, throws
                    // NotSupportedException with the value's text.
                    throw new NotSupportedException(readType.ToString());
            }
        }
    }
}
