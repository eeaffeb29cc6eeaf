/*
 * Describes the acquisition device and the imaging device, each serialized to XML under a shared
 * element namespace. It also builds a default pair that points at the simulator plugin folder and
 * the imaging plugin folder.
 */
using System.Xml.Serialization;

namespace Pellalin.Analysis.Logic
{
    public class PellalinDeviceConfig
    {
        [XmlElement(Namespace = "SMPMiniMaxDevicesConfig")]
        public PellalinDevice AcquisitionDevice { get; set; }

        [XmlElement(Namespace = "SMPMiniMaxDevicesConfig")]
        public PellalinDevice ImagingDevice { get; set; }

        /// <summary>
        /// Each call builds new device objects, so changing one result never alters later defaults;
        /// both paths are relative and end in a backslash.
        /// </summary>
        public static PellalinDeviceConfig DefaultConfig()
        {
            var result = new PellalinDeviceConfig();

            var activeAcquisitionDevice = new PellalinDevice()
                                          {
                                              DeviceName = "ImageAcquisitionDevice",
                                              Path = @"Plugins\ImageAcquisitionSimulatorPlugIn\"
                                          };
            result.AcquisitionDevice = activeAcquisitionDevice;

            var imagingDevice = new PellalinDevice()
                                {
                                    DeviceName = "ImageProcessingDevice",
                                    Path = @"Plugins\ImagingPlugIn\"
                                };
            result.ImagingDevice = imagingDevice;

            return result;
        }
    }
}
