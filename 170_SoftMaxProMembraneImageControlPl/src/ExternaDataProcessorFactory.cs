/*
 * Turns serialized membrane scan data into an image file for a plate and returns that image's
 * path, with a simulated variant and a plugin factory for the well controls. ExternaDataProcessor
 * deserializes the external data, builds display options from the serialized parameters and
 * renders the image into the plate's image folder. VerifyAndGenerateImage reuses an image file
 * that already exists and renders one only when it is absent. ExternaDataProcessorSimulated
 * renders nothing and returns the plate's document path instead. The static factory exposes a real
 * and a simulated IExternalDataControls through plugin metadata that matches its two Category
 * attributes.
 */
using GALRARIX.CommonComponents.PluginFramework;
using SoftMaxPro.MembraneReadLibrary;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary.ScanData;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using System.Linq;

namespace SoftMaxPro.MembraneImageControlPlugIn
{
    internal class ExternaDataProcessor : IExternaDataProcessor
    {
        ///<summary>
        /// Generates the object
        ///</summary>
        ///<returns>Instance of this object</returns>
        internal static IExternaDataProcessor Generate()
        {
            return new ExternaDataProcessor();
        }
        ///<summary>
        /// constructor
        ///</summary>
        private ExternaDataProcessor()
        {
        }

        public string ProcessDataAndGenerateImage(IExternalOperationParamVer1 data)
        {
            // Any missing input gives an empty string, which callers such as DisplayData take to
            // mean there is no image to show.
            if (data == null || data.PlateInfo == null || data.GetExternalData() == null)
            {
                return string.Empty;
            }

            // The returned path comes from GetImagePath, while the render target below comes from
            // GetImagePathAndPrepareFolder, which readies the folder before the image is written.
            string imagepath = MembraneDataFolderUtility.GetImagePath(data.PlateInfo);

            // generate the display options
            IMembraneScanData scan = MembraneScanDataFactory.GetFromSerialized(data.GetExternalData().GetData());
            // The display options come only from SerializedParameters, so the same scan renders
            // differently for different toolbar settings.
            IMembraneImageDisplayOptions opt =
                MembraneImageDisplayOptions.Generate(data.SerializedParameters);
            scan.GenerateImage(MembraneDataFolderUtility.GetImagePathAndPrepareFolder(data.PlateInfo), opt);

            return imagepath;
        }

        public string VerifyAndGenerateImage(IExternalOperationParamVer1 data)
        {
            if (data == null || data.PlateInfo == null)
            {
                return string.Empty;
            }

            // Preparing the folder first means the existence check and any later write both work
            // on a folder that exists.
            string imagepath = MembraneDataFolderUtility.GetImagePathAndPrepareFolder(data.PlateInfo);
            if (System.IO.File.Exists(imagepath))
            {
                // An existing file is returned as it is, whatever SerializedParameters holds, so
                // nothing is rendered in that case.
                return imagepath;
            }
            // we need to generate the image from the data
            return ProcessDataAndGenerateImage(data);
        }
    }

    ///<summary>
    /// Doesn't do anything only for the simulated use
    ///</summary>
    internal class ExternaDataProcessorSimulated : IExternaDataProcessor
    {
        ///<summary>
        /// Generates the object
        ///</summary>
        ///<returns>Instance of this object</returns>
        internal static IExternaDataProcessor Generate()
        {
            return new ExternaDataProcessorSimulated();
        }
        ///<summary>
        /// constructor
        ///</summary>
        private ExternaDataProcessorSimulated()
        {
        }

        public string ProcessDataAndGenerateImage(IExternalOperationParamVer1 data)
        {
            if (data != null && data.PlateInfo != null)
            {
                // Nothing is written here; the document path itself stands in as the result.
                return data.PlateInfo.DocumentPath;
            }
            return string.Empty;
        }

        public string VerifyAndGenerateImage(IExternalOperationParamVer1 data)
        {
            if (data != null && data.PlateInfo != null)
            {
                return data.PlateInfo.DocumentPath;
            }
            return string.Empty;
        }
    }

    [Plugin(Category = "SoftMaxPro.ExternalGridWellViewControl")]
    [Plugin(Category = "SoftMaxPro.ExternalGridWellViewControlSimulated")]
    public static class ExternalDataWellControlAccessorFactory
    {
        /// <summary>
        /// This metadata string must match a Category on the class for the plugin framework to pair
        /// the factory with its category.
        /// </summary>
        [PluginFactory(Metadata = "SoftMaxPro.ExternalGridWellViewControl")]
        public static IExternalDataControls CreateWellControl()
        {
            return MembraneControls.Generate();
        }

        [PluginFactory(Metadata = "SoftMaxPro.ExternalGridWellViewControlSimulated")]
        public static IExternalDataControls CreateSimulatedWellControl()
        {
            return MembraneControlsSimulated.Generate();
        }
    }
}
